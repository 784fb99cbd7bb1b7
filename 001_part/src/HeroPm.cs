/*
 * Holds one hero's combat stats as flat public fields and converts them between three sources: a
 * comma-separated string, a MyHeroInfo, and a HeroStaticInfo. The string constructor reads each
 * field by a fixed index, and ToString writes them back in exactly that order, so the two must
 * change together. Both info constructors set moXingID first and then call Elite, which trims
 * suffixes off that id and fills the elite fields. power folds the stats into a single integer
 * score.
 */
using System;
using System.Collections.Generic;

public class HeroPm
{

    /// <summary>
    /// After Elite runs, this holds only the text before the first underscore of the source id.
    /// </summary>
    public string moXingID;
    public string roleName;

    /// <summary>
    /// 攻速
    /// </summary>
    public int dmSpeed;

    /// <summary>
    /// 初始攻速
    /// </summary>
    public int initDmSpeed;

    /// <summary>
    /// 移动类型
    /// </summary>
    public int moveType;

    /// <summary>
    /// 移动步数
    /// </summary>
    public int moveStep;

    /// <summary>
    /// 占格模式
    /// </summary>
    public int tileSize;

    /// <summary>
    /// 等级
    /// </summary>
    public int lv;

    /// <summary>
    /// 生命
    /// </summary>
    public int life;

    /// <summary>
    /// 法术攻击
    /// </summary>
    public int fs;

    /// <summary>
    /// 物理攻击
    /// </summary>
    public int wl;

    /// <summary>
    /// 物防
    /// </summary>
    public int hj;

    /// <summary>
    /// 魔防
    /// </summary>
    public int mk;

    /// <summary>
    /// 物理反伤
    /// </summary>
    public int wlfs;

    /// <summary>
    /// 物理反伤
    /// </summary>
    public float wlfsP;

    /// <summary>
    /// 法术反伤
    /// </summary>
    public float fsfsP;

    /// <summary>
    /// 物理吸血
    /// </summary>
    public float wlxxP;

    /// <summary>
    /// 物理吸血
    /// </summary>
    public int wlxx;

    /// <summary>
    /// 法术吸血
    /// </summary>
    public float fsxxP;

    /// <summary>
    /// 法术吸血
    /// </summary>
    public int fsxx;

    /// <summary>
    /// 物理穿透
    /// </summary>
    public int wlms;

    /// <summary>
    /// Only the string constructor assigns this, and ToString writes it out; both info constructors
    /// leave it at 0, as they do fsmsP.
    /// </summary>
    public float wlmsP;

    /// <summary>
    /// 法术穿透
    /// </summary>
    public int fsms;

    public float fsmsP;

    /// <summary>
    /// 法术穿甲
    /// </summary>
    public int fsct;

    /// <summary>
    /// MyHeroInfo sets this to 0; HeroStaticInfo fills it together with fsct through ParamConver.
    /// </summary>
    public float fsctP;

    /// <summary>
    /// 物理穿甲
    /// </summary>
    public int pj;

    public float pjP;

    /// <summary>
    /// 韧性
    /// </summary>
    public float rP;

    /// <summary>
    /// 暴击
    /// </summary>
    public float bjP;

    /// <summary>
    /// 命中
    /// </summary>
    public float mzP;

    /// <summary>
    /// 闪避
    /// </summary>
    public float sbP;

    /// <summary>
    /// 真实伤害
    /// </summary>
    public int trueDm;

    /// <summary>
    /// 格挡
    /// </summary>
    public int zl;

    /// <summary>
    /// Both info constructors set zl to 0 and fill only this percentage.
    /// </summary>
    public float zlP;

    /// <summary>
    /// 魔法上限
    /// </summary>
    public int maxMagic;

    /// <summary>
    /// 初始魔法
    /// </summary>
    public int initMagic;

    /// <summary>
    /// 每次增加魔法
    /// </summary>
    public int ofMagic;

    /// <summary>
    /// 是否是精英
    /// </summary>
    public bool isElite = false;

    /// <summary>
    /// 精英所得放大系数
    /// </summary>
    public float eScale;

    /// <summary>
    /// 是否拥有精英所得属性
    /// </summary>
    public int isEPz;

    /// <summary>
    /// Only the string constructor overrides this default; the info constructors leave it at 1.
    /// </summary>
    public int clothesMesh = 1;

    public bool isHaveClothes = false;

    public string extralSkill = string.Empty;

    /// <summary>
    /// 暴击加成
    /// </summary>
    public float bjsx;


    /// <summary>
    /// Written last by ToString, at index 43; initDmSpeed follows at index 44.
    /// </summary>
    public int staticGMID;

    /// <summary>
    /// Leaves every numeric field at 0, including tileSize, plus clothesMesh 1, extralSkill empty
    /// and moXingID null.
    /// </summary>
    public HeroPm()
    {
    }

    /// <summary>
    /// Expects at least 44 comma-separated fields (indices 0 to 43), with index 44 optional; fewer
    /// throws IndexOutOfRangeException, and a non-numeric field throws FormatException.
    /// </summary>
    public HeroPm(string str)
    {
        var arr = str.Split(new char[] { ',' });

        dmSpeed = int.Parse(arr[0]);
        // A string of exactly 44 fields has no initial speed, so it falls back to dmSpeed, which
        // makes the speed term in power zero.
        initDmSpeed = arr.Length > 44 ? int.Parse(arr[44]) : dmSpeed;
        moveType = int.Parse(arr[1]);
        moveStep = int.Parse(arr[2]);
        lv = int.Parse(arr[3]);
        life = int.Parse(arr[4]);
        fs = int.Parse(arr[5]);
        wl = int.Parse(arr[6]);
        hj = int.Parse(arr[7]);
        mk = int.Parse(arr[8]);
        wlfs = int.Parse(arr[9]);

        wlfsP = float.Parse(arr[10]);
        fsfsP = float.Parse(arr[11]);

        wlxx = int.Parse(arr[12]);
        wlxxP = float.Parse(arr[13]);

        fsxx = int.Parse(arr[14]);
        fsxxP = float.Parse(arr[15]);

        wlms = int.Parse(arr[16]);
        wlmsP = float.Parse(arr[17]);

        fsms = int.Parse(arr[18]);
        fsmsP = float.Parse(arr[19]);

        fsct = int.Parse(arr[20]);
        fsctP = float.Parse(arr[21]);

        pj = int.Parse(arr[22]);
        pjP = float.Parse(arr[23]);

        rP = float.Parse(arr[24]);
        bjP = float.Parse(arr[25]);
        mzP = float.Parse(arr[26]);
        sbP = float.Parse(arr[27]);
        trueDm = int.Parse(arr[28]);
        zl = int.Parse(arr[29]);
        zlP = float.Parse(arr[30]);
        maxMagic = int.Parse(arr[31]);
        initMagic = int.Parse(arr[32]);
        ofMagic = int.Parse(arr[33]);

        // Elite is not called here, so the elite flags and moXingID are taken exactly as stored,
        // as ToString wrote them after an earlier trim.
        isElite = int.Parse(arr[34]) == 1;
        eScale = float.Parse(arr[35]);
        isEPz = int.Parse(arr[36]);

        isHaveClothes = int.Parse(arr[37]) == 1;
        clothesMesh = int.Parse(arr[38]);
        moXingID = arr[39];
        extralSkill = arr[40];
        bjsx = float.Parse(arr[41]);
        roleName = arr[42];
        staticGMID = int.Parse(arr[43]);
        // tileSize is not serialized, so every parsed hero gets 1.
        tileSize = 1;
    }

    /// <summary>
    /// Elite has to run after moXingID is assigned, because it reads and overwrites that field; a
    /// null id would throw in Split.
    /// </summary>
    public HeroPm(MyHeroInfo info)
    {
        tileSize = 1;
        dmSpeed = info.GetAtkSpeed(false);
        initDmSpeed = info.GetInitAtkSpeed();
        List<string> moveInfo = TEStaticDataManger.getInstance().splitByStr(info.MoveRange, ",");
        // If MoveRange has fewer than two parts, moveType and moveStep stay 0; byte.Parse limits
        // the type to 0..255 before it widens to int.
        if (moveInfo.Count >= 2)
        {
            moveType = byte.Parse(moveInfo[0]);
            moveStep = int.Parse(moveInfo[1]);
        }
        staticGMID = info.HeroStaticGMID;
        moXingID = info.MoxingID;
        Elite();
        lv = info.Level;
        life = info.GetBlood(false);
        fs = info.GetMagicAtk(false);
        wl = info.GetAtk(false);
        hj = info.GetDef(false);
        mk = info.GetMagicDef(false);

        // wlxx and fsxx are never assigned here, so only the percentage forms of lifesteal carry
        // over from MyHeroInfo.
        wlfs = 0;
        wlfsP = info.GetRebound(false);

        fsfsP = info.GetMagicRebound(false);
        wlxxP = info.GetSuckBlood(false);

        fsxxP = info.GetMagicSuckBlood(false);
        wlms = info.GetWlms(false);

        fsms = info.GetFsms(false);
        fsct = info.GetMagicArmour(false);
        fsctP = 0;

        pj = info.GetArmour(false);
        pjP = 0;

        rP = info.GetTenactiy(false);
        bjP = info.GetCritS(false);

        mzP = info.GetHitChance(false);
        sbP = info.GetDodge(false);
        trueDm = info.GetTureDm(false);
        zl = 0;
        zlP = info.GetZLP(false);
        bjsx = info.GetCriticalStrikeP(false);
        roleName = info.RoleName;
        maxMagic = info.GetMaxMagic();
        initMagic = info.GetInitMagic();
        ofMagic = info.GetOfMagic();
        // Only the flag comes from ClothesID; clothesMesh keeps its default of 1.
        isHaveClothes = info.ClothesID > 0;
        extralSkill = BattleData.EquipSkilToString(info);
    }


    /// <summary>
    /// Leaves lv at 0, so every level-weighted term in power drops out; the magic fields and
    /// extralSkill keep their defaults.
    /// </summary>
    public HeroPm(HeroStaticInfo info)
    {
        tileSize = 1;
        dmSpeed = info.AtkSpeed;
        initDmSpeed = info.InitAtkSpeed;
        List<string> moveInfo = TEStaticDataManger.getInstance().splitByStr(info.MoveRange, ",");
        if (moveInfo.Count >= 2)
        {
            moveType = byte.Parse(moveInfo[0]);
            moveStep = int.Parse(moveInfo[1]);
        }
        roleName = info.RoleName;
        moXingID = info.MoxingID;
        staticGMID = info.HeroStaticGMID;
        Elite();
        lv = 0;
        life = info.Blood;
        fs = info.MagicAtk;
        wl = info.Atk;
        hj = info.Def;
        mk = info.MagicDef;

        wlfsP = info.Rebound;
        fsfsP = info.MagicRebounce;
        wlxxP = info.SuckBlood;
        fsxxP = info.MagicSuckBlood;
        wlms = info.Wlms;
        fsms = info.Fsms;

        // Each call writes both the flat and the percentage field through ref from one source
        // value.
        TEStaticDataManger.ParamConver(info.MagicArmour, ref fsct, ref fsctP);
        TEStaticDataManger.ParamConver(info.Armour, ref pj, ref pjP);

        rP = info.Tenacity;
        bjP = info.CriticalStrike;

        mzP = info.HitChance;
        sbP = info.Dodge;
        trueDm = info.TureDm;
        zl = 0;
        zlP = info.ZlP;
        bjsx = info.CriticalStrikeP;
    }


    /// <summary>
    /// Field order here defines the string format; index 44 is initDmSpeed, which the string
    /// constructor treats as optional.
    /// </summary>
    public override string ToString()
    {
        return dmSpeed + "," + moveType + "," + moveStep + "," + lv + "," + life + "," + fs + "," + wl + "," + hj + ","
            + mk + "," + wlfs + "," + wlfsP + "," + fsfsP + "," + wlxx + "," + wlxxP + "," + fsxx + "," + fsxxP + ","
            + wlms + "," + wlmsP + "," + fsms + "," + fsmsP + "," + fsct + "," + fsctP + "," + pj + "," + pjP + "," + rP + ","
            + bjP + "," + mzP + "," + sbP + "," + trueDm + "," + zl + "," + zlP + "," + maxMagic + "," + initMagic + ","
            + ofMagic + "," + (isElite ? 1 : 0) + "," + eScale + "," + isEPz + "," + (isHaveClothes ? 1 : 0) + "," + clothesMesh + ","
            + moXingID + "," + extralSkill + "," + bjsx + "," + roleName + "," + staticGMID + "," + initDmSpeed;
    }

    /// <summary>
    /// Runs in double and truncates toward zero. For example, life 1000, hj 100, mk 100, wl 200, lv
    /// 10, wlxxP 0.1, equal speeds and all else 0 gives 1000 + 251 + 251 + 1504 + 10 × 23 = 3236,
    /// divided by 10 and truncated to 323. mzP and sbP are multiplied by 0, and a dmSpeed below
    /// initDmSpeed lowers the score.
    /// </summary>
    public int power()
    {
        return (int)((life + hj * 2.51 + mk * 2.51 + wl * 7.52 + fs * 7.52 + (dmSpeed - initDmSpeed) * 50 + (lv) * (mzP * 0d + sbP * 0d
            + wlxxP * 230 + fsxxP * 230 + rP * 0.05 + bjP * 0.075) + lv * wlfsP * 230 + lv * fsfsP * 230 + pj * 2.5 + fsct * 2.5) / 10);
    }

    /// <summary>
    /// For example, "m01_1.5_0" gives isElite true, eScale 1.5, isEPz 0 and moXingID "m01". "m01_2"
    /// gives isEPz 1, and any parts after the third are ignored. With no underscore the flags keep
    /// their current values, so calling this a second time changes nothing.
    /// </summary>
    private void Elite()
    {
        var arr = moXingID.Split(new char[] { '_' });
        if (arr.Length > 1)
        {
            isElite = true;
            eScale = float.Parse(arr[1]);
            isEPz = 1;
            if (arr.Length > 2)
            {
                isEPz = int.Parse(arr[2]);
            }
        }
        moXingID = arr[0];
    }

}
