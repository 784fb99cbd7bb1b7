/*
 * Caches per-level parameters (level, cost, time) read from the "herotrain" section of the local
 * config, keyed by level. HeroUpLevelInfo exposes one static shared instance. GetParam returns the
 * cached LevelParam, or loads it once through LoadObj and keeps it for later calls.
 */
using System.Collections.Generic;
using TEProtocol;
//武将升级信息
public class HeroStaticConfi {
	public int ID;
	public string KeyName;
	public string RuleName;
}
public class LevelParam {
    /// <summary>
    /// Each backing field holds the EnValue form of its number, so read and write them only through
    /// the properties, which apply DesValue on the way out.
    /// </summary>
    private int level;
    private int cost;
    private int time;//秒为单位


    public int Level {
        get {
            return TEStaticDataManger.DesValue( level );
        }

        set {
            level = TEStaticDataManger.EnValue( value );
        }
    }

    public int Cost {
        get {
            return TEStaticDataManger.DesValue( cost );
        }

        set {
            cost = TEStaticDataManger.EnValue( value );
        }
    }

    public int Time {
        get {
            return TEStaticDataManger.DesValue( time );
        }

        set {
            time = TEStaticDataManger.EnValue( value );
        }
    }
}
public class HeroUpLevelInfo {
    private static HeroUpLevelInfo instance = new HeroUpLevelInfo();
    public static HeroUpLevelInfo Instance() {
        return instance;
    }
    private Dictionary<int, LevelParam> paramList;
    public HeroUpLevelInfo() { 
        paramList=new Dictionary<int, LevelParam>();
    }


    /// <summary>
    /// On a miss, TryGetValue leaves target null and the level is loaded through LoadObj. After
    /// that, the level is read from the cache, so config is consulted at most once per level.
    /// </summary>
    public LevelParam GetParam( int lv ) {
        LevelParam target = null;
        paramList.TryGetValue( lv,out target );

        if (target == null) {
            target = LoadObj( lv );
        }
        return target;
    }

    private LevelParam LoadObj( int lv ) {
        JalralinLocalConfig local=JalralinLocalConfig.Shared();
        JalralinLocalItem item= local.GetLocalItem( "herotrain", lv.ToString() );
        LevelParam paramTemp = new LevelParam();
        paramTemp.Level = item.GetValue( "lv", 0 );
        paramTemp.Cost = item.GetValue( "cost", 0 );
        paramTemp.Time = item.GetValue( "time", 0 );
        // Dictionary.Add throws on a key that is already present. GetParam only reaches here after
        // a miss, which keeps keys unique.
        paramList.Add( lv, paramTemp );
        return paramTemp;
    }
}
