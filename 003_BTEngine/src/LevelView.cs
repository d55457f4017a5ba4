/*
 * Loads a level from a downloaded asset bundle named in an on-screen text box, then finds the
 * player's mover and follow camera in it and drives them from drag input. OnDrag turns the drag
 * into a direction and speed. FixedUpdate keeps sending these to the mover until a press release
 * or OnDragOver stops the move, and OnDragCamera tilts and turns the camera.
 */
using UnityEngine;

public class LevelView : MonoBehaviour
{
    public GameObject dragObj;
    private TestMove_Prefab movePrefab;
    private Test_SmoothFollow SmoothCamera;
    private Vector3 movingDir = Vector3.zero;
    private bool beingMove;
    private float movingSpeed;
    /// <summary>
    /// Level and bundle name shown in the text box; it is also overwritten to show load errors or a
    /// missing mover.
    /// </summary>
    string txt = "map_13";
    void SetMovePrefab()
    {
        var rootGameObject = GameObject.Find("Root");
        if (rootGameObject != null)
        {
            var move = rootGameObject.transform.FindChild("玩家移动");
            if (move != null)
            {
                move.gameObject.SetActive(true);
                movePrefab = move.GetComponentInChildren<TestMove_Prefab>();
                SmoothCamera = move.GetComponentInChildren<Test_SmoothFollow>();
            }
        }
        if (movePrefab == null)
        {
            txt = "not found movePrefab";
        }
    }

    private void Start()
    {
        // Keeps this object alive when LoadLevelAsync replaces the scene, so the coroutine and
        // controls survive the load.
        DontDestroyOnLoad(gameObject);
    }

    private void OnGUI()
    {
        txt = GUI.TextArea(new Rect(0, 0, 100, 50), txt);
        if (GUI.Button(new Rect(110, 0, 100, 50), "Load"))
        {
            StartCoroutine("loadLevel", txt);
        }
    }

    System.Collections.IEnumerator loadLevel(string txt)
    {
        // The URL is the saved base URL plus the typed name plus ".Unity3D", and the same name is
        // then loaded as the scene.
        WWW www = new WWW(c_savefile.instance.GetString("LevelView.bundleUrl") + txt + ".Unity3D");
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            this.txt = www.error;
            www.Dispose();
            yield break;
        }
        if (www.isDone)
        {
            var ab = www.assetBundle;
            AsyncOperation m_LoadLevelRequest = Application.LoadLevelAsync(txt);
            // Wait until the level loading is done
            yield return m_LoadLevelRequest;
            if (ab != null)
            {
                // Passing false frees the bundle but leaves the objects of the loaded scene in
                // place.
                ab.Unload(false);
            }
        }
        www.Dispose();
        // Runs after the new scene has loaded, so "Root" is searched for in that scene.
        SetMovePrefab();
        yield break;
    }

    void FixedUpdate()
    {
        if (beingMove)
        {
            if (movePrefab != null)
            {
                movePrefab.MoveFoward(movingDir, movingSpeed / 20);
            }
        }
    }

    public void OnPress(bool bPress)
    {
        if (!bPress)
        {
            OnDragOver();
        }
    }

    public void OnDragOver()
    {
        if (beingMove)
        {
            dragObj.transform.localPosition = Vector3.zero;
            beingMove = false;
        }
    }

    public void OnDrag()
    {
        beingMove = true;
        var mDragStartOffset = UICamera.currentTouch.totalDelta;
        Vector2 dir = mDragStartOffset.normalized;
        // Example: a total delta of (300, 400) gives dir (0.6, 0.8) and magnitude 500, which is
        // capped to 200. The handle moves to (120, 160, 0), movingDir becomes (0.6, 0, 0.8) and
        // the agent speed is 200/20 = 10.
        movingSpeed = mDragStartOffset.magnitude;
        if (movingSpeed > 200)
        {
            movingSpeed = 200;
        }
        dragObj.transform.localPosition = new Vector3(dir.x, dir.y, 0) * movingSpeed;
        movingDir = new Vector3(dir.x, 0, dir.y);
        if (movePrefab == null)
        {
            return;
        }
        movePrefab.MoveFoward(movingDir, movingSpeed / 20);
    }

    public void OnDragCamera()
    {
        var mDragStartOffset = UICamera.currentTouch.totalDelta;
        Vector2 dir = mDragStartOffset.normalized;
        if (SmoothCamera != null)
        {
            SmoothCamera.height += dir.y * 0.1f;
            var rotation = SmoothCamera.rotate.localRotation;
            var euler = rotation.eulerAngles;
            euler.y += dir.x * 1;
            SmoothCamera.rotate.localRotation = Quaternion.Euler(euler);
        }
    }
}
