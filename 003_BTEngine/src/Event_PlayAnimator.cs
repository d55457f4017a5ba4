/*
 * Drives an animation on a cutscene entity through its EntityController. Play finds the target by
 * name or as the first child of parentObject, then either plays a named animation or sets a bool,
 * float or int value under that name as chosen by mPlayType, and always applies mSpeed last.
 */
using UnityEngine;

[CutsceneEventOverrideName("Play Animator")]
[AddComponentMenu("Cutscene/Events/Play Animator")]
public class Event_PlayAnimator : CutsceneEvent
{

    /// <summary>
    /// Selects which controller call Play makes; nullType plays mAnimationName directly instead of
    /// setting a value.
    /// </summary>
    public enum ePlayType
    {
        nullType = 0,
        intType = 1,
        floatType = 2,
        boolType = 3

    }

    public bool isGameObject;
    public bool isPlayer;
    public Transform parentObject;
    public string mObjectName = string.Empty;
    public string mAnimationName = string.Empty;
    public ePlayType mPlayType = ePlayType.boolType;
    public bool mBool = false;
    public int mInt = 0;
    public float mFloat = 0;
    public float mSpeed = 1;


    // Use this for initialization
    void Start()
    {

    }

    public void Play()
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
            // Checked first because GetChild(0) throws when there are no children.
            if (parentObject.childCount < 1)
            {
                Debug.LogError(parentObject.name + "  没有孩子物体");
                return;
            }
            Transform tmpChild = parentObject.GetChild(0);
            result = tmpChild.gameObject;

        }
        if (result == null)
        {
            Debug.LogError(mObjectName + " not find target object");
            return;
        }
        EntityController _controller = result.GetComponent<EntityController>();
        if (_controller == null)
        {
            Debug.LogError(result + "not find EntityController");
            return;
        }
        switch (mPlayType)
        {
            case ePlayType.nullType:
                _controller.PlayAnimation(mAnimationName, mInt);
                break;
            case ePlayType.boolType:
                _controller.SetAnimationState(mAnimationName, mBool);
                break;
            case ePlayType.floatType:
                _controller.SetAnimationState(mAnimationName, mFloat);
                break;
            case ePlayType.intType:
                _controller.SetAnimationState(mAnimationName, mInt);
                break;
        }
        // Applied after every play type, so the default 1 is sent even when the speed was not
        // edited.
        _controller.SetAnimationSpeed(mSpeed);
    }




}
