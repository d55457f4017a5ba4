/*
 * Scene singleton holding the mOriginals and mEnemyPoints references. Awake registers the
 * instance, and GetInstance falls back to finding the object named "MapManager" and taking its
 * EditorManager component, logging an error and returning null when no such object exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

public class EditorManager : MonoBehaviour
{
    //UI相关
    public GameObject mOriginals = null;
    public GameObject mEnemyPoints = null;

    static private EditorManager _instance = null;
    //获取EditorManager类的方法
    static public EditorManager GetInstance()
    {
        //如果_instance为空
        if (_instance == null)
        {
            //根据名称查找人 返回名参数中name确定的游戏物体
            GameObject go = GameObject.Find("MapManager");
            //去报go为空
            if (go == null)
            {
                Debug.LogError("没有找到MapManager这个物体,请参考___res_pool/_ScenesPool/ScenesTemp_Arts/level_template 场景");
            }
            else
            {
                _instance = go.GetComponent<EditorManager>();
            }

        }
        //返回EditerManager类
        return _instance;
    }
    void Awake()
    {
        _instance = this;
    }

}
