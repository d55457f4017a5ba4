/*
 * Shakes a camera for mShowTime seconds, either with a one-shot ShakeCameraStoryLine component or,
 * when isLoop is set, with a looping NGUI TweenPosition along one axis. Play saves the camera's
 * local position, adds the component and schedules ShakeCameraPlayEnd, which destroys what was
 * added.
 */
using UnityEngine;

[AddComponentMenu("Cutscene/Events/CameraShake")]
[CutsceneEventOverrideName("CameraShake")]
public class Event_CameraShake : MonoBehaviour
{
    /// <summary>
    /// Axis the looping tween moves along.
    /// </summary>
    public enum eShakeType
    {
        x = 0,
        y = 1,
        z = 2
    }

    public bool isLoop = false;
    public eShakeType shakeType = eShakeType.x;
    public float offsetFrom = 0f;
    public float offsetTo = 0f;

    public Camera curCamera = null;
    private ShakeCameraStoryLine shake = null;
    private TweenPosition shakeTween = null;
    /// <summary>
    /// Seconds per tween cycle, so larger values shake more slowly.
    /// </summary>
    public float frequency = 1f;

    public float mShowTime = 2.0f;
    private Vector3 cameraLocalPosition = Vector3.zero;
    private Transform shakenCamera = null;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void Play()
    {
        Camera tmpCamera = null;
        if (curCamera != null)
        {
            tmpCamera = curCamera;
        }
        else
        {
            tmpCamera = Camera.current;
        }
        if (tmpCamera != null)
        {

            cameraLocalPosition = tmpCamera.transform.localPosition;
            shakenCamera = tmpCamera.transform;
            if (!isLoop)
            {
                // Each call adds a new component; the field keeps only the one from this call.
                shake = tmpCamera.gameObject.AddComponent<ShakeCameraStoryLine>();
                shake.Play();
            }
            else
            {
                shakeTween = tmpCamera.gameObject.AddComponent<TweenPosition>();
                switch (shakeType)
                {
                    case eShakeType.x:
                        // Endpoints are offsets from the saved position: a camera at (0, 1, -5)
                        // with offsets -0.1 and 0.1 tweens between (-0.1, 1, -5) and (0.1, 1, -5).
                        shakeTween.from = this.cameraLocalPosition + new Vector3(offsetFrom, 0, 0);
                        shakeTween.to = this.cameraLocalPosition + new Vector3(offsetTo, 0, 0);
                        break;
                    case eShakeType.y:
                        shakeTween.from = this.cameraLocalPosition + new Vector3(0, offsetFrom, 0);
                        shakeTween.to = this.cameraLocalPosition + new Vector3(0, offsetTo, 0);
                        break;
                    case eShakeType.z:
                        shakeTween.from = this.cameraLocalPosition + new Vector3(0, 0, offsetFrom);
                        shakeTween.to = this.cameraLocalPosition + new Vector3(0, 0, offsetTo);
                        break;
                }



                // Loop restarts from the from point after each cycle rather than reversing.
                shakeTween.style = UITweener.Style.Loop;
                shakeTween.duration = frequency;
                // Resetting before Play starts the tween from its from position.
                shakeTween.ResetToBeginning();
                shakeTween.Play();
                shakeTween.enabled = true;

            }

            // Cancelling first makes a repeat call restart the end timer rather than queue a
            // second one.
            this.CancelInvoke("ShakeCameraPlayEnd");
            this.Invoke("ShakeCameraPlayEnd", mShowTime);

        }

    }


    public void ShakeCameraPlayEnd()
    {
        shakenCamera.localPosition = cameraLocalPosition;
        if (shake != null)
        {
            Destroy(shake);

        }

        if (shakeTween != null)
        {
            Destroy(shakeTween);
        }
    }
}
