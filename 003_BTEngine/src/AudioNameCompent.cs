/*
 * Names the sound effect of a UI element. In Awake, the four preset types replace AudioEffectName
 * with a fixed clip name, while custom keeps the name set in the inspector. IsNeedButtonScale is
 * only stored here.
 */
using UnityEngine;
using Aperture;
public class AudioNameCompent : MonoBehaviour {

	public enum eAudioNameType
	{
		guanbi,
		biaoqian,
		dianji,
		zhuangbei,
		custom
	}
	public eAudioNameType mAudioNameType = eAudioNameType.custom;
	public string AudioEffectName;
	public bool IsNeedButtonScale;

 
	void Awake()
	{
		ResetButtonName();
	}

	

	/// <summary>
	/// Can be called again after mAudioNameType changes; custom falls to default and keeps the
	/// current name.
	/// </summary>
	public void ResetButtonName()
	{
		switch (mAudioNameType)
		{
			case eAudioNameType.guanbi:
				{
					AudioEffectName = "btn_guanbi";
					break;
				}
			case eAudioNameType.biaoqian:
				{
					AudioEffectName = "btn_biaoqian";
					break;
				}
			case eAudioNameType.dianji:
				{
					AudioEffectName = "btn_dianji";
					break;
				}
			case eAudioNameType.zhuangbei:
				{
					AudioEffectName = "btn_zhuangbei";
					break;
				}
			default:
				break;
		}
	}
}
