using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//资源包加载: 包"a/b"是Resources/a/b目录, 目录下每个文件是包里的一个资源(资源名为去掉扩展名的文件名),
//通过Resources.Load读取, 读过的资源按包缓存
public class JalralinResLoaderManager
{
	public delegate void OnSynDone(UnityEngine.Object asset);

	private static JalralinResLoaderManager shared = null;
	public static JalralinResLoaderManager Shared()
	{
		if (shared == null)
		{
			shared = new JalralinResLoaderManager();
		}
		return shared;
	}

	//包名 -> (资源名 -> 资源)
	private Dictionary<string, Dictionary<string, UnityEngine.Object>> bundles = new Dictionary<string, Dictionary<string, UnityEngine.Object>>();

	//加载包bundle中的资源assetName(为空时加载整个包), 完成后回调done; isCache为false时资源不留在缓存中; isAsyn时在下一帧完成
	public static void LoadAssetBundle(string bundle, string assetName, bool isCache, bool isAsyn, Type type, OnSynDone done)
	{
		if (isAsyn)
		{
			DG.Tweening.DOVirtual.DelayedCall(0f, () => LoadAssetBundle(bundle, assetName, isCache, false, type, done));
			return;
		}
		JalralinResLoaderManager mgr = Shared();
		UnityEngine.Object asset = null;
		if (string.IsNullOrEmpty(assetName))
		{
			List<UnityEngine.Object> assets = mgr.GetCacheAssets(bundle, null, type);
			asset = assets.Count > 0 ? assets[0] : null;
		}
		else
		{
			asset = mgr.GetCacheAsset(bundle, assetName, type);
			if (!isCache)
			{
				mgr.Bundle(bundle).Remove(assetName);
			}
		}
		if (done != null)
		{
			done(asset);
		}
	}

	private Dictionary<string, UnityEngine.Object> Bundle(string bundle)
	{
		Dictionary<string, UnityEngine.Object> assets;
		if (!bundles.TryGetValue(bundle, out assets))
		{
			assets = new Dictionary<string, UnityEngine.Object>();
			bundles.Add(bundle, assets);
		}
		return assets;
	}

	private static Type FileType(string file, Type type)
	{
		switch (Path.GetExtension(file).ToLower())
		{
			case ".png":
			case ".jpg":
				return typeof(Texture2D);
			case ".ogg":
			case ".wav":
			case ".mp3":
				return typeof(AudioClip);
			case ".mat":
				return typeof(Material);
			default:
				return type;
		}
	}

	public UnityEngine.Object GetCacheAsset(string bundle, string assetName, Type type)
	{
		Dictionary<string, UnityEngine.Object> assets = Bundle(bundle);
		UnityEngine.Object asset;
		if (!assets.TryGetValue(assetName, out asset) || asset == null || !type.IsInstanceOfType(asset))
		{
			asset = Resources.Load(bundle + "/" + assetName, type);
			//声音按序号逐个查找, 包中没有的文件即没有这个声音
			string dir = Path.GetDirectoryName(Path.Combine(Resources.Root, bundle, assetName));
			if (asset is AudioClip && (!Directory.Exists(dir) || Directory.GetFiles(dir, Path.GetFileName(assetName) + ".*").Length == 0))
			{
				asset = null;
			}
			assets[assetName] = asset;
		}
		return asset;
	}

	//包中名字以prefix开头(为空时全部)且类型为type的资源
	public List<UnityEngine.Object> GetCacheAssets(string bundle, string prefix, Type type)
	{
		Dictionary<string, UnityEngine.Object> assets = Bundle(bundle);
		string dir = Path.Combine(Resources.Root, bundle);
		if (Directory.Exists(dir))
		{
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				string name = Path.GetFileNameWithoutExtension(file);
				if (!assets.ContainsKey(name))
				{
					assets[name] = Resources.Load(bundle + "/" + name, FileType(file, type));
				}
			}
		}
		List<UnityEngine.Object> result = new List<UnityEngine.Object>();
		foreach (KeyValuePair<string, UnityEngine.Object> p in assets)
		{
			if (p.Value != null && type.IsInstanceOfType(p.Value) && (string.IsNullOrEmpty(prefix) || p.Key.StartsWith(prefix)))
			{
				result.Add(p.Value);
			}
		}
		return result;
	}

	public void FreeAssetBundle(string bundle)
	{
		bundles.Remove(bundle);
	}

	public void FreeAssetBundle(string bundle, bool unloadAll, int delay)
	{
		FreeAssetBundle(bundle);
	}

	public void FreeAll()
	{
		bundles.Clear();
	}
}
