using System.Collections.Generic;
using UnityEngine;

//主城里的英雄角色
public class TECityRoleManager
{
	public static TECityRoleManager instance = null;

	//英雄名(KeyName+HeroID) -> 主城英雄
	public Dictionary<string, CityHero> myCityHero = new Dictionary<string, CityHero>();

	public static TECityRoleManager Manger()
	{
		if (instance == null)
		{
			instance = new TECityRoleManager();
		}
		return instance;
	}

	public CityHero FindHero(string name)
	{
		CityHero hero = null;
		myCityHero.TryGetValue(name, out hero);
		return hero;
	}

	public CityHero FindHero(MyHeroInfo info)
	{
		return FindHero(info.KeyName + info.HeroID);
	}

	public CityHero FindCityHeroByInfo(MyHeroInfo info)
	{
		if (info == null)
		{
			return null;
		}
		return FindHero(info);
	}

	//联盟领地光环
	public void UpdateOrnament(bool isShow)
	{
		foreach (CityHero hero in myCityHero.Values)
		{
			if (hero == null)
			{
				continue;
			}
			if (isShow)
			{
				hero.fbxModel.Add_Adorn_Kind();
			}
			else
			{
				hero.fbxModel.Free_Adorn_Kind();
			}
		}
	}

	public void CancelAllHeroTraining()
	{
		foreach (CityHero hero in myCityHero.Values)
		{
			if (hero != null && hero.IsTraining)
			{
				hero.CancelTrainingByUI(true);
			}
		}
	}

	//在界面上展示英雄模型：包"city/<英雄名>"中同名资源
	public void MoveToUIShowHero(Transform parent, Vector3 pos, Vector3 rotate, Vector3 scale, string name, tRoleAnim anim, JalralinResLoaderManager.OnSynDone back)
	{
		JalralinResLoaderManager.LoadAssetBundle("city/" + name, name, true, true, typeof(GameObject), delegate(Object asset)
		{
			GameObject obj = (GameObject)Object.Instantiate(asset);
			obj.name = name;
			obj.transform.parent = parent;
			obj.transform.localPosition = pos;
			obj.transform.localEulerAngles = rotate;
			obj.transform.localScale = scale;
			CityHero hero = obj.GetComponent<CityHero>();
			hero.SetRoleAnimation(anim);
			if (back != null)
			{
				back(hero);
			}
		});
	}
}
