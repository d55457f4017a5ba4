/*
 * Records the quality tier (0 high, 1 medium, 2 low) and _yewaiFlag, applies the tier through
 * QualitySettings, and toggles SceneBasic's shadow light; after either enter call the light is
 * active exactly when shadowQuadEnable is false.
 */
using UnityEngine;

public class QualityMgr
{
	//     0 是    高
	//     1 是    中
	//     2 是    低
	private static int _qualityLevel = 1;
	private static bool _yewaiFlag = true;

	/// <summary>
	/// Indexes outside 0 to 2 change nothing; tier 0 leaves the light untouched, and tiers 1 and 2
	/// skip it when no SceneBasic exists.
	/// </summary>
	public static void SetLevel(int index)
	{
		switch (index) 
		{
		case 0:		//    高
			QualitySettings.SetQualityLevel(index);
			_qualityLevel = index;
			break;
		case 1:		//    中
			QualitySettings.SetQualityLevel(index);
			_qualityLevel = index;
			if(null == SceneBasic.instance)
			break;
			if(_yewaiFlag)
				SceneBasic.instance._light_Shadow.gameObject.SetActive(false);
			else
				SceneBasic.instance._light_Shadow.gameObject.SetActive(true);
			break;
		case 2:		//    低
			QualitySettings.SetQualityLevel(index);
			_qualityLevel = index;
			if(null == SceneBasic.instance)
				break;
			SceneBasic.instance._light_Shadow.gameObject.SetActive(true);
			break;
		}
	}
	/// <summary>
	/// 是否启用 阴影平面进行描绘 
	/// </summary>
	public static bool shadowQuadEnable
	{
		get
		{
			switch (_qualityLevel) 
			{
			case 0:		//    高
				return true;
			case 1:		//    中
				return _yewaiFlag;
			case 2:		//    低
				return false;
			}
			return false;
		}
	}

	/// <summary>
	/// Both enter calls expect SceneBasic.instance to be set.
	/// </summary>
	public static void OnEnterYeWai()
	{
		_yewaiFlag = true;

		if(_qualityLevel > 1)
			SceneBasic.instance._light_Shadow.gameObject.SetActive(true);
		else
			SceneBasic.instance._light_Shadow.gameObject.SetActive(false);
	}

	public static void OnEnterOther()
	{
		_yewaiFlag = false;
		
		if(_qualityLevel >= 1)
			SceneBasic.instance._light_Shadow.gameObject.SetActive(true);
		else
			SceneBasic.instance._light_Shadow.gameObject.SetActive(false);
	}
}
