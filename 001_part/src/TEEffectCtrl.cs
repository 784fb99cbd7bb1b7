/*
 * Pools effect copies per key. LoadEffectByPath tops a key's list up to a count from a resource
 * prefab and parks the inactive copies under a holder object. MakeEffect restarts the copy at an
 * index under the parent stored for its key, and FreeParticle hides it and parks it under the
 * holder again. When the holder is found destroyed, a new one is made and both dictionaries are
 * emptied.
 */
using System.Collections.Generic;
using UnityEngine;

public class TEEffectCtrl
{
	private static TEEffectCtrl instance = null;
	public static TEEffectCtrl Manager()
	{
		if(instance == null)
		{
			instance = new TEEffectCtrl();
		}
		return instance;
	}

	Transform _defaultParent;
	Dictionary<string, Transform> effectParents = new Dictionary<string, Transform>();
	Dictionary<string, List<GameObject>> effects = new Dictionary<string, List<GameObject>>();

	public Transform defaultParent
	{
		get
		{
			if(_defaultParent == null)
			{
				_defaultParent = new GameObject("TEEffectCtrl").transform;
				effects.Clear();
				effectParents.Clear();
			}
			return _defaultParent;
		}
	}

	public void LoadEffectByPath(Transform parent, string key, string path, int count, JalralinResLoaderManager.OnSynDone back)
	{
		GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
		Transform root = defaultParent;
		List<GameObject> list;
		if(!effects.TryGetValue(key, out list))
		{
			list = new List<GameObject>();
			effects[key] = list;
		}
		// The key's parent is overwritten on each load, even when no copies are added.
		effectParents[key] = parent;
		if(prefab != null)
		{
			// Starting at the list's size adds only the missing copies: with 3 copies and a count
			// of 5, key_3 and key_4 are made.
			for(int i = list.Count; i < count; i++)
			{
				GameObject obj = Object.Instantiate(prefab);
				obj.name = key + "_" + i;
				obj.transform.parent = root;
				obj.SetActive(false);
				list.Add(obj);
			}
		}
		if(back != null)
		{
			// The callback receives the prefab, which is null if it failed to load.
			back(prefab);
		}
	}

	GameObject GetEffect(string key, int index)
	{
		List<GameObject> list;
		if(!effects.TryGetValue(key, out list) || index < 0 || index >= list.Count)
			return null;
		return list[index];
	}

	public GameObject MakeEffect(string key, int index)
	{
		GameObject obj = GetEffect(key, index);
		if(obj == null)
			return null;
		Transform parent;
		// Only a copy still under the holder is moved.
		if(effectParents.TryGetValue(key, out parent) && parent != null && obj.transform.parent == defaultParent)
		{
			obj.transform.parent = parent;
		}
		// Switching the copy off first makes an already active copy restart.
		obj.SetActive(false);
		obj.SetActive(true);
		return obj;
	}

	public GameObject MakeEffect(string key, int index, Vector3 pos, Vector3 scale, Vector3 rotate)
	{
		GameObject obj = MakeEffect(key, index);
		if(obj != null)
		{
			obj.transform.localPosition = pos;
			obj.transform.localScale = scale;
			obj.transform.localEulerAngles = rotate;
		}
		return obj;
	}

	public void FreeParticle(string key, int index)
	{
		FreeParticle(GetEffect(key, index));
	}

	public void FreeParticle(GameObject obj)
	{
		if(obj == null)
			return;
		obj.SetActive(false);
		obj.transform.parent = defaultParent;
	}

	public void RepeatReset(JalralinParticle particle, bool free)
	{
		if(particle == null)
			return;
		if(free)
		{
			FreeParticle(particle.gameObject);
			return;
		}
		particle.gameObject.SetActive(false);
		particle.gameObject.SetActive(true);
	}
}
