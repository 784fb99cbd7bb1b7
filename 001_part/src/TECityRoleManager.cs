/*
 * Keeps the heroes that walk in the main city, keyed by KeyName followed by HeroID, in a lazily
 * created singleton. LoadMyCityHero spawns one hero per unlocked hero from its asset bundle and
 * stores it once loading finishes. The lookups, the ornament toggle and the training cancel all
 * work through that dictionary. MoveToUIShowHero loads the same bundles for display in UI but does
 * not add them to the dictionary.
 */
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
		// TryGetValue leaves hero null for an unknown name, so null comes back instead of an
		// exception.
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
		// Entries that compare null, such as destroyed heroes, are skipped.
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

	//主城中走动的英雄: 每个已解锁的英雄一个, 模型在包"city/<英雄名>"中同名资源; 画质关闭主城英雄时不加载
	public void LoadMyCityHero()
	{
		if (!TEInstanceFunc.Instance()._gameQuality.isDisplayCityHero)
		{
			return;
		}
		foreach (MyHeroInfo info in JalralinConfig.shared.GetHeroInfo())
		{
			string name = info.KeyName + info.HeroID;
			// Locked heroes and heroes already stored are skipped, so a repeated call only adds
			// the missing ones.
			if (info.IsLock || FindHero(name) != null)
			{
				continue;
			}
			JalralinResLoaderManager.LoadAssetBundle("city/" + name, name, true, true, typeof(GameObject), delegate(Object asset)
			{
				GameObject obj = (GameObject)Object.Instantiate(asset);
				obj.name = name;
				obj.transform.parent = TESceneMagBase.GetManager().GetScene();
				BuildingGM gm = BuildingGM.Manager();
				// The search starts from the centre cell of the building map and asks for a free
				// 1x1 area; that cell is then turned into a world position.
				intVec2D pt = gm.getVacancyTopLPt(new intVec2D(gm.mapCol / 2, gm.mapRow / 2), new intVec2D(1, 1));
				obj.transform.position = JalralinCityRole.Vec2ToVec3(new Vector2(pt.x, pt.y));
				obj.SetActive(true);
				CityHero hero = obj.GetComponent<CityHero>();
				hero.SetHero(info);
				// Indexer assignment replaces an entry with the same name instead of throwing as
				// Add would.
				myCityHero[name] = hero;
			});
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
			// back is optional here, while TECityModelManager.LoadModel calls it without a check.
			if (back != null)
			{
				back(hero);
			}
		});
	}
}
