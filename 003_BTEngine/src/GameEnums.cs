/*
 * Game-wide enumerations for level setup and runtime. They cover interactive object kinds and
 * their trigger rules, enemy kinds, win, fail and three-part level conditions, obstruction
 * control, render order, resource kinds, AI skill slots and states, dodge and move directions, run
 * modes, guide conditions and triggers, and screen-relative directions. None of them holds logic.
 * Several start at 1 rather than 0, so a default-valued field of such a type names no member.
 */
using UnityEngine;

public enum eCommunicateActivateTrigger{
	lastOutTime = 0,
	currentOutTime = 1,
	currentStartTime = 2,
	lastEnemyNum = 3,
	outBossHP = 4,
	lastEventStartTime = 5,
}

public enum eCommunicateTriggerType{
	trigger = 0,
	radius = 1,
	LastStartTime = 2,
	LastOutTime = 3,
}

/// <summary>
/// Members start at 1, so a zero-initialized field of this type holds 0, which matches no named
/// value.
/// </summary>
public enum eCommunicateType{
	monster = 1,
	tower = 2,
	pitfall = 3,
	buff = 4,
	baseMat = 5,
	storyLineTrigger = 6,
	grainCar = 7,
	npc = 8,
	cameraOffset = 9,
	player = 10,
	eventTrigger = 11,
	remotePlayer = 12,
	playGuide = 13,
	birthBossAnimation = 14,
	rectBlock = 15,
}

public enum eEnemyMoveType{
	run = 1,
	walk = 2,
}

public enum eEnemyType{
	none = 0,
	monster = 1,
	eliteMonster = 2,
	boss = 3,
	obstacle = 4,
	trap = 5,
	buffHalo = 6,
}

public enum eGamePassFailParam{
	playerDeath = 1,
	timeEnd = 2,
	npcDead = 3,
}

public enum eGamePassWinParam{
	allEnemyDeath = 1,
	bossDeath = 2,
	timePass = 3,
	playerMoveEnd = 4,
	storyLineEnd = 5,
	killAssignEnemy = 6,
	TotalScore = 7,
	/// <summary>
	/// max is 100, far beyond the other members, so it is not a count of them.
	/// </summary>
	max = 100,
}

public enum eLevelConditionType{
	passWin = 1,
	passFail = 2,
	threeParam = 3,
}

public enum eMapObstructionType{
	door = 0,
	interaction = 1,
	obstruct = 2,
}

public enum eObstructionControlType{
	show = 0,
	hide = 1,
	playAnimation = 2,
	playTweenScript = 3,
	playInteractionScript = 4,
}

/// <summary>
/// eObstructionOutTriggerType and eObstructionTriggerType have identical names and values, and
/// eCommunicateTriggerType matches their first four. They are still separate types, so moving a
/// value between them needs an explicit cast.
/// </summary>
public enum eObstructionOutTriggerType{
	trigger = 0,
	radius = 1,
	LastStartTime = 2,
	LastOutTime = 3,
	LastEventStartTime = 4,
}

public enum eObstructionTriggerType{
	trigger = 0,
	radius = 1,
	LastStartTime = 2,
	LastOutTime = 3,
	LastEventStartTime = 4,
}

/// <summary>
/// o_max follows the last real order, so its value 4 equals the count of orders before it.
/// </summary>
public enum eOrder{
	o_ui = 0,
	o_default = 1,
	o_back = 2,
	o_back2 = 3,
	o_max = 4,
}

public enum eResourceType{
	t_gameobject = 0,
	t_map = 1,
	t_map_pak = 2,
	t_table = 3,
	t_tablegroup = 4,
	t_texture = 5,
	t_audio = 6,
	t_controller = 7,
	t_material = 8,
	t_efctgroup = 9,
	t_matgroup = 10,
	t_xml = 11,
}

public enum eSponsorTriggerType{
	player = 0,
	enemy = 1,
}

public enum eSpwanPoolName{
	entityPool = 0,
	effectPool = 1,
}

public enum eStoryType{
	taskStory = 1,
	ordinaryStory = 2,
	ordinaryStoryTask = 3,
}

public enum eThreeParam{
	gamePassTime = 1,
	playerLastHP = 2,
	killAnyEnemy = 3,
	killAssignEnemy = 4,
	killAllEnemy = 5,
	notKillEnemy = 6,
	notChangeTalent = 7,
	notEnemyFind = 8,
	notPartnerDead = 9,
	petLastHP = 10,
	notNPCDead = 11,
	npcLastHP = 12,
	doublehit = 13,
}

/// <summary>
/// Values run from 0 to 4 without gaps, so these members can index a five-element array directly.
/// </summary>
public enum emAIObjSkillIndex{
	aios_atk1 = 0,
	aios_skill1 = 1,
	aios_skill2 = 2,
	aios_skill3 = 3,
	aios_skill4 = 4,
}

public enum emAIObjState{
	aios_sleep = 0,
	aios_search_target = 1,
	aios_select_skill = 2,
	aios_move_to_target = 3,
	aios_doskill = 4,
	aios_default = 5,
	aios_use_skill = 6,
	aios_dead = 7,
}

public enum emAIStateTemp{
	ast_idle = 0,
	ast_random_skill = 1,
	ast_move_to_target = 2,
	ast_do_sklii = 3,
	ast_sleep = 4,
}

public enum emActiveProcessIndex{
	apt_1Fight = 1,
}

public enum emChildIndex{
	ci_0 = 0,
	ci_1 = 1,
	ci_2 = 2,
	ci_3 = 3,
	ci_4 = 4,
	ci_5 = 5,
	ci_6 = 6,
	ci_7 = 7,
	ci_8 = 8,
	ci_9 = 9,
	ci_10 = 10,
	/// <summary>
	/// ci_count is 11, the number of members from ci_0 through ci_10, so it can size an array
	/// indexed by this enum.
	/// </summary>
	ci_count = 11,
}

public enum emDodgeDir{
	dd_forward = 0,
	dd_back = 1,
	dd_left = 2,
	dd_right = 3,
}

public enum emDodgeType{
	dt_atk = 0,
	dt_def = 1,
	dt_default = 2,
}

public enum emMoveDir{
	md_forward = 0,
	md_left = 1,
	md_right = 2,
}

public enum emRunType{
	rt_game = 0,
	rt_skill_dev = 1,
	rt_multiplayer_dev = 2,
	rt_gamelocal = 3,
}

public enum enGuideConditionType{
	matchAny = 0,
	matchAll = 1,
}

public enum enGuideTargetType{
	gameobject = 0,
	path = 1,
	bagitem = 2,
}

public enum enResLoadType{
	runtime = 0,
	unity3D = 1,
}

public enum enTriggerBy{
	etb_none = 0,
	etb_button_clicked = 1,
	etb_after_seconds = 2,
	etb_mouse_clicked = 3,
	etb_ui_opened = 4,
	etb_ui_closed = 5,
	etb_boss_use_skill = 6,
	etb_dungeon_event = 7,
	etb_scene_enter = 8,
	etb_mouse_pressed = 9,
}

public enum objectType{
	enemyGroup = 1,
	communicateWave = 2,
	obstructionWave = 3,
	obstructionGroup = 4,
	originalManager = 5,
	mapManager = 6,
}

public enum xDirection{
	none = 0,
	left = 1,
	mid = 2,
	right = 3,
}

public enum yDirection{
	none = 0,
	top = 1,
	mid = 2,
	down = 3,
}
