/*
 * Builds a level's obstruction waves and enemy waves from an XML layout, fills each enemy from a
 * tab-separated parameter table, and can write that table back to disk. Table text goes through
 * LoadDungeonTXT, which rebuilds allObjectParamDic, keyed by dungeon id times 100 plus enemyMapID,
 * for the dungeon held in mTxtName. LoadMap then walks the XML, creates GameObjects and
 * components, and copies table rows onto enemies through ReadObjectParam. Outside run mode,
 * LoadDungeonMap reads the table from the settings folder and loads an XML file with isRunGame
 * false, spawning prefabs through CreatePrefab.CreateMapPrefab. In run mode, LoadGameMap asks
 * LocalResMgr for the table and then the XML, with LoadTxtFinish chaining into LoadXmlFinish, and
 * LoadMap registers waves and groups with CreateScene before raising MapLoadFinishEvent. mTxtName
 * and the lookup collections are static and shared, so the table must be loaded before the XML if
 * enemies are to find their rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;
using System.Xml;
using DG.Tweening;

/// <summary>
/// Every member is static, so the component carries no per-instance state; all loading state sits
/// in the static fields below and is shared by every caller.
/// </summary>
public class LoadSaveMap : MonoBehaviour
{
    /// <summary>
    /// Folder under Application.streamingAssetsPath where SaveDungeonTXT looks for the template
    /// table it copies into the settings folder when that file is absent.
    /// </summary>
    public static string saveloadPath = "/Map/"; //plateform directory
    public static string rangeMonster = "Monster/RangeMonster/";
    /// <summary>
    /// Door, interaction and obstruct prefab folders, chosen in LoadMap by the obstruction's
    /// eMapObstructionType; any other type leaves the folder empty.
    /// </summary>
    public static string doorPath = "SceneObjects/Original/Door/";
    public static string interactionPath = "SceneObjects/Original/Interaction/";
    public static string obstructPath = "SceneObjects/Original/Obstruct/";
    /// <summary>
    /// Folder of the marker prefab made for TriggerCentre, MonsterCentre and LineCentre elements
    /// outside run mode; in run mode those markers are bare GameObjects instead.
    /// </summary>
    public static string triggerCentrePath = "Prefab/";

    /// <summary>
    /// Distinct communicateName values of table rows whose type is birthBossAnimation, monster, npc
    /// or grainCar, taken from every dungeon in the table; allPrefabWeaponTypeId gets a 0 at the
    /// same index for each entry, so the two lists keep the same length.
    /// </summary>
    public static List<int> allPrefabTypeId = new List<int>();
    public static List<int> allPrefabWeaponTypeId = new List<int>();
    /// <summary>
    /// Distinct drop strings seen in the table, rebuilt by LoadDungeonTXT and extended by
    /// SaveDungeonTXT.
    /// </summary>
    public static List<string> prefabGold = new List<string>();
    /// <summary>
    /// Rows that SaveDungeonTXT puts back into allObjectParamDic before writing the table.
    /// </summary>
    static List<ObjectParam> allObjectParam = new List<ObjectParam>();

    /// <summary>
    /// Template rows for the current dungeon, keyed dungeonID * 100 + enemyMapID; LoadDungeonTXT
    /// clears and refills it with only the rows whose dungeonID equals mTxtName. Keys stay distinct
    /// only while enemyMapID is below 100.
    /// </summary>
    static Dictionary<int, ObjectParam> allObjectParamDic = new Dictionary<int, ObjectParam>();
    public static Dictionary<int, ObjectParam> AllObjectParamDic
    {
        get
        {
            return allObjectParamDic;
        }
    }

    /// <summary>
    /// Count of table rows whose mCampId is 3, over every dungeon in the table, recomputed by each
    /// LoadDungeonTXT.
    /// </summary>
    public static int AllEnemyCount = 0;

    /// <summary>
    /// File name of the parameter table inside the settings folder used by LoadDungeonMap and
    /// SaveDungeonTXT.
    /// </summary>
    static string enemyParam = "cs_shuaguaiqi.txt";

    static XmlDocument xmlDoc = null;
    /// <summary>
    /// Dungeon id of the map being loaded; it chooses which table rows enter allObjectParamDic and
    /// forms the high part of every lookup key, so it must be set before LoadDungeonTXT runs and
    /// before LoadMap reads enemies.
    /// </summary>
    static int mTxtName = 0;
    /// <summary>
    /// XML resource name for the run-mode load; "0", "nil" and an empty name all mean there is no
    /// layout to request.
    /// </summary>
    static string mXmlName = string.Empty;
    /// <summary>
    /// Holder for the per-row ObjectParam GameObjects; LoadDungeonTXT destroys the previous holder
    /// and makes a new one on every call, so templates from earlier loads don't pile up.
    /// </summary>
    static GameObject curDungeonObjectItem = null;

    /// <summary>
    /// One past the highest enemyMapID of the current dungeon, computed by LoadDungeonMap; it stays
    /// 0 when the dungeon has no rows.
    /// </summary>
    public static int dungeonEnemyCount = 0;
    /// <summary>
    /// Fallback for skillLevels and skillAdvLevels when a row doesn't hold exactly seven entries;
    /// the same array instance is handed to every such row, so writing into one row's array changes
    /// all of them.
    /// </summary>
    static int[] gTempInts7 = new int[7] { 1, 1, 1, 1, 1, 1, 1 };

    /// <summary>
    /// Looks up a template row by the dictionary's key scheme: dungeonId 12 and enemyMapID 5 give
    /// 12 * 100 + 5 = 1205. Only rows of the dungeon in mTxtName are present, so asking for another
    /// dungeon misses; when the lookup yields null an error is logged and the null is returned to
    /// the caller.
    /// </summary>
    public static ObjectParam GetObjectParam(int dungeonId, int enemyMapID)
    {
        var mKey = dungeonId * 100 + enemyMapID;
        var mObjectParam = AllObjectParamDic.TryGetValue(mKey);
        if (mObjectParam == null)
        {
            MyDebug.LogError("LoadSaveMap::GetObjectParam(); 未能找到dungeonId: " + dungeonId + ", enemyMapID: " + enemyMapID);
        }
        return mObjectParam;
    }

    /// <summary>
    /// Rebuilds the scene from a map layout. With isRunGame false, path is a file path for
    /// XmlDocument.Load and marker prefabs are spawned; with isRunGame true, path is the XML text
    /// itself, CreateScene is reset first, trigger components are added, every wave and group is
    /// registered in CreateScene's tables, and CreateScene.LoadMapFinish and MapLoadFinishEvent run
    /// at the end. Enemies find their data in allObjectParamDic, so the table for mTxtName must
    /// already be loaded. It returns true whenever it finishes; bad numbers or enum names throw
    /// instead.
    /// </summary>
    public static bool LoadMap(string path, bool isRunGame)
    {
        // Resets CreateScene before any wave is registered into its tables further down.
        if (isRunGame) CreateScene.InitCreateScene();

        // Empties the Obstructions holder. The loop never advances i: DestroyImmediate removes
        // child 0 at once, so childCount shrinks and each pass takes the new first child until
        // none are left.
        GameObject psr = GameObject.FindGameObjectWithTag("Obstructions");
        if (psr != null)
            for (int i = 0; i < psr.transform.childCount;)
            {
                GameObject.DestroyImmediate(psr.transform.GetChild(i).gameObject);
            }
        // Same emptying for the Monsters holder; per is also the parent of the enemy waves created
        // below.
        GameObject per = GameObject.FindGameObjectWithTag("Monsters");
        if (per != null)
        {
            for (int i = 0; i < per.transform.childCount;)
                GameObject.DestroyImmediate(per.transform.GetChild(i).gameObject);
        }

        // Story line objects are found by tag wherever they sit, so each is destroyed on its own
        // rather than through a parent.
        GameObject[] storyGOList = GameObject.FindGameObjectsWithTag("StoryLinePrefab");
        if (storyGOList.Length > 0)
        {
            for (int i = 0; i < storyGOList.Length; i++)
                GameObject.DestroyImmediate(storyGOList[i]);
        }

        // isRunGame decides how path is read: as a file on disk, or as XML text already taken from
        // a loaded TextAsset.
        XmlDocument document = new XmlDocument();
        if (!isRunGame)
        {
            document.Load(path);
        }
        else
        {
            document.LoadXml(path);
        }


        // Only direct children of the root XML element are walked; the foreach casts each to
        // XmlElement, Obstruction and Enemy children are handled, and other names are passed over.
        XmlNodeList XMLnodeList = document.SelectSingleNode("XML").ChildNodes;
        foreach (XmlElement xml in XMLnodeList)
        {
            // Each ObjectType under Obstruction becomes one GameObject with a
            // SceneObstructionManager, parented under the Obstructions holder and carrying its
            // wave, group and birth/out flags.
            if (xml.Name.Equals("Obstruction"))
            {
                XmlNodeList childNodeList = xml.ChildNodes;
                foreach (XmlElement outX in childNodeList)
                {
                    if (outX.Name.Equals("ObjectType"))
                    {
                        // Attribute names such as objectNeme are read exactly as written in the
                        // layout files, so they must keep this spelling.
                        string name = outX.GetAttribute("objectNeme");
                        GameObject waveGameObject = new GameObject();
                        SceneObstructionManager oWave = waveGameObject.AddComponent<SceneObstructionManager>();
                        waveGameObject.name = name;
                        // Parenting happens before XMLToTransform here, so the XML scale is
                        // applied as local scale under the holder.
                        waveGameObject.transform.parent = psr.transform;
                        XMLToTransform(outX, waveGameObject.transform);
                        oWave.waveGameObject = waveGameObject;
                        string control = outX.GetAttribute("obstructionWave");
                        string group = outX.GetAttribute("obstructionGroup");
                        // Wave and group are required integers; a missing or non-numeric attribute
                        // makes int.Parse throw and stops the whole load.
                        oWave.mObstructionWave = int.Parse(control);
                        oWave.mObstructionGroup = int.Parse(group);

                        // bool.Parse accepts only true or false, in any letter case, so these
                        // flags must be written that way.
                        string bTriggerFlag = outX.GetAttribute("birthTriggerFlag");
                        oWave.mBirthTriggerFlag = bool.Parse(bTriggerFlag);
                        string outFlag = outX.GetAttribute("outTriggerFlag");
                        oWave.mOutTriggerFlag = bool.Parse(outFlag);
                        // Child elements are matched by name; one ObjectType may hold a
                        // TriggerCentre, a BirthTriggerType, an ObstructionOutTriggerType and
                        // ObjectObstructions, and a later element of the same name overwrites what
                        // an earlier one set.
                        XmlNodeList everyItemList = outX.ChildNodes;
                        foreach (XmlElement everyItemX in everyItemList)
                        {
                            if (everyItemX.Name.Equals("TriggerCentre"))
                            {
                                // Outside run mode the centre is a visible marker prefab; in run
                                // mode only its transform is needed, so an empty GameObject is
                                // used.
                                GameObject centreGameObject = null;
                                if (!isRunGame)
                                {
                                    centreGameObject = CreatePrefab.CreateMapPrefab(triggerCentrePath, "triggerCentre", waveGameObject);
                                }
                                else
                                {
                                    centreGameObject = new GameObject();
                                    centreGameObject.transform.parent = waveGameObject.transform;
                                }
                                // The marker's name is read from objectName here, while most other
                                // elements use objectNeme.
                                centreGameObject.name = everyItemX.GetAttribute("objectName");
                                XMLToTransform(everyItemX, centreGameObject.transform);
                                oWave.mTriggerCentre = centreGameObject;
                            }
                            if (everyItemX.Name.Equals("BirthTriggerType"))
                            {
                                // lastObstructionWave and lastObstructionGroup are required
                                // integers stored on the manager for the birth side.
                                string lastControl = everyItemX.GetAttribute("lastObstructionWave");
                                oWave.mLastObstructionWave = int.Parse(lastControl);
                                string lastGroup = everyItemX.GetAttribute("lastObstructionGroup");
                                oWave.mLastObstructionGroup = int.Parse(lastGroup);

                                // The trigger type sits on the parent ObjectType element while its
                                // settings sit on this child. Enum.Parse accepts a member name or
                                // its number, and an unknown name throws.
                                string birthTriggerType = outX.GetAttribute("obstructionBirthTriggerType");
                                eObstructionTriggerType birthType = (eObstructionTriggerType)(int)Enum.Parse(typeof(eObstructionTriggerType), birthTriggerType);
                                oWave.mObstructionBirthTriggerType = birthType;

                                GameObject triggerTypeGameObject = null;
                                // In run mode a birthTrigger holder with a disabled
                                // CorrelationBirthObstructionTrigger is made for every birth type,
                                // not only the collider one, so mBirthTriggerGameObject is always
                                // set.
                                if (isRunGame)
                                {
                                    triggerTypeGameObject = new GameObject();
                                    triggerTypeGameObject.name = "birthTrigger";
                                    triggerTypeGameObject.transform.parent = waveGameObject.transform;
                                    triggerTypeGameObject.AddComponent<CorrelationBirthObstructionTrigger>().enabled = false;
                                    oWave.mBirthTriggerGameObject = triggerTypeGameObject;
                                }
                                // Each birth type reads just its own attribute; radius, for
                                // example, reads triggerRadius into mBirthRadius and leaves the
                                // delay and time fields untouched.
                                switch (birthType)
                                {
                                    case eObstructionTriggerType.trigger:
                                        // Outside run mode the holder exists only for the collider
                                        // type, so it is created here before its transform and box
                                        // collider are read into it.
                                        if (!isRunGame)
                                        {
                                            triggerTypeGameObject = new GameObject();
                                            triggerTypeGameObject.name = "birthTrigger";
                                            triggerTypeGameObject.transform.parent = waveGameObject.transform;
                                            oWave.mBirthTriggerGameObject = triggerTypeGameObject;
                                        }

                                        XMLToTransform(everyItemX, triggerTypeGameObject.transform);
                                        // XMLToCollider adds or reuses a BoxCollider, marks it as
                                        // a trigger and puts the holder on the SceneCollision
                                        // layer.
                                        XMLToCollider(everyItemX, triggerTypeGameObject.transform);

                                        string birthDelayTime = everyItemX.GetAttribute("birthTriggerDelayTime");
                                        // Only the collider type reads a delay, from
                                        // birthTriggerDelayTime.
                                        oWave.mBirthTriggerDelayTime = float.Parse(birthDelayTime);
                                        break;
                                    case eObstructionTriggerType.radius:
                                        string radius = everyItemX.GetAttribute("triggerRadius");
                                        oWave.mBirthRadius = float.Parse(radius);
                                        break;
                                    case eObstructionTriggerType.LastStartTime:
                                        string birthStartTime = everyItemX.GetAttribute("birthStartTime");
                                        oWave.mBirthStartTime = float.Parse(birthStartTime);
                                        break;
                                    case eObstructionTriggerType.LastOutTime:
                                        string birthOutTime = everyItemX.GetAttribute("birthOutTime");
                                        oWave.mBirthOutTime = float.Parse(birthOutTime);
                                        break;
                                    case eObstructionTriggerType.LastEventStartTime:
                                        string birthEventStartTime = everyItemX.GetAttribute("birthEventStartTime");
                                        oWave.mBirthLastEventStartTime = float.Parse(birthEventStartTime);
                                        break;
                                    default:
                                        break;
                                }
                                // Control type and birth animation are read after the switch, so
                                // they are set for every birth type.
                                string birthControlType = outX.GetAttribute("obstructionBirthControlType");
                                eObstructionControlType birthoCType = (eObstructionControlType)(int)Enum.Parse(typeof(eObstructionControlType), birthControlType);
                                oWave.mObstructionBirthControlType = birthoCType;
                                oWave.playBirthAnimation = everyItemX.GetAttribute("playBirthAnimation");
                            }

                            // Mirrors the birth block for the out side: the same
                            // lastObstructionWave/lastObstructionGroup attribute names on this
                            // element, the type from obstructionOutTriggerType on the parent, and
                            // in run mode an outTrigger holder with a disabled
                            // CorrelationOutObstructionTrigger for every type.
                            if (everyItemX.Name == "ObstructionOutTriggerType")
                            {
                                string lastControl = everyItemX.GetAttribute("lastObstructionWave");
                                oWave.mLastOutObstructionWave = int.Parse(lastControl);
                                string lastGroup = everyItemX.GetAttribute("lastObstructionGroup");
                                oWave.mLastOutObstructionGroup = int.Parse(lastGroup);

                                string outTriggerType = outX.GetAttribute("obstructionOutTriggerType");
                                eObstructionOutTriggerType outType = (eObstructionOutTriggerType)(int)Enum.Parse(typeof(eObstructionOutTriggerType), outTriggerType);
                                oWave.mObstructionOutTriggerType = outType;

                                GameObject triggerTypeGameObject = null;

                                if (isRunGame)
                                {
                                    triggerTypeGameObject = new GameObject();
                                    triggerTypeGameObject.name = "outTrigger";
                                    triggerTypeGameObject.transform.parent = waveGameObject.transform;
                                    triggerTypeGameObject.AddComponent<CorrelationOutObstructionTrigger>().enabled = false;
                                    oWave.mOutTriggerGameObject = triggerTypeGameObject;
                                }

                                // outRadius, outStartTime, outOutTime and outEventStartTime are
                                // each read only for their own type; the collider type reads
                                // outTriggerDelayTime.
                                switch (outType)
                                {
                                    case eObstructionOutTriggerType.trigger:
                                        if (!isRunGame)
                                        {
                                            triggerTypeGameObject = new GameObject();
                                            triggerTypeGameObject.name = "outTrigger";
                                            triggerTypeGameObject.transform.parent = waveGameObject.transform;
                                            oWave.mOutTriggerGameObject = triggerTypeGameObject;
                                        }
                                        XMLToTransform(everyItemX, triggerTypeGameObject.transform);
                                        XMLToCollider(everyItemX, triggerTypeGameObject.transform);

                                        string outDelayTime = everyItemX.GetAttribute("outTriggerDelayTime");
                                        oWave.mOutTriggerDelayTime = float.Parse(outDelayTime);
                                        break;
                                    case eObstructionOutTriggerType.radius:
                                        string radius = everyItemX.GetAttribute("outRadius");
                                        oWave.mOutRadius = float.Parse(radius);
                                        break;
                                    case eObstructionOutTriggerType.LastStartTime:
                                        string outStartTime = everyItemX.GetAttribute("outStartTime");
                                        oWave.mOutStartTime = float.Parse(outStartTime);
                                        break;
                                    case eObstructionOutTriggerType.LastOutTime:
                                        string outOutTime = everyItemX.GetAttribute("outOutTime");
                                        oWave.mOutOutTime = float.Parse(outOutTime);
                                        break;
                                    case eObstructionOutTriggerType.LastEventStartTime:
                                        string outEventStartTime = everyItemX.GetAttribute("outEventStartTime");
                                        oWave.mOutLastEventStartTime = float.Parse(outEventStartTime);
                                        break;
                                    default:
                                        break;
                                }
                                string outControlType = outX.GetAttribute("obstructionOutControlType");
                                eObstructionControlType outoCType = (eObstructionControlType)(int)Enum.Parse(typeof(eObstructionControlType), outControlType);
                                oWave.mObstructionOutControlType = outoCType;
                                oWave.playOutAnimation = everyItemX.GetAttribute("playOutAnimation");
                            }
                            // Spawns the obstruction's visible prefab. Its type picks both the
                            // prefab folder and the collision layer: door and interaction use
                            // SceneCollision, obstruct uses SceneCollision_SingleFace, and any
                            // other type keeps Default with an empty folder.
                            if (everyItemX.Name == "ObjectObstructions")
                            {
                                string objectName = everyItemX.GetAttribute("objectNeme");
                                bool objectActive = bool.Parse(everyItemX.GetAttribute("objectActive"));
                                string obstructionType = outX.GetAttribute("obstructionType");
                                eMapObstructionType oType = (eMapObstructionType)(int)Enum.Parse(typeof(eMapObstructionType), obstructionType);
                                oWave.mObstructionType = oType;
                                string prefabPath = string.Empty;
                                string layerName = "Default";
                                switch (oType)
                                {
                                    case eMapObstructionType.door:
                                        prefabPath = doorPath;
                                        layerName = "SceneCollision";
                                        break;
                                    case eMapObstructionType.interaction:
                                        prefabPath = interactionPath;
                                        layerName = "SceneCollision";
                                        break;
                                    case eMapObstructionType.obstruct:
                                        prefabPath = obstructPath;
                                        layerName = "SceneCollision_SingleFace";
                                        break;
                                    default:
                                        break;
                                }
                                GameObject obsPerfab = null;
                                // Outside run mode CreateMapPrefab is used; the run-mode call also
                                // takes the Untagged tag and the chosen layer name.
                                if (!isRunGame)
                                {
                                    obsPerfab = CreatePrefab.CreateMapPrefab(prefabPath, objectName, waveGameObject.transform.gameObject);
                                }
                                else
                                {
                                    obsPerfab = CreatePrefab.AddGameScenePrefab(prefabPath, objectName, waveGameObject.transform.gameObject, "Untagged", layerName);
                                }
                                // The layer is applied again after spawning, so both paths end
                                // with the prefab on the chosen layer.
                                NGUITools.SetLayer(obsPerfab, LayerMask.NameToLayer(layerName));


                                // Only interaction obstructions get move data; an
                                // InteractionMoveEffect already on the prefab is reused rather
                                // than duplicated, and its start and target positions use the
                                // x;y;z format of StringToVector3.
                                switch (oType)
                                {
                                    case eMapObstructionType.interaction:
                                        InteractionMoveEffect ime = obsPerfab.GetComponent<InteractionMoveEffect>();
                                        if (ime == null)
                                        {
                                            ime = obsPerfab.AddComponent<InteractionMoveEffect>();
                                        }
                                        string startMovePosition = everyItemX.GetAttribute("startMovePosition");
                                        string toMovePosition = everyItemX.GetAttribute("toMovePosition");
                                        string inPlayer = everyItemX.GetAttribute("inPlayer");
                                        string duration = everyItemX.GetAttribute("duration");
                                        string delay = everyItemX.GetAttribute("delay");
                                        ime.startMovePosition = StringToVector3(startMovePosition);
                                        ime.toMovePosition = StringToVector3(toMovePosition);
                                        ime.inPlayer = bool.Parse(inPlayer);
                                        ime.duration = float.Parse(duration);
                                        ime.delay = float.Parse(delay);
                                        break;
                                    default:
                                        break;
                                }

                                // Active state is set before the transform is placed, and the
                                // manager keeps both the object and its starting active flag. With
                                // several ObjectObstructions in one wave, CurrentGameObject ends
                                // on the last one.
                                obsPerfab.SetActive(objectActive);

                                XMLToTransform(everyItemX, obsPerfab.transform);
                                oWave.CurrentGameObject = obsPerfab;
                                oWave.gameObjectActive = objectActive;
                            }
                        }
                        // Registration key is wave * 100 + group, so wave 2 group 3 gives 203; a
                        // second ObjectType with the same pair replaces the first in
                        // mAllObstructionList.
                        if (isRunGame)
                        {
                            int key = oWave.mObstructionWave * 100 + oWave.mObstructionGroup;
                            CreateScene.mAllObstructionList[key] = oWave;
                        }
                    }
                }
            }

            // Each ObjectType under Enemy becomes a wave GameObject with CreateCommunicateWave
            // under the Monsters holder, holding its wave number, previous wave, sponsor type and
            // id, and an optional loop count.
            if (xml.Name == "Enemy")
            {
                XmlNodeList childNodeList = xml.ChildNodes;
                for (int i = 0; i < childNodeList.Count; i++)
                {
                    XmlElement outX = (XmlElement)childNodeList[i];
                    if (outX.Name == "ObjectType")
                    {
                        // The wave's name comes from objectNeme, as for obstruction waves.
                        string name = outX.GetAttribute("objectNeme");
                        GameObject waveGameObject = new GameObject();
                        CreateCommunicateWave ecWave = waveGameObject.AddComponent<CreateCommunicateWave>();
                        waveGameObject.name = name;

                        // Here the transform is placed before parenting; assigning
                        // transform.parent keeps the world pose, so the XML scale ends up as world
                        // scale rather than local scale under the holder.
                        XMLToTransform(outX, waveGameObject.transform);
                        waveGameObject.transform.parent = per.transform;


                        ecWave.waveGameObject = waveGameObject;
                        // enemyWave and lastEnemyWave are required integers.
                        string control = outX.GetAttribute("enemyWave");
                        ecWave.mCommunicateWave = int.Parse(control);
                        string lastControl = outX.GetAttribute("lastEnemyWave");
                        ecWave.mLastCommunicateWave = int.Parse(lastControl);

                        // Sponsor type is parsed by Enum.Parse from a name or a number; the
                        // sponsor id is a required integer.
                        string sponsorType = outX.GetAttribute("enemySponsorType");
                        ecWave.mSponsorType = (eSponsorTriggerType)(int)Enum.Parse(typeof(eSponsorTriggerType), sponsorType);
                        string sponsorID = outX.GetAttribute("enemySponsorID");
                        ecWave.mSponsorID = int.Parse(sponsorID);

                        // loopNum is optional: an empty attribute leaves mLoopNum at the
                        // component's own value.
                        string loopNum = outX.GetAttribute("loopNum");
                        if (!loopNum.Equals(string.Empty))
                        {
                            ecWave.mLoopNum = int.Parse(loopNum);
                        }

                        XmlNodeList everyItemList = outX.ChildNodes;

                        foreach (XmlElement everyItemX in everyItemList)
                        {
                            // Same marker rule as TriggerCentre: a prefab outside run mode, an
                            // empty GameObject in run mode.
                            if (everyItemX.Name == "MonsterCentre")
                            {
                                string sName = everyItemX.GetAttribute("objectNeme");
                                GameObject centreGameObject = null;
                                if (!isRunGame)
                                {
                                    centreGameObject = CreatePrefab.CreateMapPrefab(triggerCentrePath, "triggerCentre", waveGameObject);
                                }
                                else
                                {
                                    centreGameObject = new GameObject();
                                    centreGameObject.transform.parent = waveGameObject.transform;
                                }
                                centreGameObject.name = sName;
                                XMLToTransform(everyItemX, centreGameObject.transform);
                                ecWave.mTriggerCentre = centreGameObject;
                            }
                            // An empty LineCentre name skips the element and leaves mLineCentre
                            // unset.
                            if (everyItemX.Name == "LineCentre")
                            {
                                string sName = everyItemX.GetAttribute("objectNeme");
                                if (!sName.Equals(string.Empty))
                                {
                                    GameObject centreGameObject = null;
                                    if (!isRunGame)
                                    {
                                        centreGameObject = CreatePrefab.CreateMapPrefab(triggerCentrePath, "triggerCentre", waveGameObject);
                                    }
                                    else
                                    {
                                        centreGameObject = new GameObject();
                                        centreGameObject.transform.parent = waveGameObject.transform;

                                    }
                                    centreGameObject.name = sName;
                                    XMLToTransform(everyItemX, centreGameObject.transform);
                                    ecWave.mLineCentre = centreGameObject;
                                }
                            }
                            // Wave birth trigger, with its type from enemyBirthTriggerType on the
                            // parent. In run mode the holder is made for every type, its
                            // CorrelationBirthCommunicateWaveTrigger is not disabled here, and it
                            // is kept in mBirthTriggerGameObjectGame; the holder made outside run
                            // mode for the collider type goes to mBirthTriggerGameObject instead.
                            if (everyItemX.Name == "BirthTriggerType")
                            {
                                string birthTriggerType = outX.GetAttribute("enemyBirthTriggerType");
                                eCommunicateTriggerType birthType = (eCommunicateTriggerType)(int)Enum.Parse(typeof(eCommunicateTriggerType), birthTriggerType);
                                ecWave.mCommunicateBirthTriggerType = birthType;

                                GameObject triggerTypeGameObject = null;
                                if (isRunGame)
                                {
                                    triggerTypeGameObject = new GameObject();
                                    triggerTypeGameObject.name = "birthWaveTrigger";
                                    triggerTypeGameObject.transform.parent = waveGameObject.transform;
                                    triggerTypeGameObject.AddComponent<CorrelationBirthCommunicateWaveTrigger>();
                                    ecWave.mBirthTriggerGameObjectGame = triggerTypeGameObject;
                                }
                                switch (birthType)
                                {
                                    case eCommunicateTriggerType.trigger:
                                        if (!isRunGame)
                                        {
                                            triggerTypeGameObject = new GameObject();
                                            triggerTypeGameObject.name = "birthWaveTrigger";
                                            triggerTypeGameObject.transform.parent = waveGameObject.transform;
                                            ecWave.mBirthTriggerGameObject = triggerTypeGameObject;
                                        }

                                        XMLToTransform(everyItemX, triggerTypeGameObject.transform);
                                        XMLToCollider(everyItemX, triggerTypeGameObject.transform);
                                        break;
                                    case eCommunicateTriggerType.radius:
                                        string radius = everyItemX.GetAttribute("triggerRadius");
                                        ecWave.mBirthRadius = float.Parse(radius);
                                        break;
                                    // Attribute names here differ from the obstruction ones:
                                    // triggerLastStartTime and triggerLastOutTime.
                                    case eCommunicateTriggerType.LastStartTime:
                                        string startTime = everyItemX.GetAttribute("triggerLastStartTime");
                                        ecWave.mBirthStartTime = float.Parse(startTime);
                                        break;
                                    case eCommunicateTriggerType.LastOutTime:
                                        string outTime = everyItemX.GetAttribute("triggerLastOutTime");
                                        ecWave.mBirthOutTime = float.Parse(outTime);
                                        break;
                                    default:
                                        break;
                                }
                            }

                            // Each EnemyGroupType becomes a child group object with
                            // CreateCommunicateGroup, placed from the element's transform
                            // attributes under the wave.
                            if (everyItemX.Name == "EnemyGroupType")
                            {
                                GameObject communicateGroupGame = new GameObject();
                                string communicateGroupName = everyItemX.GetAttribute("enemyName");

                                CreateCommunicateGroup eGroup = communicateGroupGame.AddComponent<CreateCommunicateGroup>();
                                communicateGroupGame.name = communicateGroupName;
                                communicateGroupGame.transform.parent = waveGameObject.transform;


                                XMLToTransform(everyItemX, communicateGroupGame.transform);


                                // Groups keep document order in the wave's mCommunicateGroupList.
                                ecWave.mCommunicateGroupList.Add(communicateGroupGame);

                                // An existing DeleteObject is reused; either way it is pointed
                                // back at the wave object.
                                DeleteObject eDelete = communicateGroupGame.GetComponent<DeleteObject>();
                                if (eDelete == null)
                                {
                                    eDelete = communicateGroupGame.AddComponent<DeleteObject>();
                                }
                                eDelete.mTargetObject = objectType.communicateWave;
                                eDelete.mTarget = waveGameObject;

                                // enemyGroup, enemyWave and enemyLastGroup are required integers;
                                // loopNum and isMusttrigger are optional and keep the component's
                                // values when empty.
                                string group = everyItemX.GetAttribute("enemyGroup");
                                eGroup.mCommunicateGroup = int.Parse(group);
                                string groupControl = everyItemX.GetAttribute("enemyWave");
                                eGroup.mCommunicateWave = int.Parse(groupControl);
                                string groupLoopNum = everyItemX.GetAttribute("loopNum");
                                if (!groupLoopNum.Equals(string.Empty))
                                {
                                    eGroup.mLoopNum = int.Parse(groupLoopNum);
                                }

                                string lastGroup = everyItemX.GetAttribute("enemyLastGroup");
                                eGroup.mLastCommunicateGroup = int.Parse(lastGroup);

                                string isMusttrigger = everyItemX.GetAttribute("isMusttrigger");
                                if (!isMusttrigger.Equals(string.Empty))
                                {
                                    eGroup.isMusttrigger = bool.Parse(isMusttrigger);
                                }

                                // enemyType is required and parsed as eCommunicateType; enemyType1
                                // is optional and parsed as eEnemyType.
                                string cType = everyItemX.GetAttribute("enemyType");
                                eCommunicateType communicateType = (eCommunicateType)(int)Enum.Parse(typeof(eCommunicateType), cType);
                                eGroup.mCommunicateType = communicateType;
                                string eType = everyItemX.GetAttribute("enemyType1");
                                if (!eType.Equals(string.Empty))
                                {
                                    eEnemyType enType = (eEnemyType)(int)Enum.Parse(typeof(eEnemyType), eType);
                                    eGroup.mEnemyType = enType;
                                }

                                XmlNodeList groupChildNodeList = everyItemX.ChildNodes;
                                foreach (XmlElement childX in groupChildNodeList)
                                {
                                    // The activate type comes from the group element's
                                    // enemyActivateTriggerType, while its value comes from this
                                    // child. In run mode a birthGroupTrigger holder with a
                                    // disabled CorrelationBirthCommunicateGroupTrigger is added
                                    // for every type.
                                    if (childX.Name == "ActivateTriggerType")
                                    {
                                        string activateTriggerType = everyItemX.GetAttribute("enemyActivateTriggerType");
                                        eCommunicateActivateTrigger aTriggerType = (eCommunicateActivateTrigger)(int)Enum.Parse(typeof(eCommunicateActivateTrigger), activateTriggerType);
                                        eGroup.mCommunicateActivateTriggerType = aTriggerType;

                                        if (isRunGame)
                                        {
                                            GameObject aTypeGameObject = new GameObject();
                                            aTypeGameObject.name = "birthGroupTrigger";
                                            aTypeGameObject.transform.parent = communicateGroupGame.transform;
                                            aTypeGameObject.AddComponent<CorrelationBirthCommunicateGroupTrigger>().enabled = false;
                                            eGroup.mActivateTriggerGameObject = aTypeGameObject;
                                        }
                                        switch (aTriggerType)
                                        {
                                            case eCommunicateActivateTrigger.lastEnemyNum:
                                                string lastNum = childX.GetAttribute("lastEnemyNum");
                                                eGroup.mLastCommunicateNum = int.Parse(lastNum);
                                                break;
                                            case eCommunicateActivateTrigger.lastOutTime:
                                                string outTime = childX.GetAttribute("lastOutTime");
                                                eGroup.mLastOutTime = float.Parse(outTime);
                                                break;
                                            case eCommunicateActivateTrigger.outBossHP:
                                                string outBossHP = childX.GetAttribute("outBossHP");
                                                eGroup.mLastOutBossHP = int.Parse(outBossHP);
                                                break;
                                            // lastOutTime is parsed as a float, but
                                            // currentOutTime, currentStartTime and
                                            // lastEventStartTime go through int.Parse, so those
                                            // attributes must hold whole numbers; a value such as
                                            // 1.5 throws.
                                            case eCommunicateActivateTrigger.currentOutTime:
                                                string currentOutTime = childX.GetAttribute("currentOutTime");
                                                eGroup.mCurrentOutTime = int.Parse(currentOutTime);
                                                break;
                                            case eCommunicateActivateTrigger.currentStartTime:
                                                string currentStartTime = childX.GetAttribute("currentStartTime");
                                                eGroup.mCurrentStartTime = int.Parse(currentStartTime);
                                                break;
                                            case eCommunicateActivateTrigger.lastEventStartTime:
                                                string lastEventStartTime = childX.GetAttribute("lastEventStartTime");
                                                eGroup.mLastEventStartTime = int.Parse(lastEventStartTime);
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    // Enemies whose enemyMapID is empty or has no row for the
                                    // current dungeon are skipped before any object is made, so
                                    // the group just ends up with fewer members.
                                    if (childX.Name == "MonsterEnemy")
                                    {
                                        bool playerIsEnough = GetObjectParam(childX);
                                        if (!playerIsEnough) continue;

                                        GameObject playerGameObject = null;
                                        if (!isRunGame)
                                        {
                                            playerGameObject = CreatePrefab.CreateMapPrefab(rangeMonster, "10000", communicateGroupGame.transform.gameObject);
                                        }
                                        else
                                        {
                                            playerGameObject = new GameObject();
                                            playerGameObject.transform.parent = communicateGroupGame.transform;
                                        }

                                        // The transform is placed before ReadObjectParam, which
                                        // depends on it: the template's rotation is set from this
                                        // object, and a zero startMoveTo falls back to this
                                        // position.
                                        XMLToTransform(childX, playerGameObject.transform);
                                        ObjectParam ePlayer = playerGameObject.AddComponent<ObjectParam>();
                                        ePlayer.mGameObject = playerGameObject;
                                        // ReadObjectParam repeats the enemyMapID check already
                                        // passed above, so it returns true here; the enemy is then
                                        // named by its communicateName.
                                        bool isAdd = ReadObjectParam(childX, ePlayer, playerGameObject.transform);
                                        if (isAdd)
                                        {
                                            playerGameObject.name = ePlayer.communicateName.ToString();
                                            // As with the group, DeleteObject points back at the
                                            // wave object that owns the enemy.
                                            DeleteObject enemyDelete = playerGameObject.GetComponent<DeleteObject>();
                                            if (enemyDelete == null)
                                            {
                                                enemyDelete = playerGameObject.AddComponent<DeleteObject>();
                                            }
                                            enemyDelete.mTargetObject = objectType.communicateWave;
                                            enemyDelete.mTarget = ecWave.gameObject;

                                            // Enemies that passed both checks join
                                            // mCommunicateList in document order.
                                            eGroup.mCommunicateList.Add(ePlayer);
                                        }
                                    }
                                }
                                // Group key is wave * 100 + group, so wave 1 group 4 gives 104; a
                                // repeated pair replaces the earlier group in the table.
                                if (isRunGame)
                                {
                                    int key = ecWave.mCommunicateWave * 100 + eGroup.mCommunicateGroup;
                                    CreateScene.mAllBirthCommunicateGroupList[key] = eGroup;
                                }
                            }
                        }
                        // Waves are keyed by their wave number alone; a repeated number replaces
                        // the earlier wave in the table.
                        if (isRunGame)
                        {
                            CreateScene.mAllBirthCommunicateWaveList[ecWave.mCommunicateWave] = ecWave;
                        }
                    }
                }
            }


        }
        // Only run mode finishes CreateScene and raises MapLoadFinishEvent with true; with
        // isRunGame false nothing is raised.
        if (isRunGame)
        {
            // CreateScene.LoadMapFinish runs before listeners hear of the finished load.
            CreateScene.LoadMapFinish();
            if (MapLoadFinishEvent != null)
            {
                MapLoadFinishEvent(true);
            }
        }

        return true;
    }

    /// <summary>
    /// Raised with true when a run-mode load ends, also when LoadTxtFinish or LoadXmlFinish got no
    /// asset, and by LoadGameMap when there is nothing to load.
    /// </summary>
    public static VoidBoolDelegate MapLoadFinishEvent;

    /// <summary>
    /// Checks that an element's enemyMapID names a row of the current dungeon. An empty id gives
    /// false; otherwise the key is mTxtName * 100 + id, so 12 and 7 give 1207, and a missing key
    /// logs a warning and gives false. A non-numeric id makes int.Parse throw.
    /// </summary>
    static bool GetObjectParam(XmlElement communicateWaveXml)
    {
        string monsterMapID = communicateWaveXml.GetAttribute("enemyMapID");

        if (monsterMapID.Equals(string.Empty))
        {
            return false;
        }
        int mKey = mTxtName * 100 + int.Parse(monsterMapID);
        if (!allObjectParamDic.ContainsKey(mKey))
        {
            Debug.LogWarning("没有在怪物参数配置里面找到唯一ID:" + mKey);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Copies a template row from allObjectParamDic onto the enemy's own ObjectParam, after
    /// repeating the key check of GetObjectParam. Values are assigned field by field; array fields
    /// such as skillLevels end up referring to the template's arrays, not to new ones.
    /// </summary>
    static bool ReadObjectParam(XmlElement communicateWaveXml, ObjectParam eo, Transform objectTransform)
    {
        string monsterMapID = communicateWaveXml.GetAttribute("enemyMapID");

        if (monsterMapID.Equals(string.Empty))
        {
            return false;
        }
        int mKey = mTxtName * 100 + int.Parse(monsterMapID);
        if (!allObjectParamDic.ContainsKey(mKey))
        {
            Debug.LogWarning("没有在怪物参数配置里面找到唯一ID:" + mKey);
            return false;
        }
        ObjectParam param = allObjectParamDic[mKey];
        // The template's world rotation is set from the enemy's local rotation, as placed by
        // XMLToTransform.
        param.transform.eulerAngles = eo.transform.localEulerAngles;

        eo.dungeonID = param.dungeonID;
        eo.enemyMapID = param.enemyMapID;
        eo.communicateName = param.communicateName;
        eo.behaviorMusicGroup = param.behaviorMusicGroup;
        eo.enemyGroup = param.enemyGroup;
        eo.enemyLevel = param.enemyLevel;
        eo.enemyDifficulty = param.enemyDifficulty;
        eo.battleAiId = param.battleAiId;
        eo.isShowWaypoint = param.isShowWaypoint;
        eo.showDelayWaypoint = param.showDelayWaypoint;
        eo.waypointStyle = param.waypointStyle;
        eo.focusLifebarShowState = param.focusLifebarShowState;
        eo.focusLifebarShowTime = param.focusLifebarShowTime;
        eo.focusLifebarLayer = param.focusLifebarLayer;
        eo.lifebarShowStyle = param.lifebarShowStyle;
        eo.lifebarShowState = param.lifebarShowState;
        eo.lifebarShowTime = param.lifebarShowTime;
        eo.monsterTextId = param.monsterTextId;
        eo.skillLevels = param.skillLevels;
        eo.skillAdvLevels = param.skillAdvLevels;
        eo.triggerDelayTime = param.triggerDelayTime;
        eo.mCommunicateType = param.mCommunicateType;
        eo.mEnemyType = param.mEnemyType;
        eo.initFightActive = param.initFightActive;
        eo.fightActiveRadius = param.fightActiveRadius;
        eo.mCampId = param.mCampId;
        eo.birthAnimation = param.birthAnimation;
        eo.isFadein = param.isFadein;
        eo.enemyAIID = param.enemyAIID;
        // A zero startMoveTo stands for no target, matching the nil written by SaveDungeonTXT, so
        // the enemy's current world position is used.
        if (param.startMoveTo == Vector3.zero)
        {
            eo.startMoveTo = eo.transform.position;
        }
        else
        {
            eo.startMoveTo = param.startMoveTo;
        }
        eo.startMoveType = param.startMoveType;
        eo.moveEndDirection = param.moveEndDirection;
        // With patrol points, a Point child is built under the enemy with one child per point,
        // named point0, point1 and so on, placed at the stored world positions; SaveDungeonTXT
        // reads these children back. The enemy's own list is then replaced by a copy of the
        // template's entries.
        bool pointActive = param.patrolPointList.Count > 0 ? true : false;
        if (pointActive)
        {
            GameObject pointGameObject = new GameObject();
            pointGameObject.transform.parent = objectTransform;
            pointGameObject.name = "Point";
            List<Vector3> l = param.patrolPointList;
            for (int k = 0, len2 = l.Count; k < len2; k++)
            {
                Vector3 point = l[k];
                GameObject pGameObject = new GameObject();
                pGameObject.name = "point" + k;
                pGameObject.transform.parent = pointGameObject.transform;
                pGameObject.transform.position = point;
            }

            eo.patrolPoint = pointGameObject;
            eo.patrolPointList.Clear();
            eo.patrolPointList.AddRange(param.patrolPointList);
        }
        eo.patrolRandomRadius = param.patrolRandomRadius;
        eo.patrolStandTime = param.patrolStandTime;
        eo.patrolMoveType = param.patrolMoveType;
        eo.patrolTextID = param.patrolTextID;
        eo.patrolTextTimeSpan = param.patrolTextTimeSpan;
        eo.traceRadius = param.traceRadius;
        eo.viewRadius = param.viewRadius;
        eo.viewAngel = param.viewAngel;
        eo.isViewAngel = param.isViewAngel;
        eo.viewAngelSize = param.viewAngelSize;
        eo.findTargerTextID = param.findTargerTextID;
        eo.mCameraOffset = param.mCameraOffset;
        eo.eventTriggerName = param.eventTriggerName;
        eo.triggerTextId = param.triggerTextId;
        eo.franticType = param.franticType;
        eo.drop = param.drop;
        eo.survivalTime = param.survivalTime;
        eo.isBossMusic = param.isBossMusic;
        eo.bornTextID = param.bornTextID;
        eo.deadTextID = param.deadTextID;
        eo.exTaskID = param.exTaskID;
        eo.storyType = param.storyType;
        eo.role_1_StoryID = param.role_1_StoryID;
        eo.role_2_StoryID = param.role_2_StoryID;
        eo.role_3_StoryID = param.role_3_StoryID;
        eo.role_4_StoryID = param.role_4_StoryID;

        eo.birthBossAniPathName = param.birthBossAniPathName;
        eo.bossDelayShowUITime = param.bossDelayShowUITime;
        eo.boosBirthNameUIID = param.boosBirthNameUIID;
        return true;
    }

    /// <summary>
    /// Rewrites the parameter table in the settings folder. When that file is absent it is first
    /// copied from the template in streaming assets. The file is parsed through LoadDungeonTXT,
    /// dictionary entries of the txtName dungeon are removed, allObjectParam is put back in, and
    /// every remaining entry is written as one tab-separated row under a header naming each column.
    /// </summary>
    static void SaveDungeonTXT(string txtName)
    {
        string loadPath = Application.streamingAssetsPath + saveloadPath + "__tempDungeon.txt";

        // The target is the same settings table that LoadDungeonMap reads.
        string toSavedPath = Application.dataPath + "/a___res_pool/__forPackage/ResourcesSet/Settings/" + enemyParam;
        if (!File.Exists(toSavedPath))
        {
            // Reached only when the target is missing; the overwrite flag makes no difference
            // here.
            File.Copy(loadPath, toSavedPath, true);
        }

        // The file is parsed before it is rewritten, which rebuilds allObjectParamDic with only
        // the rows whose dungeonID equals mTxtName.
        StreamReader sr = File.OpenText(toSavedPath);
        string textString = sr.ReadToEnd();
        LoadDungeonTXT(textString);
        sr.Close();

        // Keys are gathered first and removed afterwards, because removing while enumerating the
        // dictionary's keys would throw. Key / 100 gives back the dungeon id, so 1205 / 100 = 12.
        List<int> mRemoveKeyList = new List<int>();

        var loop = allObjectParamDic.Keys.GetEnumerator();
        while (loop.MoveNext())
        {
            // int.Parse(txtName) runs for each key, so a non-numeric txtName throws here.
            if (loop.Current / 100 == int.Parse(txtName))
            {
                mRemoveKeyList.Add(loop.Current);
            }
        }

        for (int i = 0, len = mRemoveKeyList.Count; i < len; i++)
        {
            if (allObjectParamDic.ContainsKey(mRemoveKeyList[i]))
            {
                allObjectParamDic.Remove(mRemoveKeyList[i]);
            }
        }

        for (int i = 0, len = allObjectParam.Count; i < len; i++)
        {
            var obj = allObjectParam[i];
            // Entries use the same key scheme as LoadDungeonTXT, so one with a matching key
            // replaces the loaded row; each drop string is recorded only once.
            allObjectParamDic[obj.dungeonID * 100 + obj.enemyMapID] = allObjectParam[i];

            if (!prefabGold.Contains(obj.drop))
            {
                prefabGold.Add(obj.drop);
            }
        }

        // FileMode.Create truncates the existing file, and UTF8Encoding(false) writes no byte
        // order mark.
        FileStream fs = new FileStream(toSavedPath, FileMode.Create);
        StreamWriter sw = new StreamWriter(fs, new UTF8Encoding(false));

        // Header names must match the column names LoadDungeonParam asks TableFile for; columns
        // follow this order, and the eventTriggerType column holds eventTriggerName.
        sw.WriteLine("dungeonID\tenemyMapID\tcommunicateName\tbehaviorMusicGroup\tenemyGroup\tenemyLevel\tenemyDifficulty\tbattleAiId\tisShowWaypoint\tshowDelayWaypoint\twaypointStyle\tfocusLifebarShowState\tfocusLifebarShowTime\tlifebarShowStyle\tfocusLifebarLayer\tlifebarShowState\tlifebarShowTime\ttriggerDelayTime\tmCommunicateType\tmEnemyType\tinitFightActive\tfightActiveRadius\tmCampId\tbirthAnimation\tisFadein\tenemyAIID\tstartMoveTo\tstartMoveType\tmoveEndDirection\tpatrolPointList\tpatrolRandomRadius\tpatrolStandTime\tpatrolMoveType\tpatrolTextID\tpatrolTextTimeSpan\ttraceRadius\tviewRadius\tviewAngel\tisViewAngel\tviewAngelSize\tfindTargerTextID\tmCameraOffset\teventTriggerType\ttriggerTextId\tfranticType\tdrop\tsurvivalTime\tisBossMusic\tbornTextID\tdeadTextID\texTaskID\tstoryType\trole_1_StoryID\trole_2_StoryID\trole_3_StoryID\trole_4_StoryID\tswitchScreen\tbirthBossAniPathName\tbossDelayShowUITime\tboosBirthNameUIID\tmonsterTextId\tskillLevels\tskillAdvLevels\tkillScore");
        // Rows are written in the dictionary's enumeration order, not sorted by key.
        foreach (var obj in allObjectParamDic.Values)
        {
            ObjectParam eo = obj;
            string saveString = string.Empty;
            // Rows whose dungeonID equals txtName are written with txtName itself; any other row
            // keeps its stored id.
            if (eo.dungeonID == int.Parse(txtName))
                saveString = txtName.ToString() + "\t";
            else
                saveString = eo.dungeonID.ToString() + "\t";
            saveString += eo.enemyMapID.ToString() + "\t";
            saveString += eo.communicateName.ToString() + "\t";
            saveString += eo.behaviorMusicGroup.ToString() + "\t";
            saveString += eo.enemyGroup.ToString() + "\t";
            saveString += eo.enemyLevel.ToString() + "\t";
            saveString += eo.enemyDifficulty.ToString() + "\t";
            saveString += eo.battleAiId.ToString() + "\t";
            // Booleans go out as 1 or 0, which LoadDungeonParam turns back into bool by comparing
            // with 0; enums go out as their underlying integer through GetHashCode.
            saveString += (eo.isShowWaypoint ? 1 : 0) + "\t";
            saveString += eo.showDelayWaypoint + "\t";
            saveString += eo.waypointStyle + "\t";
            saveString += eo.focusLifebarShowState + "\t";
            saveString += eo.focusLifebarShowTime + "\t";
            saveString += eo.lifebarShowStyle + "\t";
            saveString += eo.focusLifebarLayer + "\t";
            saveString += eo.lifebarShowState + "\t";
            saveString += eo.lifebarShowTime + "\t";
            saveString += eo.triggerDelayTime + "\t";
            saveString += eo.mCommunicateType.GetHashCode() + "\t";
            saveString += eo.mEnemyType.GetHashCode() + "\t";
            saveString += (eo.initFightActive ? 1 : 0) + "\t";
            saveString += eo.fightActiveRadius + "\t";
            saveString += eo.mCampId + "\t";
            saveString += eo.birthAnimation + "\t";
            saveString += (eo.isFadein ? 1 : 0) + "\t";
            saveString += eo.enemyAIID + "\t";
            // A zero startMoveTo is written as nil, which LoadDungeonParam reads back as zero.
            if (eo.startMoveTo == Vector3.zero)
            {
                saveString += "nil" + "\t";
            }
            else
            {
                saveString += Vector3ToString(eo.startMoveTo) + "\t";
            }
            saveString += eo.startMoveType.GetHashCode() + "\t";
            saveString += Vector3ToString(eo.moveEndDirection) + "\t";
            string moveString = string.Empty;
            // For the dungeon in txtName, patrol points come from the world positions of the Point
            // object's children, so moves made in the scene are saved; other rows reuse their
            // stored list. Every point is followed by |, giving 1;2;3|4;5;6|, and the empty piece
            // after the last bar is skipped on load.
            if (eo.dungeonID == int.Parse(txtName))
            {
                GameObject movePoint = eo.patrolPoint;
                bool pointActive = movePoint == null ? false : true;
                if (pointActive)
                {
                    for (int i = 0, len1 = movePoint.transform.childCount; i < len1; i++)
                    {
                        Vector3 point = movePoint.transform.GetChild(i).transform.position;
                        moveString += Vector3ToString(point) + "|";
                    }
                }
            }
            else
            {
                for (int i = 0, len1 = eo.patrolPointList.Count; i < len1; i++)
                {
                    Vector3 point = eo.patrolPointList[i];
                    moveString += Vector3ToString(point) + "|";
                }
            }
            saveString += moveString + "\t";
            saveString += eo.patrolRandomRadius + "\t";
            saveString += eo.patrolStandTime + "\t";
            saveString += eo.patrolMoveType.GetHashCode() + "\t";
            saveString += eo.patrolTextID + "\t";
            saveString += eo.patrolTextTimeSpan + "\t";
            saveString += eo.traceRadius + "\t";
            saveString += eo.viewRadius + "\t";
            saveString += eo.viewAngel + "\t";

            // isViewAngel and isBossMusic are integers and are written as numbers, as
            // LoadDungeonParam reads them.
            saveString += eo.isViewAngel + "\t";

            saveString += eo.viewAngelSize + "\t";
            saveString += eo.findTargerTextID + "\t";
            saveString += eo.mCameraOffset + "\t";
            saveString += eo.eventTriggerName + "\t";
            saveString += eo.triggerTextId + "\t";
            saveString += (eo.franticType ? 1 : 0) + "\t";
            saveString += eo.drop + "\t";
            saveString += eo.survivalTime + "\t";
            saveString += eo.isBossMusic + "\t";
            saveString += eo.bornTextID + "\t";
            saveString += eo.deadTextID + "\t";
            saveString += eo.exTaskID + "\t";
            saveString += eo.storyType.GetHashCode() + "\t";
            saveString += eo.role_1_StoryID + "\t";
            saveString += eo.role_2_StoryID + "\t";
            saveString += eo.role_3_StoryID + "\t";
            saveString += eo.role_4_StoryID + "\t";
            saveString += eo.switchScreen + "\t";

            saveString += eo.birthBossAniPathName + "\t";
            saveString += eo.bossDelayShowUITime + "\t";
            saveString += eo.boosBirthNameUIID + "\t";

            saveString += eo.monsterTextId + "\t";
            // Skill arrays are joined with ; to match the separator LoadDungeonParam passes to
            // GetIntegerArray.
            saveString += Extend.ToStringJson(eo.skillLevels, ';') + "\t";
            saveString += Extend.ToStringJson(eo.skillAdvLevels, ';') + "\t";
            saveString += eo.killScore + "\t";
            // Each field of a row, the last one included, is followed by a tab.
            sw.WriteLine(saveString);
        }

        // The writer is flushed and closed before the underlying stream.
        sw.Flush();
        sw.Close();
        fs.Close();
    }

    /// <summary>
    /// Loads a dungeon for the isRunGame false path: sets mTxtName from dungeonID, reads the table
    /// from the settings folder, computes dungeonEnemyCount, and loads path + ".xml" through
    /// LoadMap. It returns false only when the table file is missing; LoadMap's result is not
    /// passed on.
    /// </summary>
    public static bool LoadDungeonMap(string path, string dungeonID)
    {
        dungeonEnemyCount = 0;
        mTxtName = int.Parse(dungeonID);
        // The table is read straight from the project's settings folder rather than through
        // LocalResMgr.
        string filePath = Application.dataPath + "/a___res_pool/__forPackage/ResourcesSet/Settings/" + enemyParam;//路径	
        if (File.Exists(filePath))
        {
            StreamReader sr = File.OpenText(filePath);
            string textString = sr.ReadToEnd();
            LoadDungeonTXT(textString);
            sr.Close();
            // dungeonEnemyCount becomes the highest enemyMapID of this dungeon plus one, so ids 0,
            // 3 and 7 give 8. Every dictionary entry already belongs to mTxtName, so the dungeon
            // test holds for each one.
            var loop = allObjectParamDic.Values.GetEnumerator();
            while (loop.MoveNext())
            {
                if (loop.Current.dungeonID == int.Parse(dungeonID)
                    && loop.Current.enemyMapID >= dungeonEnemyCount)
                    dungeonEnemyCount = loop.Current.enemyMapID + 1;
            }
        }
        else
        {
            Debug.LogError("没有找到路径：" + filePath);
            return false;
        }
        // path is given without an extension; .xml is appended here.
        string loadPath = path + ".xml";
        LoadMap(loadPath, false);
        return true;
    }
    /// <summary>
    /// Empties the holders LoadMap clears plus the PlayerPoint holder, with the same index-0 loop
    /// that relies on DestroyImmediate shrinking childCount.
    /// </summary>
    public static void ClearScenePrefab()
    {
        GameObject psr = GameObject.FindGameObjectWithTag("Obstructions");
        if (psr != null)
            for (int i = 0; i < psr.transform.childCount;)
            {
                GameObject.DestroyImmediate(psr.transform.GetChild(i).gameObject);
            }
        GameObject per = GameObject.FindGameObjectWithTag("Monsters");
        if (per != null)
        {
            for (int i = 0; i < per.transform.childCount;)
                GameObject.DestroyImmediate(per.transform.GetChild(i).gameObject);
        }
        GameObject pp = GameObject.FindGameObjectWithTag("PlayerPoint");
        if (pp != null)
        {
            for (int i = 0; i < pp.transform.childCount;)
                GameObject.DestroyImmediate(pp.transform.GetChild(i).gameObject);
        }

        GameObject[] storyGOList = GameObject.FindGameObjectsWithTag("StoryLinePrefab");
        if (storyGOList.Length > 0)
        {
            for (int i = 0; i < storyGOList.Length; i++)
                GameObject.DestroyImmediate(storyGOList[i]);
        }
    }

    /// <summary>
    /// Builds one ObjectParam on the given object from a table row, reading each value by column
    /// name through TableFile. Integer flags become true for any non-zero value, and integer
    /// columns are cast straight into their enums without range checks.
    /// </summary>
    public static ObjectParam LoadDungeonParam(GameObject gameObjectParam, TableFile file, int row)
    {
        ObjectParam param = gameObjectParam.AddComponent<ObjectParam>();
        param.dungeonID = file.GetInteger(row, "dungeonID");
        param.enemyMapID = file.GetInteger(row, "enemyMapID");
        param.communicateName = file.GetInteger(row, "communicateName");
        param.behaviorMusicGroup = file.GetInteger(row, "behaviorMusicGroup");
        param.enemyGroup = file.GetInteger(row, "enemyGroup");
        param.enemyLevel = file.GetInteger(row, "enemyLevel");
        param.enemyDifficulty = file.GetInteger(row, "enemyDifficulty");
        param.battleAiId = file.GetInteger(row, "battleAiId");
        param.isShowWaypoint = file.GetInteger(row, "isShowWaypoint") == 0 ? false : true;
        param.showDelayWaypoint = file.Getfloat(row, "showDelayWaypoint");
        param.waypointStyle = file.GetInteger(row, "waypointStyle");
        param.focusLifebarShowState = file.GetInteger(row, "focusLifebarShowState");
        param.focusLifebarShowTime = file.GetInteger(row, "focusLifebarShowTime");
        param.focusLifebarLayer = file.GetInteger(row, "focusLifebarLayer");
        param.lifebarShowStyle = file.GetInteger(row, "lifebarShowStyle");
        param.lifebarShowState = file.GetInteger(row, "lifebarShowState");
        param.lifebarShowTime = file.Getfloat(row, "lifebarShowTime");
        param.monsterTextId = file.GetInteger(row, "monsterTextId");
        param.skillLevels = file.GetIntegerArray(row, "skillLevels", ';');
        param.skillAdvLevels = file.GetIntegerArray(row, "skillAdvLevels", ';');

        // Skill arrays must hold exactly seven entries; anything else is logged with the row and
        // replaced by the shared array of seven ones.
        if (param.skillLevels.Length != gTempInts7.Length)
        {
            MyDebug.LogError("shuaguaiqi表 skillLevels列, 长度解析出错 row: " + row);
            param.skillLevels = gTempInts7;
        }
        if (param.skillAdvLevels.Length != gTempInts7.Length)
        {
            MyDebug.LogError("shuaguaiqi表 skillAdvLevels列, 长度解析出错 row: " + row);
            param.skillAdvLevels = gTempInts7;
        }

        param.triggerDelayTime = file.Getfloat(row, "triggerDelayTime");
        param.mCommunicateType = (eCommunicateType)file.GetInteger(row, "mCommunicateType");
        param.mEnemyType = (eEnemyType)file.GetInteger(row, "mEnemyType");
        param.initFightActive = file.GetInteger(row, "initFightActive") == 0 ? false : true;
        param.fightActiveRadius = file.Getfloat(row, "fightActiveRadius");
        param.mCampId = file.GetInteger(row, "mCampId");
        param.birthAnimation = file.GetString(row, "birthAnimation");
        param.isFadein = file.GetInteger(row, "isFadein") == 0 ? false : true;
        param.enemyAIID = file.GetString(row, "enemyAIID");
        // nil marks no start target and maps to Vector3.zero, the value ReadObjectParam treats as
        // unset.
        string startMoveTo = file.GetString(row, "startMoveTo");
        if (startMoveTo.Equals("nil"))
        {
            param.startMoveTo = Vector3.zero;
        }
        else
        {
            param.startMoveTo = StringToVector3(startMoveTo);
        }
        param.startMoveType = (eEnemyMoveType)(file.GetInteger(row, "startMoveType"));
        param.moveEndDirection = StringToVector3(file.GetString(row, "moveEndDirection"));
        // Empty or nil columns leave the list untouched; otherwise it is split on |, empty and nil
        // pieces are skipped, and each piece goes through StringToVector3. For 1;2;3|4;5;6| the
        // list ends with two points.
        string patrolPointList = file.GetString(row, "patrolPointList");
        if (!patrolPointList.Equals("nil") && !patrolPointList.Equals(string.Empty))
        {
            param.patrolPointList.Clear();
            string[] pointString = patrolPointList.Split('|');
            for (int j = 0, len2 = pointString.Length; j < len2; j++)
            {
                if (pointString[j].Equals(string.Empty) || pointString[j].Equals("nil"))
                {
                    continue;
                }
                Vector3 p = StringToVector3(pointString[j]);
                param.patrolPointList.Add(p);
            }
        }
        param.patrolRandomRadius = file.Getfloat(row, "patrolRandomRadius");
        param.patrolStandTime = file.Getfloat(row, "patrolStandTime");
        param.patrolMoveType = (eEnemyMoveType)(file.GetInteger(row, "patrolMoveType"));
        param.patrolTextID = file.GetInteger(row, "patrolTextID");
        param.patrolTextTimeSpan = file.Getfloat(row, "patrolTextTimeSpan");
        param.traceRadius = file.Getfloat(row, "traceRadius");
        param.viewRadius = file.Getfloat(row, "viewRadius");
        param.viewAngel = file.Getfloat(row, "viewAngel");
        param.isViewAngel = file.GetInteger(row, "isViewAngel");
        param.viewAngelSize = file.Getfloat(row, "viewAngelSize");
        param.findTargerTextID = file.GetInteger(row, "findTargerTextID");
        param.mCameraOffset = file.GetString(row, "mCameraOffset");
        param.eventTriggerName = file.GetString(row, "eventTriggerType");
        param.triggerTextId = file.GetString(row, "triggerTextId");
        param.franticType = file.GetInteger(row, "franticType") == 0 ? false : true;
        param.drop = file.GetString(row, "drop");
        param.survivalTime = file.Getfloat(row, "survivalTime");
        param.isBossMusic = file.GetInteger(row, "isBossMusic");
        param.bornTextID = file.GetInteger(row, "bornTextID");
        param.deadTextID = file.GetInteger(row, "deadTextID");
        param.exTaskID = file.GetInteger(row, "exTaskID");
        param.storyType = (eStoryType)(file.GetInteger(row, "storyType"));
        param.role_1_StoryID = file.GetString(row, "role_1_StoryID");
        param.role_2_StoryID = file.GetString(row, "role_2_StoryID");
        param.role_3_StoryID = file.GetString(row, "role_3_StoryID");
        param.role_4_StoryID = file.GetString(row, "role_4_StoryID");
        param.switchScreen = file.Getfloat(row, "switchScreen");
        param.killScore = file.GetInteger(row, "killScore");

        param.birthBossAniPathName = file.GetString(row, "birthBossAniPathName");
        param.bossDelayShowUITime = file.Getfloat(row, "bossDelayShowUITime");
        param.boosBirthNameUIID = file.GetInteger(row, "boosBirthNameUIID");

        return param;
    }
    /// <summary>
    /// Parses the whole table text and rebuilds the shared lookups. Every row gets its own
    /// GameObject and ObjectParam under a fresh holder, but only rows of the dungeon in mTxtName
    /// enter allObjectParamDic, while the prefab id list, the drop list and AllEnemyCount are built
    /// from every row of every dungeon.
    /// </summary>
    static void LoadDungeonTXT(string text)
    {
        allObjectParamDic.Clear();
        allPrefabTypeId.Clear();
        prefabGold.Clear();
        allPrefabWeaponTypeId.Clear();

        // The previous holder and all its template objects are destroyed, so ObjectParam
        // references taken from an earlier load should not be kept past this call.
        if (curDungeonObjectItem != null)
        {
            DestroyObject(curDungeonObjectItem);
        }
        curDungeonObjectItem = new GameObject();
        curDungeonObjectItem.name = "不能删";
        // The holder is parented under Main.instance when it exists; otherwise it stays at the
        // scene root.
        if (Main.instance != null)
        {
            curDungeonObjectItem.transform.parent = Main.instance.transform;
        }

        string textString = text;

        // Double quotes are stripped from the whole text before parsing.
        textString = textString.Replace("\"", string.Empty);

        TableFile file = new TableFile("null");
        // AnalyzeString fills the TableFile so rows can be read by index and column name;
        // ReadRowNum bounds the loop.
        List<string[]> s = file.AnalyzeString(textString);
        int dungeonId = 0;
        AllEnemyCount = 0;
        // Rows start at index 1, so row 0 is not read as a parameter row.
        for (int i = 1, len = file.ReadRowNum; i < len; i++)
        {
            GameObject gameObjectParam = new GameObject();
            gameObjectParam.transform.parent = curDungeonObjectItem.transform;
            ObjectParam param = LoadDungeonParam(gameObjectParam, file, i);
            // dungeonId only records the first non-zero dungeon id, for the log line at the end.
            if (dungeonId == 0)
            {
                dungeonId = param.dungeonID;
            }
            // A duplicate key within the dungeon overwrites the earlier row in the dictionary,
            // although both template objects stay under the holder.
            if (param.dungeonID == mTxtName)
            {
                allObjectParamDic[param.dungeonID * 100 + param.enemyMapID] = param;
            }
            if (param.mCommunicateType == eCommunicateType.birthBossAnimation || param.mCommunicateType == eCommunicateType.monster ||
                param.mCommunicateType == eCommunicateType.npc || param.mCommunicateType == eCommunicateType.grainCar)
            {
                // Each communicateName is added once, with a 0 appended to allPrefabWeaponTypeId
                // at the same index.
                if (!allPrefabTypeId.Contains(param.communicateName))
                {
                    allPrefabTypeId.Add(param.communicateName);
                    allPrefabWeaponTypeId.Add(0);
                }
            }
            if (param.mCampId == 3)
            {
                AllEnemyCount++;
            }

            if (!prefabGold.Contains(param.drop))
            {
                prefabGold.Add(param.drop);
            }

            // Each template object is named after its communicateName, as spawned enemies are in
            // LoadMap.
            gameObjectParam.name = param.communicateName.ToString();
        }
        MyDebug.Log(dungeonId + " Enemy Num: " + AllEnemyCount);
    }

    /// <summary>
    /// Writes world position, world Euler rotation and local scale as x;y;z, each value cut to two
    /// decimals toward zero: 1.239 becomes (int)123.9 = 123, then 1.23, and -1.239 becomes -1.23.
    /// XMLToTransform reads the same three attributes.
    /// </summary>
    public static void TransformToXML(XmlElement xml, Transform perfab)
    {
        string position = (int)(perfab.position.x * 100) / 100f + ";" + (int)(perfab.position.y * 100) / 100f + ";" + (int)(perfab.position.z * 100) / 100f;
        xml.SetAttribute("position", position);

        string rotation = (int)(perfab.eulerAngles.x * 100) / 100f + ";" + (int)(perfab.eulerAngles.y * 100) / 100f + ";" + (int)(perfab.eulerAngles.z * 100) / 100f;
        xml.SetAttribute("rotation", rotation);

        string scale = (int)(perfab.localScale.x * 100) / 100f + ";" + (int)(perfab.localScale.y * 100) / 100f + ";" + (int)(perfab.localScale.z * 100) / 100f;
        xml.SetAttribute("scale", scale);
    }

    /// <summary>
    /// Writes the BoxCollider's center and size with the same two-decimal truncation, as the center
    /// and size attributes XMLToCollider reads back.
    /// </summary>
    public static void ColliderToXML(XmlElement xml, Transform perfab)
    {
        BoxCollider perfabBc = perfab.GetComponent<BoxCollider>();
        if (perfabBc == null)
        {
            Debug.LogError("Not find BoxCollider!");
        }
        string center = (int)(perfabBc.center.x * 100) / 100f + ";" + (int)(perfabBc.center.y * 100) / 100f + ";" + (int)(perfabBc.center.z * 100) / 100f;
        xml.SetAttribute("center", center);
        string size = (int)(perfabBc.size.x * 100) / 100f + ";" + (int)(perfabBc.size.y * 100) / 100f + ";" + (int)(perfabBc.size.z * 100) / 100f;
        xml.SetAttribute("size", size);
    }

    /// <summary>
    /// Applies position and rotation in world space and scale as local scale, so the result under a
    /// parent depends on whether the parent is set before or after this call.
    /// </summary>
    public static void XMLToTransform(XmlElement xml, Transform perfab)
    {
        perfab.position = StringToVector3(xml.GetAttribute("position"));
        perfab.eulerAngles = StringToVector3(xml.GetAttribute("rotation"));
        perfab.localScale = StringToVector3(xml.GetAttribute("scale"));
    }
    /// <summary>
    /// Reuses an existing BoxCollider or adds one, sets its center and size from the element, makes
    /// it a trigger and moves the object to the SceneCollision layer.
    /// </summary>
    public static void XMLToCollider(XmlElement xml, Transform perfab)
    {
        BoxCollider perfabBc = perfab.GetComponent<BoxCollider>();
        if (perfabBc == null)
        {
            perfabBc = perfab.gameObject.AddComponent<BoxCollider>();
        }
        perfabBc.center = StringToVector3(xml.GetAttribute("center"));
        perfabBc.size = StringToVector3(xml.GetAttribute("size"));
        perfabBc.isTrigger = true;

        perfab.gameObject.layer = LayerMask.NameToLayer("SceneCollision");
    }

    /// <summary>
    /// Parses x;y;z into a Vector3. Parts after the third are ignored; fewer than three parts, or a
    /// non-number, throws. float.Parse follows the current culture.
    /// </summary>
    public static Vector3 StringToVector3(string text)
    {
        string[] words = text.Split(';');

        Vector3 vector3 = new Vector3(float.Parse(words[0]), float.Parse(words[1]), float.Parse(words[2]));

        return vector3;
    }

    /// <summary>
    /// Joins x, y and z with ;, the format StringToVector3 reads back; values keep default float
    /// formatting rather than the two-decimal truncation of TransformToXML.
    /// </summary>
    public static string Vector3ToString(Vector3 vector3)
    {
        string text = vector3.x + ";" + vector3.y + ";" + vector3.z;

        return text;
    }

    /// <summary>
    /// Owner passed to every LocalResMgr call of the run-mode load, kept from LoadGameMap for use
    /// in the callbacks.
    /// </summary>
    static MonoBehaviour mMone = null;

    /// <summary>
    /// Run-mode entry point. A non-zero txtName loads the table first and LoadTxtFinish then chains
    /// to the XML; with txtName 0 the XML is requested directly when mXmlName is usable; with
    /// neither, MapLoadFinishEvent fires at once. xmlPath is passed as the callbacks' user data so
    /// LoadTxtFinish knows where to find the layout.
    /// </summary>
    public static void LoadGameMap(string xmlPath, string txtPath, string xmlName, string txtName, MonoBehaviour mone)
    {
        mMone = mone;
        mTxtName = int.Parse(txtName);
        mXmlName = xmlName;
        if (!mTxtName.Equals(0))
        {
            // mTxtName is already set, so LoadDungeonTXT filters rows for this dungeon when the
            // callback runs.
            LocalResMgr.Instance.InitLocalResource(mMone, txtPath, txtName, LoadTxtFinish, eResourceType.t_table, eOrder.o_default, xmlPath);
        }
        else if (!mXmlName.Equals("0") && !mXmlName.Equals("nil") && !mXmlName.Equals(string.Empty))
        {
            LocalResMgr.Instance.InitLocalResource(mMone, xmlPath, mXmlName, LoadXmlFinish, eResourceType.t_table, eOrder.o_default, xmlPath);
        }
        else if (MapLoadFinishEvent != null)
        {
            MapLoadFinishEvent(true);
        }

    }

    /// <summary>
    /// Handles the loaded table. With no asset it raises MapLoadFinishEvent and stops, so no XML is
    /// requested either. Otherwise the table text is parsed, the XML is requested from the path
    /// carried in xmlPath, or the event is raised when there is no usable XML name, and the table
    /// asset is released through DiscardUsage.
    /// </summary>
    static void LoadTxtFinish(string path, string name, UnityEngine.Object obj, object xmlPath)
    {
        if (obj == null)
        {
            if (MapLoadFinishEvent != null)
            {
                MapLoadFinishEvent(true);
            }
            return;
        }
        // The loaded object is read as a TextAsset and its text parsed by LoadDungeonTXT, which
        // must happen before the XML builds enemies.
        TextAsset loadDataItem = obj as TextAsset;
        LoadDungeonTXT(loadDataItem.text);


        if (!mXmlName.Equals("0") && !mXmlName.Equals("nil") && !mXmlName.Equals(string.Empty))
        {
            LocalResMgr.Instance.InitLocalResource(mMone, xmlPath.ToString(), mXmlName, LoadXmlFinish, eResourceType.t_xml, eOrder.o_default, xmlPath);
        }
        else if (MapLoadFinishEvent != null)
        {
            MapLoadFinishEvent(true);
        }
        // The table asset is released after the XML request is issued, whether or not one was
        // made.
        LocalResMgr.Instance.DiscardUsage(mMone, path, obj);
    }
    /// <summary>
    /// Handles the loaded layout: a missing asset is logged and still reported with true; otherwise
    /// LoadMap builds the run-mode scene from the text, raising MapLoadFinishEvent itself, and then
    /// the asset is released.
    /// </summary>
    static void LoadXmlFinish(string path, string name, UnityEngine.Object obj, object xmlPath)
    {
        if (obj == null)
        {
            MyDebug.Log("not find Path:" + path);
            if (MapLoadFinishEvent != null)
            {
                MapLoadFinishEvent(true);
            }
            return;
        }
        TextAsset loadDataItem = obj as TextAsset;
        LoadMap(loadDataItem.text, true);
        LocalResMgr.Instance.DiscardUsage(mMone, path, obj);
    }

}
