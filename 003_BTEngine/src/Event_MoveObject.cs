/*
 * Moves a cutscene object to moveToTransform's position. Move picks the target, by name with
 * GameObject.Find or as the first child of parentObject, then either places it at once or sends it
 * there along the NavMesh through its EntityController at mSpeed.
 */
using UnityEngine;
using System;

[AddComponentMenu("Cutscene/Events/Move Object")]
[CutsceneEventOverrideName("Move Object")]
public class Event_MoveObject : MonoBehaviour
{

    public bool isGameObject;
    bool isPlayer;
    public Transform parentObject;
    public string mObjectName = string.Empty;
    public Transform moveToTransform;
    public float mSpeed = 3.5f;


    /// <summary>
    /// When true the object is placed immediately instead of walking.
    /// </summary>
    public bool isMomentMove;

    // Use this for initialization
    void Start()
    {

    }

    public void Move()
    {

        GameObject result = null;
        if (isGameObject)

        {
            if (isPlayer)
            {
                result = CreateScene.mPlayerEntityController;
            }
            else
            {
                // GameObject.Find only sees active objects and returns the first match for the
                // name.
                result = GameObject.Find(mObjectName);
            }

        }
        else
        {
            if (parentObject == null)
            {
                Debug.LogError("parentObject 不能为空");
                return;
            }
            // Only the first child is moved; other children are ignored.
            Transform tmpChild = parentObject.childCount > 0 ? parentObject.GetChild(0) : null;
            if (tmpChild == null)
            {
                Debug.LogError("parentObject 没有孩子物体");
                return;
            }
            result = tmpChild.gameObject;


        }


        if (isMomentMove)
        {
            if (result != null)
            {


                if (isGameObject)
                {
                    // For named objects the NavMeshAgent is off while the controller's _setPos is
                    // written and turned back on afterwards.
                    UnityEngine.NavMeshAgent nav = result.GetComponent<NavMeshAgent>();
                    if (nav != null)
                    {
                        nav.enabled = false;
                    }
                    EntityController _controller = result.GetComponent<EntityController>();
                    if (_controller == null)
                    {
                        Debug.LogError(result + "not find EntityController");
                        if (nav != null)
                        {
                            nav.enabled = true;
                        }
                        return;
                    }
                    _controller._setPos = moveToTransform.position;
                    if (nav != null)
                    {
                        nav.enabled = true;
                    }

                }
                else
                {
                    // Child objects are placed by setting the transform directly, with no
                    // controller needed.
                    result.transform.position = this.moveToTransform.position;
                }

            }

        }
        else
        {
            EntityController _controller = result != null ? result.GetComponent<EntityController>() : null;
            if (_controller == null)
            {
                Debug.LogError(result + "not find EntityController");
                return;
            }
            // Walks facing forward at mSpeed; without an EntityController on the target nothing
            // moves.
            _controller.MoveTo_Nav(moveToTransform.position, mSpeed, emMoveDir.md_forward);
        }

    }


}
