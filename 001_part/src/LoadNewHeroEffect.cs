/*
 * Lazily created singleton that decides whether a new-hero effect should show. ShowNewHeroEffect
 * builds a parameter list from every configured hero ID and keeps those whose level equals the
 * account level. It raises m_IsHaveNewHero when one of them is missing from team list 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 动态加载新英雄出场的特效
/// </summary>
public class LoadNewHeroEffect
{
    private List<HeroHearParam> m_UnLockHeros;
    /// <summary>
    /// 是否有该类型的新英雄
    /// </summary>
    public bool m_IsHaveNewHero;
    private static LoadNewHeroEffect m_Instance;
    /// <summary>
    /// gui主界面摄像机获取该对象是否需要显示该特效
    /// </summary>
    /// <returns></returns>

    public static LoadNewHeroEffect GetInstance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new LoadNewHeroEffect();

            return m_Instance;
        }
        set { m_Instance = value; }
    }


    public string effectPath = "building/ct_f1/ef";

    Vector3 v = new Vector3(-0.64f, -0.172f, 0.95f);
    void Start()
    {

    }

    /// <summary>
    /// 获取新出场的英雄列表
    /// </summary>
    public void ShowNewHeroEffect()
    {
        //新出场英雄
        m_UnLockHeros = new List<HeroHearParam>();
        // Runs i from 1 to Count and reads index i - 1, so every configured hero ID is visited
        // once.
        for (int i = 1; i <= JalralinConfig.shared.heroStaticID.Count; i++)
        {
            var hp = HeroHearInfo.Instance().GetHeroHearParam(JalralinConfig.shared.heroStaticID[i - 1].ID);
            hp.isLock = 1;
            m_UnLockHeros.Add(hp);
        }

        //展示玩家当前级别开放的英雄
        var teams = FightTeamManager.GetManager().GetHeroList(1);
        var lists = GetCurLevelOpenHero(m_UnLockHeros);
        if (lists == null || lists.Count == 0)
            return;


        foreach (var hp in lists)
        {
            // A hero counts as new when no team entry's HeroStaticGMID matches its id; nothing
            // here sets the flag back to false.
            var inTeam = teams.Any(team => team.Hero.HeroStaticGMID == hp.id);
            if (!inTeam)
            {
                m_IsHaveNewHero = true;
            }
        }
    }

    /// <summary>
    /// 获取可以当前玩家当前级别开放的英雄
    /// </summary>
    /// <returns></returns>
    List<HeroHearParam> GetCurLevelOpenHero(List<HeroHearParam> lists)
    {
        List<HeroHearParam> tempLists = new List<HeroHearParam>();
        if (lists == null)
            return null;
        foreach (var list in lists)
        {
            // Requires an exact match: at account level 5, heroes with lv 5 are kept and lv 4 or 7
            // are dropped. When none match, the caller receives an empty list and returns early.
            if (JalralinAccount.Manager().Level == list.lv)
            {
                tempLists.Add(list);
            }
        }
        return tempLists;
    }
}
