/*
 * Plays a named state on the first Animator on this object or its children, found at Start. "0"
 * and empty names are ignored.
 */
using UnityEngine;

public class ShowCreatePlayer : MonoBehaviour 
{
    Animator mAnimator;
	void Start () 
    {
        mAnimator = GetComponentInChildren<Animator>();
	}
	
	void Update () 
    {
        
	}

    public void PlayAnimation(string name)
    {
        if (mAnimator == null || name.Equals("0") || name.Equals(string.Empty))
        {
            return;
        }
        {
            mAnimator.Play(name);
        }
    }
}
