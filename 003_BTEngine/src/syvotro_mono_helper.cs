/*
 * Shared declarations with no behavior: account, login, auth, gender and event codes, numbered
 * message kinds for two client–server links, callback signatures, and option enums for mesh
 * deformation, level workflows, prompts and tasks. The only members are enums, delegates, two
 * structs and three interfaces, so changing a value here changes what every user of that code
 * sends or compares.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A struct, so assignment copies both strings' references, and a default instance has both fields
/// null.
/// </summary>
public struct AIItem
{
    public string name;
    public string path;
}

//账户类型
public enum AccountType{
    ANONYMOUS = 0,  // 一键注册
    REGISTERED = 1,       // 普通账号密码注册
	SINA_WEIBO = 2,   // 新浪微博
    QQ = 3,		       // QQ
	QQ_WEIBO = 4,    // QQ微博
    ND91 = 5,        // 91账号
    WEIXIN = 6,		//微信
    /// <summary>
    /// No member takes 7 to 10. TYPE1 to TYPE10 run without gaps from 11 to 20, so a value v in
    /// that range is TYPE(v − 10); for example, 14 is TYPE4.
    /// </summary>
    TYPE1 = 11,  
    TYPE2 = 12,
    TYPE3 = 13,
    TYPE4 = 14,
    TYPE5 = 15,
    TYPE6 = 16,
    TYPE7 = 17,
    TYPE8 = 18,
    TYPE9 = 19,
    TYPE10 = 20
}


//登陆结果
public enum LoginResult
{
    /// <summary>
    /// The values are explicit, so the numeric codes stay fixed if members are reordered. An int
    /// cast from outside 0 to 8 still gives a LoginResult, just with no named member.
    /// </summary>
    LR_Failed = 0,			// 登陆失败(包括密码错误)
    LR_Ok = 1,				// 登陆成功
    LR_Forbidden = 2,		// 账户被禁，登陆失败
    LR_NetworkFailed = 3,	// 无法连接服务器
    LR_AuthFailed = 4,		// 认证失败，登陆失败
    LR_IsInGame = 5,		// 登录失败，角色错误
    LR_GameBusy = 6,		// 登录失败，角色不能登录
    LR_LoginBusy = 7,		// 登录失败，登录状态中
    LR_Relogintimeout=8 ,  // 重连超时
}

// 认证类型
public enum AuthType
{
    /// <summary>
    /// Codes are explicit and have gaps: 1–18, 98–100, 103–107, 109–114, 118–122 and 125–126.
    /// Enum.IsDefined tells a gap value such as 101 apart from a real member.
    /// </summary>
    AT_Unknown = 0,		// 未知登陆类型
    AT_Internal = 1,	// 内部登陆
    AT_Tencent = 2,		// 腾讯平台
    AT_YiJie = 3,		// 益接平台
    AT_UC = 4,			// UC渠道
    AT_XiaoMi = 5,		// 小米渠道
    AT_360 = 6,			// 360渠道
    AT_GameDo = 7,		// 多普渠道
    AT_YYB = 8,		    // 应用宝
    AT_Meizu = 9,       // 魅族
    AT_Baidu = 10,      // 百度
    AT_Lenovo = 11,     // 联想渠道
    AT_Coolpad = 12,    // 酷派 
    AT_Gionee = 13,     // 金立
    AT_Oppo = 14,       // Oppo
    AT_Vivo = 15,       // Vivo
    AT_Huawei = 16,     // 华为渠道
    AT_IOS_Gamedo = 17, // IOS多普渠道
    AT_IOS_GamedoGWS = 18,// IOS多普渠道
    AT_Yueyou = 98,     // 悦游渠道
    AT_IOS_HHW = 99,   // IOS 375渠道 
    AT_IOS_Miyu = 100,   // IOS 觅游渠道 
    AT_LiGu = 103,     // 力谷渠道
    AT_IOS_i4 = 104,   // IOS i4

	AT_IOS_WSZJ=105,

    AT_IOS_ZSG=106,

    AT_MiyuBT = 107, //安卓  觅鱼渠道

	AT_IOS_ZhanSG=109,

    AT_IOS_XGZYZ=110, //讯鸽渠道

    AT_IOS_XGNZQJ=111, //讯鸽渠道

    AT_IOS_XGLBZ=112, //讯鸽渠道

    AT_SFSY_AD=113, //随风手游安卓

    AT_SFSY_IOS=114, //随风手游 IOS

    AT_winner=118, //官网

    AT_winner_google=119, //官网  Google Play

    AT_winner_ios=120, //官网 IOS 越狱版

    AT_winner_cn=121, //官网 国内android渠道

    AT_winner_ios_cn=122, //官网 国内IOS渠道

    AT_185SY=125, //185  安卓渠道

    AT_GoSu=126, //go苏 安卓渠道

}

//跟性别有关 
public enum Gender
{
    /// <summary>
    /// 0 is also the default of any Gender field that was never set.
    /// </summary>
    UNKNOW = 0,      // 未知
    MALE = 1,      // 男性
    FEMALE = 2   // 女性
}

/// <summary>
/// Client-to-server codes for one link. C2BS_Count has no explicit value, so it follows the last
/// code as 10 and can size per-code tables.
/// </summary>
public enum C2BSProtocol{
		C2BS_Ping = 0,				// ping协议, 设定该协议的目的是为了禁止master模式下的客户端能加入后端的game服，容错
		C2BS_Login = 1,				// 加入game服
		C2BS_SceneReady = 2,		// 客户端场景切换成功
		C2BS_PlayerMove = 3,		// 玩家客户端移动
        C2BS_DoSkill = 4,           // 角色使用技能
        C2BS_PkMode=5,              // 设置PK模式
        C2BS_RealTimePk=6 ,        // 实时PVP
        C2BS_RealTimePk_Event=7, // PVP行为状态
        C2BS_SimpleMove=8, //角色快速移动
        C2BS_StateSync=9, //角色状态同步
		C2BS_Count
}

/// <summary>
/// Reply codes for the same link. Two ping codes take 0 and 1, so login is 2 here but 1 in
/// C2BSProtocol, and BS2C_Count is 23.
/// </summary>
public enum BS2CProtocol{
		BS2C_Ping = 0,
        BS2C_Ping1 = 1,
		BS2C_Login = 2,				    // 玩家加入game服
		BS2C_EnterScene = 3,		    // 切换进副本场景
		BS2C_LeaveScene = 4,		    // 离开副本场景
		BS2C_ObjIn = 5,				    // xx可见
		BS2C_ObjOut = 6,			    // xx不可见
		BS2C_PlayerMove = 7,		    // 角色移动
        BS2C_DoSkill = 8,               // 执行技能
        BS2C_PlayerPositionSync=9,	    // 同步播放位置
        BS2C_HitBackSync =10,			// 受击表现
		BS2C_Death=11,				    // 死亡  
        BS2C_HarmStaticsGVE=12,		// 伤害统计
        BS2C_ViewSync=13,		       // 视野物件同步
        BS2C_ObjPos_Test=14,          // 物件位置同步测试
        BS2C_PlayerState=15,		// 玩家状态
        BS2C_ObjLifeSync=16,		// 玩家生命值同步
        BS2C_PkMode=17,             // 设置PK模式
        BS2C_BossHarmOrder=18,      //BOSS伤害排行榜变化
        BS2C_StateSync=19,		    // 玩家状态
        BS2C_RealTimePk=20,        // 实时PVP
        BS2C_RealTimePk_Event = 21, // PVP行为状态
        BS2C_SimpleMove=22,        //快速移动

        BS2C_Count
}

/// <summary>
/// Client codes for a second link. CC2S_Count is 5, one past CC2S_Proxy.
/// </summary>
public enum CC2SProtocol
{
    CC2S_Ping = 0,					// ping协议用于维持ROUTER的ID
    CC2S_Login = 1,					// PING协议如果客户端不发CC2S_Login则超时就释放
    CC2S_ReLogin = 2,				// 针对网络大环境导致失去连通性，但服务器还没有检测到超时，则可以使用该协议延续着超时周期
    CC2S_Chat = 3,
    CC2S_Proxy = 4,
    CC2S_Count
}

/// <summary>
/// Replies on that second link. Login is 1 here, the same as CC2S_Login, while proxy is 3 here
/// against 4 on the client side, and CS2C_Count is 5.
/// </summary>
public enum CS2CProtocol
{
    CS2C_Ping = 0,
    CS2C_Login = 1,				// 登陆返回协议
    CS2C_Chat = 2,

    CS2C_Proxy = 3,
    CS2C_GameStatus = 4,
    CS2C_Count
}

/// <summary>
/// Explicit codes 0 to 2 mark whether a text value is an integer, a float or a string.
/// </summary>
public enum TextProtocolDataType
{
    TPDT_Integer = 0,				 // 整形
    TPDT_Float = 1,				     // 浮点
    TPDT_String = 2,				// 字符串
}
// Common Delegate
public delegate void VoidDelegate();
/// <summary>
/// Callback signatures named after their return and parameter types. Each is a distinct type, so
/// one method group fits several of them, but a VoidIntDelegate value can't be assigned to a
/// D_VOID_INT variable without wrapping it.
/// </summary>
public delegate void VoidBoolDelegate(bool val);
public delegate void VoidBoolObjectDelegate(bool val, object val1);
public delegate void VoidIntBoolDelegate(bool val, int val1);
public delegate void VoidIntDelegate(int val);
public delegate void VoidIntStringDelegate(int val, string val1);
public delegate void VoidIntStringStringDelegate(int val, string val1, string val2);
public delegate void VoidFloatDelegate(float val);
public delegate void VoidIntFloatDelegate(int val, float val1);
public delegate void VoidIntIntDelegate(int val1, int val2);
public delegate void VoidIntIntIntIntDelegate(int val1, int val2, int val3, int val4);
public delegate void VoidIntIntIntDelegate(int val1, int val2, int val3);
public delegate void VoidIntIntStringDelegate(int val1, int val2, string val3);
/// <summary>
/// Protocol code plus raw payload. The code is a plain int, so a protocol enum value must be cast
/// to it and back.
/// </summary>
public delegate void VoidIntBytesDelegate(int protocol, byte[] data);
public delegate bool BoolIntDelegate(int val);
public delegate bool BoolIntIntDelegate(int val, int val1);
/// <summary>
/// A parameterless float getter. Inside _skill_editor_gui the nested FloatDelegate(float) hides
/// this name, so there FloatDelegate means the one-argument form.
/// </summary>
public delegate float FloatDelegate();
public delegate void BrithPlayerPointDelegate( int communicateWaveGroup , List<ObjectParam> communicateList);
public delegate void VoidBytesDelegate(byte[] data);
public delegate void ResourceReadyCallback(string path, string name, UnityEngine.Object obj, object customData);
public delegate WeaponNameParam StoryWeaponDelegate(string str);
public delegate void POnAIDataLoadFinsihed(WWW www, string name);


/// <summary>
/// Every member has an explicit negative value, grouped in blocks: −999 to −986, −899 to −891, −799
/// to −794, and −699. Members can be added between blocks without shifting existing codes.
/// </summary>
public enum EventIdentity
{
    ei_scene_loaded = -999,
    ei_ui_onclick = -998,
    ei_ui_awake = -997,
    ei_ui_start = -996,
    ei_ui_destroyed = -995,
    ei_ui_long_press = -994,
    ei_ui_press = -993,
    ei_ui_release = -992,
    ei_itemtips_event = -991,
    ei_ui_parterstart_event = -990,
    ei_ui_parterrelease_event = -989,
    ei_ui_useitem_event = -988,
    ei_ui_model_onclick_event = -987,
    ei_ui_sys_notice_event = -986, //系统公告；
    ei_anim_trigger = -899,
    ei_skilltips_event = -898,
    ei_ui_on_ui_open_animation_finish = -897,
    ei_ui_on_ui_close_animation_finish = -896,
    ei_ui_win_camera_motion_end = -895,
    ei_ui_onenable = -894, // ui控件的onEnable事件
    ei_ui_ondisable = -893,
    ei_ui_reschange_event = -892,  // ui资源修改事件  该事件触发时表示ui的大小或者位置发生了变化
    ei_ui_parterendpress_event = -891,

    //剧情播放相关
    ei_playStory = -799,
    ei_story_storyStart = -798,
    ei_story_storying = -797,
    ei_story_storyEnd = -796,
    ei_story_uiflag = -795,
    ei_story_clikeSkip = -794,

    ei_gameunit_ondead = -699,
}

/// <summary>
/// A second naming scheme, D_ followed by the return and then the parameter types. D_BOOL_INT has
/// the same shape as BoolIntDelegate but is a separate type.
/// </summary>
public delegate bool D_BOOL_INT(int val);
public delegate void D_VOID_BOOL(bool val);
public delegate bool D_BOOL_VOID();
public delegate void D_VOID_VOID();
public delegate void D_VOID_INT(int val);
public delegate int  D_INT_VOID();
public delegate Vector3 D_V3_VOID();
public delegate Vector3 D_V3_INT(int val);
public delegate bool D_BOOL_INT_INT_INT(int val1,int val2, int val3);
public delegate bool D_BOOL_INT_INT(int val1, int val2);
public delegate void GameEndDelegate(bool isWin);

public delegate float D_FLOAT_VOID();

public delegate Vector3 D_V3_INT_V3(int val, Vector3 v3);

public delegate int D_INT_FLOAT_FLOAT(float val1, float val2);
public delegate bool D_BOOL_FLOAT(float val);

public delegate int D_INT_V3(Vector3 v3);

public delegate float D_FLOAT_INT(int val);

public delegate int D_INT_FLOAT(float val);

public delegate bool D_BOOL_INT_INT_INT_INT(int val1, int val2, int val3, int val4);

public delegate void D_VOID_V3_INT(Vector3 v3, int val);

public delegate void BrithBaseMatDelegate(bool isPVP, Dictionary<int, Vector3> baseList);

/// <summary>
/// Implicit values 0 to 3 in declaration order, so inserting a member shifts every later code.
/// </summary>
public enum LoadPrefabType
{
    prefab,
    effect,
    weapon,
    ballet,
}

/// <summary>
/// Generic forms overloaded by the number of type arguments. For TemplateDelegate the first type
/// argument is the return type, so TemplateDelegate&lt;int, string&gt; takes a string and returns
/// an int.
/// </summary>
public delegate void TemplateVoidDelegate<PARAM>(PARAM param);
public delegate void TemplateVoidDelegate<PARAM1, PARAM2>(PARAM1 param1, PARAM2 param2);
public delegate void TemplateVoidDelegate<PARAM1, PARAM2, PARAM3>(PARAM1 param1, PARAM2 param2, PARAM3 param3);
public delegate void TemplateVoidDelegate<PARAM1, PARAM2, PARAM3, PARAM4>(PARAM1 param1, PARAM2 param2, PARAM3 param3, PARAM4 param4);
public delegate BACK TemplateDelegate<BACK>();
public delegate BACK TemplateDelegate<BACK, PARAM>(PARAM param);
public delegate BACK TemplateDelegate<BACK, PARAM1, PARAM2>(PARAM1 param1, PARAM2 param2);
public delegate BACK TemplateDelegate<BACK, PARAM1, PARAM2, PARAM3>(PARAM1 param1, PARAM2 param2, PARAM3 param3);
public delegate BACK TemplateDelegate<BACK, PARAM1, PARAM2, PARAM3, PARAM4>(PARAM1 param1, PARAM2 param2, PARAM3 param3, PARAM4 param4);
public delegate void VoidEntityController(EntityController controller);
/// <summary>
/// The event arrives as a plain int, so handlers compare it with EventIdentity values cast to int;
/// for example, −998 is ei_ui_onclick.
/// </summary>
public delegate void VoidIdentityObjectDelegate(int eventIdentity, UnityEngine.Object obj);

/// <summary>
/// Implicit values 0 to 3, so reordering the members changes any stored numbers.
/// </summary>
public enum MeshShapeType{
	Fill,
	Tube,
	Box,
	Ribbon,
}

//Hose smooth setting
public enum MegaHoseSmooth {
	SMOOTHALL,			//Smooth mesh
	SMOOTHNONE,			//Hard mesh
	SMOOTHSIDES,		//Smooth lengthwise only
	SMOOTHSEGS,			//Smooth crosswise only
}

public enum MegaHoseType {
	Round,
	Rectangle,
	DSection
}

public delegate int IntDelegate(string val1);

public delegate int IntEmptyDelegate();

public delegate List<string> ListStringStrDelegate(List<int> str);

/// <summary>
/// Only getters are declared for the properties, so each implementer decides whether the returned
/// arrays are fixed or built on every call.
/// </summary>
public interface SMIConfigurationAdapter
{
    string Name { get; }

    // All levels
    string[] Levels { get; }

    // All groups
    string[] Groups { get; }

    // All screens
    string[] Screens { get; }

    string FirstScreen { get; }

    // First screen after last level
    string FirstScreenAfterLastLevel { get; }

    SMWorkflowActionType ActionAfterGroup { get; }

    string FirstScreenAfterGroup { get; }

    string[] GetLevelsInGroup(String groupId);

    string GetGroupOfLevel(String levelId);

    bool LevelExists(String levelId);

    bool GroupExists(String groupId);
}

// Action executed at end of a group.
public enum SMWorkflowActionType
{
    LoadNextLevel,
    LoadScreen,
}

public enum SMTransitionState
{
    In,
    Out,
    Hold,
    Prefetch
}

/// <summary>
/// SMLevelStatus and SMGroupStatus share the same names and values 0 to 3 but are separate types,
/// so converting one to the other needs a cast through int.
/// </summary>
public enum SMLevelStatus
{
    New, Open, Visited, Done
}

public enum SMGroupStatus
{
    New, Open, Visited, Done
}



/// <summary>
/// Because the indexer is marked Obsolete, the compiler warns at every use, pointing callers to
/// GetLevelStatus and SetLevelStatus.
/// </summary>
public interface SMILevelProgress
{
    // Last played level id
    string LastLevelId { get; set; }

    // Currently played level id
    string CurrentLevelId { get; set; }

    // true if at least one level of SC has beel played
    bool HasPlayed { get; }

    // reset last level id
    void ResetLastLevel();

    // Get current status of a group
    SMGroupStatus GetGroupStatus(String groupId);

    // Set status of a group
    void SetGroupStatus(String groupId, SMGroupStatus groupStatus);

    // Get status of a level
    SMLevelStatus GetLevelStatus(String levelId);

    // Set status of a level
    void SetLevelStatus(String levelId, SMLevelStatus levelStatus);

    // Status of a level
    [Obsolete("Replaced by SetLevelStatus and GetLevelStatus with Scene Manager 1.4.0")]
    SMLevelStatus this[String levelId] { get; set; }

}

public enum MegaIntegrator{
	Euler,
	Verlet,
	VerletTimeCorrected,
	MidPoint,
}

public enum MegaJobType {
	Modifier,
	FaceNormalCalc,
	VertexNormalCalc,
	FaceTangentCalc,
	VertexTangentCalc,
}

public enum MegaAxis {
	X,
	Y,
	Z,
}

/// <summary>
/// Values are powers of two, so channels combine with |; for example, Verts | UV | Normals is 19.
/// All is 32767, the low 15 bits set, which covers every listed channel.
/// </summary>
public enum MegaModChannel {
	None = 0,
	Verts = 1,
	UV = 2,
	UV1 = 4,
	UV2 = 8,
	Normals = 16,
	Tris = 32,
	Col = 64,
	Selection = 128,
	All = 32767,
}

/// <summary>
/// A struct, so assigning it copies Offset by value, while go still points to the same GameObject.
/// </summary>
public struct MegaModContext {
	public MegaBox3	bbox;
	public Vector3	Offset;
	public GameObject		go;
	public MegaModifiers	mod;
}

/// <summary>
/// Shares its first four names with MegaChannel and adds None as 4. The two are separate types.
/// </summary>
public enum MegaWeightChannel {
	Red,
	Green,
	Blue,
	Alpha,
	None,
}

public enum MegaMorphAnimType {
	Bezier,
	Hermite,
}

public enum MegaRepeatMode {
	Loop,
	Clamp,
	PingPong,
}

public enum MegaRubberType {
	Custom,
	SoftRubber,
	HardRubber,
	Jelly,
	SoftLatex,
}

public enum MegaFallOff {
	Gauss,
	Linear,
	Point,
}

public enum MegaPaintMode {
	Add,
	Subtract,
	Set,
	Multiply,
}

public enum MegaNormalMethod {
	Unity,
	Mega,
}

public enum MegaVolumeType {
	Box,
	Sphere,
}

public enum MegaNormType {
	Normals,
	Vertices,
	Average,
}

public enum MegaMeltMat {
	Ice,
	Glass,
	Jelly,
	Plastic,
	Custom,
}

public enum MegaChannel {
	Red,
	Green,
	Blue,
	Alpha,
}

public enum MegaDeformType {
	Old,
	RayCast,
	NearPoint,
}

public enum MegaBlendAnimMode {
	Replace,
	Additive,
}

public enum MegaLinkSrc {
	Position,
	LocalPosition,
	Rotation,
	LocalRotation,
	Scale,
	DotRotation,
	Angle,
	RotationXY,
	RotationXZ,
	RotationYZ,
}

public enum MegaHandleType {
	Position,
	Free,
}

public enum MegaInterpMethod {
	None,
	Linear,
	Bez,
}

public enum MegaAlter {
	Offset,
	Scale,
	Both,
}

/// <summary>
/// Plain indices, not bit masks: XY is 3, while X | Y is 0 | 1 = 1, which is Y.
/// </summary>
public enum MegaAffect {
	X,
	Y,
	Z,
	XY,
	XZ,
	YZ,
	XYZ,
	None,
}

public enum MegaEffectAxis {
	X,
	Y,
	XY,
}


/// <summary>
/// ui_sys_over jumps to 100, leaving 5 to 99 free for new prompt types without renumbering.
/// </summary>
public enum SystemPromptType{
	ui_none = 0,
	ui_check_open = 1,
	ui_sys_close = 2,
	ui_just_opened = 3,
	ui_sys_reward =4,
	ui_sys_over = 100, 
}


public enum IMGFormat{
	Tga,
	Jpg,
}

/// <summary>
/// Explicit values 0 to 5. any is a value of its own, not a mask of the others.
/// </summary>
public enum ETaskTypeDefine
{
    none = 0,
    none1 = 1,
    accepted = 2,    
    complete = 3,    
    finished = 4,    
    any = 5,
}
