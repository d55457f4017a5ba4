/*
 * Returns a pooled effect to EffectManager mDelay seconds after each enable, restarting the timer
 * on reuse and skipping it when mDelay is zero.
 */
using UnityEngine;

public class EffectDelayDespawn : MonoBehaviour {

	public float mDelay;
	public Vector3 mPos = Vector3.zero;
	public Vector3 mEuler = Vector3.zero;
	public Vector3 mScale = Vector3.one;

	void OnEnable()
	{
		CancelInvoke("DoDespawn");
		if(mDelay != 0)
			Invoke("DoDespawn", mDelay);
	}

	public void DoDespawn()
	{
		EffectManager.DespawnEff(transform);
	}

	public void ResetLocal()
	{
		transform.localPosition = mPos;
		transform.localEulerAngles = mEuler;
		transform.localScale = mScale;
	}
}
