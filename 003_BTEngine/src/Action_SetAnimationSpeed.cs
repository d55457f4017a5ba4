/*
 * Sets the playback speed of an Animator found under mAnimationParent, caching the first one so
 * later calls skip the search.
 */
using UnityEngine;

[CutsceneEventOverrideName("AnimationSpeed")]
[AddComponentMenu("Cutscene/Actions/AnimationSpeed")]
[ExecuteInEditMode]
public class  Action_SetAnimationSpeed : CutsceneAction
{

    public GameObject mAnimationParent;

    private Animator mAnimator = null;

    [CutsceneActionAttribute("Set Animation Speed")]
    public void SetAnimationSpeed(float value)
    {


        if (mAnimator == null)
        {
            // GetComponentsInChildren includes the parent itself, so an Animator on it is picked
            // before any child's.
            Animator[] list = mAnimationParent.GetComponentsInChildren<Animator>();
            foreach (Animator child in list)
            {
                if (child != null)
                {
                    mAnimator = child;
                    break;
                }
            }
        }
        if (mAnimator != null)
        {
            // 1 is normal speed, 0 freezes the pose and 2 plays twice as fast.
            mAnimator.speed = value;
        }
        else
        {
            Debug.LogError("not find Animator");
        }

    }
}
