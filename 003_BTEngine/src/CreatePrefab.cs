/*
 * Builds scene objects from prefabs loaded through Resources, either at once or deferred.
 * AddGameScenePrefab returns an empty placeholder and queues the prefab's path, name, tag and
 * layer. LoadPrefab later instantiates each queued prefab under its placeholder, collects distinct
 * MapOriginalSource sound names into sceneAudio, then empties the queue; AddParent attaches each
 * child at its parent's origin.
 */
using UnityEngine; 
using System.Collections.Generic; 
 
public class CreatePrefab : MonoBehaviour { 
 	/// <summary>
 	/// Pending requests from AddGameScenePrefab, consumed and emptied by LoadPrefab.
 	/// </summary>
 	private static List<PrefabParam> prefabParam = new List<PrefabParam>();
	public static List<string> sceneAudio = new List<string>();
	
	public class PrefabParam{
		public GameObject parent;
		public string path = string.Empty;
		public string name = string.Empty;
		public string tag = string.Empty;
		public string layer = string.Empty;
	}
	
	public static GameObject CreateMapPrefab(string resPath ,string name,GameObject parent = null,string tag ="Untagged"){
		GameObject go = Resources.Load(resPath+name,typeof(GameObject)) as GameObject;
		GameObject tempgo = Object.Instantiate(go ) as GameObject;
		tempgo.name = name;
		tempgo.tag = tag;
		if(parent != null){
			AddParent(parent,tempgo);
		}
		return tempgo;
	}
	
	public static GameObject AddGameScenePrefab(string resPath ,string name,GameObject parent = null,string tag ="Untagged",string layer = ""){
		// The empty object is returned at once so callers can hold or place it before the real
		// prefab is loaded into it.
		GameObject tempgo = new GameObject();
		if(parent != null){
			AddParent(parent,tempgo);
		}
		PrefabParam pp = new PrefabParam();
		pp.path= resPath+name;
		pp.tag = tag;
		pp.layer = layer;
		pp.parent = tempgo;
		pp.name = name;
		prefabParam.Add(pp);
		return tempgo;
	}
 	
	public static void LoadPrefab(){
		// Rebuilt on every call, so it only holds names from the batch just loaded.
		sceneAudio.Clear();
		for(int i = 0,count = prefabParam.Count;i < count;i++){
			PrefabParam pp = prefabParam[i];
			GameObject go = Resources.Load(pp.path,typeof(GameObject)) as GameObject;
			if(go == null){
				MyDebug.Log("not find path :"+pp.path);
				continue;
			}
			GameObject tempgo = Object.Instantiate(go ) as GameObject;
			tempgo.name = pp.name;
			tempgo.tag = pp.tag;
			if(pp.parent != null){
				AddParent(pp.parent,tempgo);
			}
			
			MapOriginalSource[] mapOriginalSource = tempgo.GetComponentsInChildren<MapOriginalSource>();
			for(int j = 0 ,length = mapOriginalSource.Length;j<length;j++){
				MapOriginalSource source = mapOriginalSource[j];
				if(!sceneAudio.Contains(source.playerMusicName))
					sceneAudio.Add(source.playerMusicName);
			}
			int layerId = LayerMask.NameToLayer(pp.layer);
			if(layerId >= 0)
				NGUITools.SetLayer(tempgo, layerId );
		}
		// Entries whose path failed to load are dropped here too, not retried.
		prefabParam.Clear();
	}
	
	public static void AddParent(GameObject parent,GameObject children){
		children.transform.parent = parent.transform;
		children.transform.localPosition = Vector3.zero;
		children.transform.localScale = Vector3.one;
		children.transform.localEulerAngles = Vector3.zero;
	}

}
