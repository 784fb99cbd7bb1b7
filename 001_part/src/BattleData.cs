/*
 * Builds the list of battle units for both sides before a fight, choosing each source by the value
 * of GetFubenID. ResetAllData is the entry point. It fills campeIdx 0 from FightTeamManager's team
 * or from the TeamRoomInfo statue list. It then appends campeIdx 1 units from PveParam data,
 * worldBossData, the limitMjFight list or the JSON from GetRecordVisitData. Each unit is a
 * RoleInitNode whose grid cell comes from one index split as x = index / 5 and y = index % 5, and
 * whose skills are attached through BattleConfig.shared.LoadSkillsCfg. Equipment skills travel
 * either as a dictionary from GetAllSkillID or as a pipe-joined string from EquipSkilToString,
 * which StrToEquipSkill turns back into the same dictionary shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using TEProtocol;

/// <summary>
/// Static helpers only; the class keeps no state of its own and reads everything from the game's
/// manager singletons.
/// </summary>
public class BattleData
{



    /// <summary>
    /// Returns a fresh list with campeIdx 0 units first and the enemy units after them. Until
    /// TEGuideManager reports step 0 finished, the whole list comes from LoadNewHelpHero and the
    /// fuben switch below is skipped.
    /// </summary>
    public static List<RoleInitNode> ResetAllData()
    {
        List<RoleInitNode> heroList = new List<RoleInitNode>();
        if (!TEGuideManager.Manager().StepFinish(0))
        {
            heroList = LoadNewHelpHero();
        }        
        else
        {
            // For fuben -12 the method returns right after the PVE units are added, so the list
            // holds no FightTeamManager units on this path.
            if (TESceneMagBase.GetManager().GetFubenID() == -12)
            {
                CreateHerosFromPVE(heroList);
                return heroList;
            }
            // Without TeamRoomInfo.InRoom the saved formation is used; GetFightTeam is called with
            // the fixed arguments 1, true, 2.
            if (!TeamBattleManger.getInstance().TeamRoomInfo.InRoom)
            {
                List<HeroTeam> listTeam = FightTeamManager.GetManager().GetFightTeam(1, true, 2);
                for (int i = 0; i < listTeam.Count; i++)
                {
                    HeroTeam node = listTeam[i];
                    RoleInitNode newHero = new RoleInitNode();
                    // The unit name is KeyName followed by HeroID, the same string later passed to
                    // LoadSkillsCfg.
                    newHero.name = node.Hero.KeyName + node.Hero.HeroID;
                    newHero.lv = node.Hero.Level;
                    newHero.pj = node.Hero.Pz;
                    newHero.star = node.Hero.Star;
                    newHero.campeIdx = 0;
                    newHero.pt = node.Pt;
                    newHero.gmId = node.Hero.HeroStaticGMID;
                    newHero.dataP = new HeroPm(node.Hero);
                    // Fuben -4 raises only wl and fs: by 2% normally and by 10% when
                    // getIsCostFwbRevenge is set. For example, wl 1000 becomes 1020 or 1100, and
                    // the int cast drops any fraction.
                    if (TESceneMagBase.GetManager().GetFubenID() == -4)
                    {
                        float intPro = 0.02f;
                        if (FightManger.getInstance().getIsCostFwbRevenge)
                        {
                            intPro = 0.1f;
                        }
                        newHero.dataP.wl = (int)(newHero.dataP.wl * (1 + intPro));
                        newHero.dataP.fs = (int)(newHero.dataP.fs * (1 + intPro));
                    }

                    // Equipment skills of type 2 or higher go to LoadSkillsCfg; a null dictionary
                    // means none qualified.
                    Dictionary<string, List<EquipSkToBattle>> tempDic = GetAllSkillID(node.Hero);
                    string name = node.Hero.KeyName + node.Hero.HeroID;
                    BattleConfig.shared.LoadSkillsCfg(name, newHero, tempDic);
                    heroList.Add(newHero);
                }
            }
            else
            {
                // Each entry is keyed by cell index and holds, in order, the player side, the hero
                // id, pj, star, level and a ready HeroPm; the casts below depend on exactly that
                // layout.
                Dictionary<int, List<object>> inHeroDic = TeamBattleManger.getInstance().TeamRoomInfo.InStatueList;
                foreach (KeyValuePair<int, List<object>> kvp in inHeroDic)
                {
                    int pt = kvp.Key;
                    List<object> oList = kvp.Value;
                    HeroHearParam temp = HeroHearInfo.Instance().GetHeroHearParam((int)oList[1]);
                    RoleInitNode newHero = new RoleInitNode();
                    newHero.name = temp.keyname;
                    newHero.lv = (int)oList[4];
                    newHero.pj = (int)oList[2];
                    newHero.star = (int)oList[3];
                    newHero.campeIdx = 0;
                    newHero.playerSide = (int)oList[0];
                    UnitPt newPt = new UnitPt();
                    // Cell index to grid: pt 7 gives x 1, y 2.
                    newPt.x = pt / 5;
                    newPt.y = pt % 5;
                    newHero.pt = newPt;
                    // gmId packs side and hero id together, e.g. side 2 and id 35 give 2035, which
                    // keeps ids distinct across sides as long as hero ids stay below 1000.
                    newHero.gmId = (int)oList[0] * 1000 + (int)oList[1];
                    newHero.dataP = (HeroPm)oList[5];
                    // Skills come from the string stored in extralSkill and are parsed by
                    // StrToEquipSkill rather than read from equipment.
                    Dictionary<string, List<EquipSkToBattle>> tempDic = StrToEquipSkill(newHero.dataP.extralSkill);
                    BattleConfig.shared.LoadSkillsCfg(temp.keyname, newHero, tempDic);
                    heroList.Add(newHero);
                }
                // TeamBattleHero orders by descending gmId, so units of the higher side number
                // come first.
                heroList.Sort(TeamBattleHero);
            }
            // Enemy side: positive ids and -3, -6, -12 read PveParam data; -7 reads worldBossData;
            // -8 reads the limited list; -9 and -10 add nothing; every other id loads the recorded
            // JSON.
            if (TESceneMagBase.GetManager().GetFubenID() > 0 || TESceneMagBase.GetManager().GetFubenID() == -3 || TESceneMagBase.GetManager().GetFubenID() == -6
                || TESceneMagBase.GetManager().GetFubenID() == -12)
            {
                CreateHerosFromPVE(heroList);
            }
            else if (TESceneMagBase.GetManager().GetFubenID() == -7)
            {
                // worldBossData[4] is an underscore-separated list read in groups of four, whose
                // first, third and fourth fields give cell index, life and hero id.
                List<string> worldHeroList = TEStaticDataManger.getInstance().splitByStr((string)FightManger.getInstance().worldBossData[4], "_");
                for (int i = 0; i < worldHeroList.Count; i += 4)
                {
                    int position = int.Parse(worldHeroList[i]);
                    int life = int.Parse(worldHeroList[i + 2]);
                    int heroid = int.Parse(worldHeroList[i + 3]);
                    MyHeroInfo hero = new MyHeroInfo();
                    hero.HeroID = heroid;
                    // The cell index is stored as HeroStaticGMID and copied to gmId below, so each
                    // of these units is identified by its cell.
                    hero.HeroStaticGMID = position;
                    hero.SortID = i;
                    hero.IsLock = false;
                    hero.Pz = 1;
                    hero.Star = 1;
                    hero.EqitID1 = -1;
                    hero.EqitGoods1 = null;
                    hero.EqitID2 = -1;
                    hero.EqitGoods2 = null;
                    hero.EqitID3 = -1;
                    hero.EqitGoods3 = null;
                    hero.ClothesID = -1;
                    hero.ClothesGoods = null;
                    hero.Level = 1;
                    hero.ResetParem();
                    string name = hero.KeyName;
                    RoleInitNode node = new RoleInitNode();
                    node.name = name;
                    node.lv = hero.Level;
                    node.gmId = hero.HeroStaticGMID;
                    // pj and star are unpacked from the quality Id: Id 305 gives pj 3 and star 5.
                    QualityInfo currentInfo = QualityData.Manager().GetCurrentInfoByQu(hero.Pj);
                    node.pj = currentInfo.Id / 100;
                    node.star = currentInfo.Id - node.pj * 100;
                    node.campeIdx = 1;
                    node.pt.x = position / 5;
                    node.pt.y = position % 5;
                    node.dataP = new HeroPm(hero);
                    // Life from worldBossData replaces the value HeroPm computed from the level-1
                    // hero.
                    node.dataP.life = life;

                    // MoveRange is "type,step" with an optional third field for tile size, which
                    // falls back to 1.
                    List<string> range = TEStaticDataManger.getInstance().splitByStr(hero.MoveRange, ",");
                    node.dataP.moveType = (byte)(int.Parse(range[0]));
                    node.dataP.moveStep = (byte)(int.Parse(range[1]));
                    if (range.Count > 2)
                    {
                        node.dataP.tileSize = (byte)(int.Parse(range[2]));
                    }
                    else
                    {
                        node.dataP.tileSize = 1; 
                    }

                    // Both branches pass the same string, since name was taken from hero.KeyName.
                    if (!TEGuideManager.Manager().StepFinish(0))
                    {
                        BattleConfig.shared.LoadSkillsCfg(name, node, null);
                    }
                    else
                    {
                        BattleConfig.shared.LoadSkillsCfg(hero.KeyName, node, null);
                    }
                    heroList.Add(node);
                }
            }
            else if (TESceneMagBase.GetManager().GetFubenID() == -8)
            {
                CreateHerosFromLimit(heroList);
            }
            else if (TESceneMagBase.GetManager().GetFubenID() != -9 && TESceneMagBase.GetManager().GetFubenID() != -10)
            {
                CreateHerosFromPVP(heroList);
            }
        }
        return heroList;
    }

    /// <summary>
    /// Builds a campeIdx 0 unit from a config name alone. Base stats come from loadHeroBaseCfg for
    /// that name, level and pj, and gmId is drawn from RandomTo(1, 1000).
    /// </summary>
    public static RoleInitNode CreateMonster(string name, int level, int pj, int posX, int posY)
    {
        RoleInitNode newHero = new RoleInitNode();
        newHero.name = name;
        newHero.lv = level;
        newHero.pj = pj;
        newHero.pt.x = posX;
        newHero.pt.y = posY;
        newHero.campeIdx = 0;
        newHero.gmId = JalralinBattleCtrl.shared.RandomTo(1, 1000);
        newHero.dataP = new HeroPm();
        newHero.dataP.moXingID = newHero.name;
        newHero.TDMoveDistance = 1;
        BattleConfig.shared.loadHeroBaseCfg(newHero.name, ref newHero.dataP, (byte)newHero.lv, newHero.pj);
        BattleConfig.shared.LoadSkillsCfg(newHero.name, newHero, null);
        return newHero;
    }

    /// <summary>
    /// Appends campeIdx 1 units from a PveParam whose monsterId is a flat list of id and cell
    /// pairs. Ids -3, -6 and -12 are first replaced by HeroHandelLevelDBID, BossID or HearBearID,
    /// and those cases set isPVE false, so they never get the extra copied unit.
    /// </summary>
    public static void CreateHerosFromPVE(List<RoleInitNode> result)
    {
        bool isPVE = true;
        int fubenId = TESceneMagBase.GetManager().GetFubenID();
        if (fubenId == -3)
        {
            fubenId = FightManger.getInstance().FightData.HeroHandelLevelDBID;
            isPVE = false;
        }
        else if (fubenId == -6)
        {
            fubenId = TeamBattleManger.getInstance().TeamRoomInfo.BossID;
            isPVE = false;
        }
        else if (fubenId == -12)
        {
            fubenId = FightManger.getInstance().HearBearID;
            isPVE = false;
        }
        PveParam pm = PveDataInfo.Instance().GetPveParam(fubenId);
        int copyMonsterId = 0;
        int copyMonsterPos = 0;
        int NeedCopyMonster = 0;
        // Only with isPVE, difficulty 2 and a sequence not ending in 0 is a copy of one random
        // monster added. NeedCopyMonster 2 stretches the pair loop by one step: with three pairs,
        // i runs 0, 2, 4 and then 6 for the copy.
        if (fubenId != -12 && pm.difficulty - 1 == 1 && pm.sequence % 10 > 0 && isPVE)
        {
            NeedCopyMonster = 2;
            int index = TEStaticDataManger.getRandomNum(0, pm.monsterId.Count / 2);
            copyMonsterId = int.Parse(pm.monsterId[index * 2]);
            // Candidate cells are 0 to 14, minus every cell value named in the stage data.
            List<int> allPos = new List<int>();
            for (int i = 0; i < 15; i++)
            {
                allPos.Add(i);
            }
            for (int i = 0; i < pm.monsterId.Count; i += 2)
            {
                int pos = int.Parse(pm.monsterId[i + 1]);
                allPos.Remove(pos);
            }
            // The copy's cell is picked at random from the remaining candidates.
            copyMonsterPos = allPos[TEStaticDataManger.getRandomNum(0, allPos.Count)];
        }
        for (int i = 0; i < pm.monsterId.Count + NeedCopyMonster; i += 2)
        {
            int heroid = 0, position = 0;
            if (i < pm.monsterId.Count)
            {
                heroid = int.Parse(pm.monsterId[i]);
                position = int.Parse(pm.monsterId[i + 1]);
            }
            else
            {
                heroid = copyMonsterId;
                position = copyMonsterPos;
            }

            // Cell values above 100 mark units built by id through GenBattleHeroByID, and the
            // remainder after 100 is the cell. For example, 112 gives cell 12, which is x 2, y 2.
            if (position > 100)
            {
                int x = (position % 100) / 5;
                int y = (position % 100) % 5;
                RoleInitNode monsterNode = GenBattleHeroByID(heroid, x, y);
                result.Add(monsterNode);
                continue;
            }
            // Other ids are set up as level 1, pz 1, star 1 with empty equipment slots, and
            // ResetParem is called before HeroPm reads the hero.
            MyHeroInfo hero = new MyHeroInfo();
            hero.HeroID = heroid;
            hero.HeroStaticGMID = heroid;
            hero.SortID = i;
            hero.IsLock = false;
            hero.Pz = 1;
            hero.Star = 1;
            hero.EqitID1 = -1;
            hero.EqitGoods1 = null;
            hero.EqitID2 = -1;
            hero.EqitGoods2 = null;
            hero.EqitID3 = -1;
            hero.EqitGoods3 = null;
            hero.ClothesID = -1;
            hero.ClothesGoods = null;
            hero.Level = 1;
            hero.ResetParem();
            string name = hero.KeyName;
            RoleInitNode node = new RoleInitNode();
            node.name = name;
            node.lv = hero.Level;
            QualityInfo currentInfo = QualityData.Manager().GetCurrentInfoByQu(hero.Pj);
            node.pj = currentInfo.Id / 100;
            node.star = currentInfo.Id - node.pj * 100;
            node.campeIdx = 1;
            node.pt.x = position / 5;
            node.pt.y = position % 5;


            node.dataP = new HeroPm(hero);
            List<string> range = TEStaticDataManger.getInstance().splitByStr(hero.MoveRange, ",");
            node.dataP.moveType = (byte)(int.Parse(range[0]));
            node.dataP.moveStep = (byte)(int.Parse(range[1]));
            if (range.Count > 2)
            {
                node.dataP.tileSize = (byte)(int.Parse(range[2]));
            }
            else
            {
                node.dataP.tileSize = 1; 
            }

            // Both branches pass the same string, since name was taken from hero.KeyName.
            if (!TEGuideManager.Manager().StepFinish(0))
            {
                BattleConfig.shared.LoadSkillsCfg(name, node, null);
            }
            else
            {
                BattleConfig.shared.LoadSkillsCfg(hero.KeyName, node, null);
            }
            result.Add(node);
        }
    }

    /// <summary>
    /// Appends campeIdx 1 units from the JSON returned by GetRecordVisitData, whose top-level keys
    /// are numbers written as strings. Rune stones, magic spars, faction skill and FPK skill are
    /// loaded into their managers before any hero is built; GetHeroSparList below reads the spar
    /// data loaded here.
    /// </summary>
    public static void CreateHerosFromPVP(List<RoleInitNode> result)
    {
        JsonData rootData = JsonMapper.ToObject(TESceneMagBase.GetManager().GetRecordVisitData());

        // Key 11 holds the enemy level at index 2. Without it the level stays 10, which still
        // passes the enemyLev >= 0 check further down.
        int enemyLev = 10;
        if (((IDictionary)rootData).Contains("" + 11))
        {
            JsonData d = rootData["" + 11];
            enemyLev = (int)d[2];
        }

        // Keys 8 and 7 may be absent, in which case the managers receive null.
        JsonData stoneData = null;
        if (((IDictionary)rootData).Contains("" + 8))
        {
            stoneData = rootData["" + 8];
        }
        RunePillarData.GetManager().LoadEnemyRuneStonesItems(stoneData);

        JsonData herdData = null;
        if (((IDictionary)rootData).Contains("" + 7))
        {
            herdData = rootData["" + 7];
        }
        MagicSparManger.getInstance().loadEnemyMagicSparList(herdData);


        JsonData factionSkill = rootData["" + 15];
        FactionSkillData.Manager().EnemyFactionSkill(factionSkill);

        // Items from key 1 are grouped by the item's UserID, and that number is later matched
        // against each hero's HeroStaticGMID. Items that Local_Goods_Info doesn't know, or whose
        // UserID is 0 or less, are dropped.
        Dictionary<int, List<GoodsInfo>> equipDic = new Dictionary<int, List<GoodsInfo>>();
        if (((IDictionary)rootData).Contains("" + 1))
        {
            JsonData equipData = rootData["" + 1];
            for (int i = 0; i < equipData.Count; i++)
            {
                JsonData equipNode = equipData[i];
                GoodsInfo jsonGoods = Local_Goods_Info.Manager().GetObj((int)equipNode[JalralinConfig.TEServerKey(TEEquipParamCode.EquitGMID, TEPublicParamCode.ListThree)]);
                if (jsonGoods != null)
                {
                    GoodsInfo newGood = new GoodsInfo(equipNode);
                    if (newGood.UserID > 0)
                    {
                        List<GoodsInfo> uList = null;
                        if(!equipDic.ContainsKey(newGood.UserID))
                        {
                            uList = new List<GoodsInfo>();
                            equipDic.Add(newGood.UserID, uList);
                        }
                        else
                        {
                            uList = equipDic[newGood.UserID];
                        }
                        uList.Add(newGood);
                    }
                }
            }
        }
        // Key 2 holds the opponent's user id and FPK skill; key 4 holds the hero list.
        JsonData rootNode = rootData["" + 2];
        int enermyUserId = (int)rootNode[JalralinConfig.TEServerKey(TEPublicParamCode.UserID, TEPublicParamCode.List)];
        int skillID = (int)rootNode[JalralinConfig.TEServerKey(TEBasePParamCode.FPKSkill, TEPublicParamCode.List)];
        TESkillManager.Manager().InstanceEnemyFPKSkill(skillID);
        JsonData monsterList = rootData["" + 4];
        for (int i = 0; i < monsterList.Count; i++)
        {
            JsonData hNode = monsterList[i];

            int statueGmID = (int)hNode[JalralinConfig.TEServerKey(TEHeroPParamCode.HeroStaticID, TEPublicParamCode.ListTwo)];

            // The battle position is "a_b" or a single value; a single value is duplicated so that
            // both indexes exist. Most ids read the second value, while -2, -5 and -11 read the
            // first. A negative cell skips the hero entirely.
            string position = string.Empty + hNode[JalralinConfig.TEServerKey(TEHeroPParamCode.Battle, TEPublicParamCode.ListTwo)];

            List<string> tempInt = TEStaticDataManger.getInstance().splitByStr(position, "_");
            if (tempInt.Count == 1)
            {
                tempInt.Add(tempInt[0]);
            }
            int DBPt = int.Parse(tempInt[1]);
            if (TESceneMagBase.GetManager().GetFubenID() == -2 || TESceneMagBase.GetManager().GetFubenID() == -5
                || TESceneMagBase.GetManager().GetFubenID() == -11)
            {
                DBPt = int.Parse(tempInt[0]);
            }
            if (DBPt < 0)
            {
                continue;
            }
            HeroHearParam param = HeroHearInfo.Instance().GetHeroHearParam(statueGmID);
            MyHeroInfo hero = new MyHeroInfo();
            hero.UserID = enermyUserId;
            // keyname is split into its first character and the remainder parsed as the number,
            // e.g. "h12" gives KeyName "h" and HeroID 12.
            hero.KeyName = param.keyname.Substring(0, 1);
            hero.HeroID = int.Parse(param.keyname.Substring(1, param.keyname.Length - 1));
            hero.SortID = i;
            hero.IsLock = false;
            hero.Pz = 1;
            hero.Star = 1;
            hero.EqitID1 = -1;
            hero.EqitGoods1 = null;
            hero.EqitID2 = -1;
            hero.EqitGoods2 = null;
            hero.EqitID3 = -1;
            hero.EqitGoods3 = null;
            hero.ClothesID = -1;
            hero.ClothesGoods = null;
            hero.Level = 1;
            hero.vigorBase.VigorSTime = (int)hNode[JalralinConfig.TEServerKey(TEHeroPParamCode.VigorRecoverTimer, TEPublicParamCode.ListTwo)];
            hero.vigorBase.VigorCount = (int)hNode[JalralinConfig.TEServerKey(TEHeroPParamCode.VigorCount, TEPublicParamCode.ListTwo)];
            hero.vigorBase.UpdateVigor(hero);
            // The placeholder pz, level and star set above are replaced by the recorded values.
            hero.Pz = (int)hNode[JalralinConfig.TEServerKey(TEHeroPParamCode.HeroPz, TEPublicParamCode.ListTwo)];
            hero.Level = (int)hNode[JalralinConfig.TEServerKey(TEHeroPParamCode.HeroLV, TEPublicParamCode.ListTwo)];
            hero.Star = (int)hNode[JalralinConfig.TEServerKey(TEHeroPParamCode.HeroStar, TEPublicParamCode.ListTwo)];
            hero.ClothesID = (int)hNode[JalralinConfig.TEServerKey(TEHeroPParamCode.ClotheGMID, TEPublicParamCode.ListTwo)];
            hero.HeroStaticGMID = statueGmID;
            hero.IsLock = false;
            if (hero.ClothesID > 0)
            {
                hero.ClothesGoods = Local_Goods_Info.Manager().GetObj((int)hero.ClothesID, 2);
            }
            // Equipment is matched by HeroStaticGMID, the statue id read from this node.
            if (equipDic.ContainsKey(hero.HeroStaticGMID))
            {
                List<GoodsInfo> currList = equipDic[hero.HeroStaticGMID];
                foreach (GoodsInfo item in currList)
                {
                    // Part 10 items are left off; every other item goes into its slot through
                    // UpdateEqit.
                    if (item.Part != 10)
                    {
                        hero.UpdateEqit(item.Part, item);
                    }
                }
            }

            // Potion ids arrive as a comma-separated string and replace the hero's list.
            string potion = (string)hNode[JalralinConfig.TEServerKey(TEHeroPParamCode.HeroIH, TEPublicParamCode.ListTwo)];
            hero.PotionList.Clear();
            hero.PotionList.AddRange(TEStaticDataManger.getInstance().splitByStr(potion, ","));

            MagicSparManger.getInstance().GetHeroSparList(hero.UserID, hero.HeroStaticGMID, ref hero.SparList);

            // ResetParem runs only after equipment, clothes, potions and spars are in place, and
            // HeroPm is built right after it.
            hero.ResetParem();
            RoleInitNode node = new RoleInitNode();
            node.name = param.keyname;

            node.lv = hero.Level;
            node.pj = hero.Pz;
            node.star = hero.Star;
            node.campeIdx = 1;
            node.pt.x = DBPt / 5;
            node.pt.y = DBPt % 5;
            node.dataP = new HeroPm(hero);

            // addLevel is a fraction applied to six stats. Fuben -5 takes it from
            // RaceRobotAttecPecList by stage, so stage must be at least 1. Fuben 0 lowers it for
            // account levels up to 20: -0.5 for levels 1 to 10, -0.25 for 11 to 15 and -0.1 for 16
            // to 20.
            float addLevel = 0;
            if (TESceneMagBase.GetManager().GetFubenID() == -5)
            {
                int stage = BattleMateManger.getInstance().playerRaceP.Stage;
                addLevel = BaseArrayDef.RaceRobotAttecPecList[stage - 1];
            }
            else if (TESceneMagBase.GetManager().GetFubenID() == 0 && enemyLev >= 0 && JalralinAccount.Manager().Level <= 20)
            {
                if (JalralinAccount.Manager().Level >= 1 && JalralinAccount.Manager().Level <= 10)
                {
                    addLevel = -0.5f;
                }
                else if (JalralinAccount.Manager().Level > 10 && JalralinAccount.Manager().Level <= 15)
                {
                    addLevel = -0.25f;
                }
                else if (JalralinAccount.Manager().Level > 15 && JalralinAccount.Manager().Level <= 20)
                {
                    addLevel = -0.1f;
                }
            }

            // For example, at account level 8 a wl of 800 becomes 400; the casts truncate toward
            // zero.
            if (Mathf.Abs(addLevel) > 0)
            {
                node.dataP.wl = (int)(node.dataP.wl * (1 + addLevel));
                node.dataP.fs = (int)(node.dataP.fs * (1 + addLevel));
                node.dataP.hj = (int)(node.dataP.hj * (1 + addLevel));
                node.dataP.mk = (int)(node.dataP.mk * (1 + addLevel));
                node.dataP.dmSpeed = (int)(node.dataP.dmSpeed * (1 + addLevel));
                node.dataP.life = (int)(node.dataP.life * (1 + addLevel));
            }
            Dictionary<string, List<EquipSkToBattle>> tempDic = GetAllSkillID(hero);
            BattleConfig.shared.LoadSkillsCfg(param.keyname, node, tempDic);
            result.Add(node);
        }
    }

    /// <summary>
    /// Appends campeIdx 1 units from limitMjFight, placing each by MonsterPos with the same index
    /// split. GenHero has already loaded skills with no extras; the second LoadSkillsCfg call here
    /// passes the special dictionary, which is filled only for m8101.
    /// </summary>
    public static void CreateHerosFromLimit(List<RoleInitNode> result)
    {
        for (int i = 0; i < LimitActivityInfoMan.Manger().limitMjFight.Count; i++)
        {
            MonsterIdInfo monInfo = LimitActivityInfoMan.Manger().limitMjFight[i];
            RoleInitNode monsterNode = GenBattleHeroByID(monInfo.MonsterId, 1);
            monsterNode.pt.x = monInfo.MonsterPos / 5;
            monsterNode.pt.y = monInfo.MonsterPos % 5;
            monsterNode.campeIdx = 1;
            result.Add(monsterNode);
            Dictionary<string, List<EquipSkToBattle>> special = null;
            if (monsterNode.name.Equals("m8101"))
            {
                // m8101 gets one "pasEf" entry of type 1 whose parameter carries reward type,
                // minimum and maximum. For example, 2, 10 and 50 give "3?17|2|10|50".
                string skillsp = "3?17|{0}|{1}|{2}";
                skillsp = string.Format(skillsp, monInfo.RewardType, monInfo.MinReward, monInfo.MaxReward);
                special = new Dictionary<string, List<EquipSkToBattle>>();
                List<EquipSkToBattle> sklist = new List<EquipSkToBattle>();
                EquipSkToBattle ekb = new EquipSkToBattle();
                ekb.type = 1;
                ekb.skillParam = skillsp;
                sklist.Add(ekb);
                special.Add("pasEf", sklist);
            }
            BattleConfig.shared.LoadSkillsCfg(monsterNode.name, monsterNode, special);
        }
    }

    /// <summary>
    /// Only for fuben 0: finds the PlunderData entry for the recorded player and returns AppendMJ
    /// plus half of MJNum, truncated. For example, AppendMJ 10 and MJNum 25 give 22. With no match,
    /// or for any other fuben, the result is 0.
    /// </summary>
    public static int EnemyMJ()
    {
        if (TESceneMagBase.GetManager().GetFubenID() == 0)
        {
            foreach (PlunderData node in PlunderUI.g_Data)
            {
                if (node.UserID == TESceneMagBase.GetManager().GetRecordPlayer().UserID)
                {
                    return node.AppendMJ + (int)(node.MJNum * 0.5);
                }
            }
        }
        return 0;
    }



    /// <summary>
    /// Five fixed units by id and cell, then enemies from PveParam for positive ids and -3, and
    /// from the recorded JSON otherwise.
    /// </summary>
    static List<RoleInitNode> LoadNewHelpHero()
    {
        List<RoleInitNode> result = new List<RoleInitNode>();


        result.Add(GenBattleHeroByID(3002001,  1, 2));
        result.Add(GenBattleHeroByID(3004001, 2, 2));
        result.Add(GenBattleHeroByID(3005001, 2, 1));
        result.Add(GenBattleHeroByID(3006001, 2, 3));
        result.Add(GenBattleHeroByID(3007001, 0, 2));

        if (TESceneMagBase.GetManager().GetFubenID() > 0 || TESceneMagBase.GetManager().GetFubenID() == -3)
        {
            CreateHerosFromPVE(result);
        }
        else
        {
            CreateHerosFromPVP(result);
        }
        return result;
    }

    /// <summary>
    /// Builds a unit with explicit stats through GenHero; the value left becomes life.
    /// </summary>
    public static RoleInitNode CreateHeroByNewHelp(int ID, string name, int posX, int posY, int left, int wl, int fs, int hj, int mk, int dmSp, int lv)
    {
        RoleInitNode newHero = GenHero(ID, name, posX, posY, left, wl, fs, hj, mk, dmSp, lv, true);
        return newHero;
    }

    /// <summary>
    /// Ids below 10000 are looked up through GetStaticByHero with KeyName set to "LoadParam", and
    /// ID is read back from hero.HeroID before naming. Larger ids go through ResetParem instead.
    /// The node's lv is fixed at 1 and pj and star at 5, while the lv argument reaches only
    /// hero.Level.
    /// </summary>
    static RoleInitNode GenHero(int ID, string name, int posX, int posY, int left, int wl, int fs, int hj, int mk, int dmSp, int lv, bool isResetPm)
    {
        MyHeroInfo hero = new MyHeroInfo();
        hero.HeroID = ID;
        hero.KeyName = name;
        hero.SortID = 0;
        hero.IsLock = false;
        hero.EqitID1 = -1;
        hero.EqitGoods1 = null;
        hero.EqitID2 = -1;
        hero.EqitGoods2 = null;
        hero.EqitID3 = -1;
        hero.EqitGoods3 = null;
        hero.ClothesID = -1;
        hero.ClothesGoods = null;
        hero.Level = lv;
        if (ID < 10000)
        {
            hero.Pz = 1;
            hero.Star = 1;

            hero.HeroID = ID;
            hero.KeyName = "LoadParam";
            hero.GetStaticByHero(ID);
            ID = hero.HeroID;
        }
        else
        {
            hero.Pz = 1;
            hero.Star = 1;
            hero.ResetParem();
        }
        RoleInitNode heroNode = new RoleInitNode();
        // A KeyName containing "m" is used alone; otherwise the id is appended.
        if (hero.KeyName.Contains("m"))
        {
            heroNode.name = hero.KeyName;
        }
        else
        {
            heroNode.name = hero.KeyName + ID;
        }
        heroNode.lv = 1;
        heroNode.pj = 5;
        heroNode.star = 5;
        heroNode.gmId = hero.HeroStaticGMID;

        heroNode.pt.x = posX;
        heroNode.pt.y = posY;
        heroNode.dataP = new HeroPm(hero);
        // With isResetPm the given stats overwrite those HeroPm computed from the hero.
        if (isResetPm)
        {
            heroNode.dataP.life = left;
            heroNode.dataP.hj = hj;
            heroNode.dataP.mk = mk;
            heroNode.dataP.wl = wl;
            heroNode.dataP.dmSpeed = dmSp;
            heroNode.dataP.fs = fs;
        }

        BattleConfig.shared.LoadSkillsCfg(heroNode.name, heroNode, null);
        return heroNode;
    }

    /// <summary>
    /// 代码生成战斗单位
    /// </summary>
    public static RoleInitNode GenBattleHeroByID(int id, int lv)
    {
        // Position -1, -1 leaves placement to the caller, as CreateHerosFromLimit does.
        return GenHero(id, string.Empty, -1, -1, 0, 0, 0, 0, 0, 0, lv, false);
    }

    /// <summary>
    /// A level-1 unit at the given cell, with stats as HeroPm computes them.
    /// </summary>
    public static RoleInitNode GenBattleHeroByID(int id, int posx, int posy)
    {

        return GenHero(id, string.Empty, posx, posy, 0, 0, 0, 0, 0, 0, 1, false);
    }


    /// <summary>
    /// Collects SkillData from the three equipment slots and reads it as id and value pairs,
    /// looking up only the ids. Type 2 goes under "tgEf", type 3 under "skSwitch" and higher types
    /// under an empty key. Returns null rather than an empty dictionary when nothing qualifies.
    /// </summary>
    public static Dictionary<string, List<EquipSkToBattle>> GetAllSkillID(MyHeroInfo hero)
    {
        Dictionary<string, List<EquipSkToBattle>> result = null;

        List<int> allskill = new List<int>();
        if (hero.EqitGoods1 != null)
        {
            allskill.AddRange(hero.EqitGoods1.SkillData);
        }
        if (hero.EqitGoods2 != null)
        {
            allskill.AddRange(hero.EqitGoods2.SkillData);
        }
        if (hero.EqitGoods3 != null)
        {
            allskill.AddRange(hero.EqitGoods3.SkillData);
        }


        for (int i = 0; i < allskill.Count; i += 2)
        {
            int skillID = allskill[i];
            EquipSkillStatic skill = EquipSkillInfo.Mananger().GetObj(skillID);
            if (skill != null)
            {
                if (skill.SkillType >= 2)
                {
                    if (result == null)
                    {
                        result = new Dictionary<string, List<EquipSkToBattle>>();
                    }
                    string skstr = string.Empty;
                    if (skill.SkillType == 2)
                    {
                        skstr = "tgEf";
                    }
                    else if (skill.SkillType == 3)
                    {
                        skstr = "skSwitch";
                    }
                    List<EquipSkToBattle> tgList = null;
                    result.TryGetValue(skstr, out tgList);
                    if (tgList == null)
                    {
                        tgList = new List<EquipSkToBattle>();
                        result.Add(skstr, tgList);
                    }
                    EquipSkToBattle battleSk = new EquipSkToBattle();
                    battleSk.type = skill.SkillType;
                    battleSk.skillParam = skill.SkSpecial;
                    tgList.Add(battleSk);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Uses the same selection as GetAllSkillID but keeps each qualifying pair as text. For
    /// example, pairs (501, 3) and (502, 1) give "501|3|502|1", the form StrToEquipSkill reads.
    /// </summary>
    public static string EquipSkilToString(MyHeroInfo hero)
    {
        List<int> allskill = new List<int>();
        if (hero.EqitGoods1 != null)
        {
            allskill.AddRange(hero.EqitGoods1.SkillData);
        }
        if (hero.EqitGoods2 != null)
        {
            allskill.AddRange(hero.EqitGoods2.SkillData);
        }
        if (hero.EqitGoods3 != null)
        {
            allskill.AddRange(hero.EqitGoods3.SkillData);
        }
        string result = string.Empty;
        for (int i = 0; i < allskill.Count; i += 2)
        {
            int skillID = allskill[i];
            EquipSkillStatic skill = EquipSkillInfo.Mananger().GetObj(skillID);
            if (skill != null)
            {
                if (skill.SkillType >= 2)
                {
                    result += string.Empty + allskill[i] + "|" + allskill[i + 1] + "|";
                }
            }
        }
        // Drops the final "|" so the string ends on a value; an empty result stays empty.
        int strLength = result.Length;
        if (strLength > 0)
        {
            result = result.Substring(0, strLength - 1);
        }
        return result;
    }

    /// <summary>
    /// Parses the pipe-joined pairs written by EquipSkilToString into the same dictionary shape as
    /// GetAllSkillID; the value half of each pair isn't used. Each id must parse as an int.
    /// </summary>
    public static Dictionary<string, List<EquipSkToBattle>> StrToEquipSkill(string str)
    {
        Dictionary<string, List<EquipSkToBattle>> result = null;
        List<string> allskill = TEStaticDataManger.getInstance().splitByStr(str, "|");

        for (int i = 0; i < allskill.Count; i += 2)
        {
            int skillID = int.Parse(allskill[i]);
            EquipSkillStatic skill = EquipSkillInfo.Mananger().GetObj(skillID);
            if (skill != null)
            {
                if (skill.SkillType >= 2)
                {
                    if (result == null)
                    {
                        result = new Dictionary<string, List<EquipSkToBattle>>();
                    }
                    string skstr = string.Empty;
                    if (skill.SkillType == 2)
                    {
                        skstr = "tgEf";
                    }
                    else if (skill.SkillType == 3)
                    {
                        skstr = "skSwitch";
                    }
                    List<EquipSkToBattle> tgList = null;
                    result.TryGetValue(skstr, out tgList);
                    if (tgList == null)
                    {
                        tgList = new List<EquipSkToBattle>();
                        result.Add(skstr, tgList);
                    }
                    EquipSkToBattle battleSk = new EquipSkToBattle();
                    battleSk.type = skill.SkillType;
                    battleSk.skillParam = skill.SkSpecial;
                    tgList.Add(battleSk);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Comparison for List.Sort that orders by descending gmId: 2035 sorts before 1012, and equal
    /// ids compare as 0.
    /// </summary>
    public static int TeamBattleHero(RoleInitNode x, RoleInitNode y)
    {
        int result = 0;
        if (x.gmId > y.gmId)
        {
            result = -1;
        }
        else if (x.gmId < y.gmId)
        {
            result = 1;
        }
        return result;
    }
}
/// <summary>
/// One skill entry passed to LoadSkillsCfg: type is the skill type and skillParam is its parameter
/// string.
/// </summary>
public class EquipSkToBattle
{
    public int type;
    public string skillParam;
}
