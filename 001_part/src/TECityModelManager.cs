/*
 * Loads models from asset bundles named "city/" plus the model name and places them under a
 * parent. Every instance is tracked by name, so RemvoeByKey can destroy them all and free the
 * bundle.
 */
using System.Collections.Generic;
using UnityEngine;

//界面上展示的主城模型(如世界boss), 按名字加载和释放
public class TECityModelManager
{
	private static TECityModelManager instance = null;
	public static TECityModelManager Manager()
	{
		if (instance == null)
		{
			instance = new TECityModelManager();
		}
		return instance;
	}

	private Dictionary<string, List<GameObject>> modelList = new Dictionary<string, List<GameObject>>();

	public void LoadModel(string name, Transform parent, Vector3 pos, Vector3 rot, Vector3 scale, int layer, JalralinResLoaderManager.OnSynDone back)
	{
		string key = "city/" + name;
		JalralinResLoaderManager.LoadAssetBundle(key, name, true, true, typeof(GameObject), delegate(Object asset)
		{
			// Loading finishes later, so a parent destroyed in the meantime skips instantiation
			// and the callback.
			if (parent == null)
			{
				return;
			}
			GameObject go = (GameObject)Object.Instantiate(asset);
			go.name = name;
			go.transform.parent = parent;
			go.transform.localPosition = pos;
			go.transform.localEulerAngles = rot;
			go.transform.localScale = scale;
			// Every child, inactive ones included, gets the layer, so the whole model shares it.
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.layer = layer;
			}
			if (!modelList.ContainsKey(name))
			{
				modelList.Add(name, new List<GameObject>());
			}
			modelList[name].Add(go);
			back(go);
		});
	}

	public void RemvoeByKey(List<string> keys)
	{
		foreach (string name in keys)
		{
			List<GameObject> list = null;
			if (modelList.TryGetValue(name, out list))
			{
				foreach (GameObject go in list)
				{
					if (go != null)
					{
						Object.Destroy(go);
					}
				}
				// The entry is removed before the bundle is freed, so a later LoadModel under this
				// name starts a new list.
				modelList.Remove(name);
				JalralinResLoaderManager.Shared().FreeAssetBundle("city/" + name, true, 1);
			}
		}
	}
}
