/*
 * Data holder for one NPC: its name and title, model and UI display values, sound and talk text,
 * related UI names, and idle animation timing. It has no logic. Strings default to empty and lists
 * to empty lists, except effectName, which stays null.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainCityNpcMajoText {
	public	string	npcName = string.Empty;
	public	string	npcTitle = string.Empty;
	public	int npcFacadeID;
	public float modelScale=0;
	public string	prefabName = string.Empty;
	public	string	weaponName = string.Empty;
	public	string	effectName;
	public float uiModelScale = 0;
	public float modelMiddleRotateY = 0;
	public  Vector2 modelMiddleOffsetXY = Vector2.zero;
	public string talkActions = string.Empty;
	public int soundType;
	public string soundName = string.Empty;
	public string talkTxt = string.Empty;
	public string sysName = string.Empty;
	public int groudid;
	public  List<string> uiNameList = new List<string>();
	public float radius;
	public float shadowScale;
	public  List<string> uiNameTextList = new List<string>();
	
	public List<string> idleResName = new List<string>();
	public string interactionResName = string.Empty;
	
	/// <summary>
	/// The idle interval bounds and the play probability are plain ints; nothing here checks their
	/// range or order.
	/// </summary>
	public   int       idleMinIntervalTime;
	public   int       idleMaxIntervalTime;
	public   int       playProbability;
	
}
