/*
 * Holds one item record as plain get/set properties over private fields (an id, name, icon number,
 * description, level, reward id, quantity and a type value), and adds no checks or logic of its
 * own.
 */
using UnityEngine;

public class RotaryInfo
{
    private int id;
    /// <summary>
    /// 物品ID
    /// </summary>
    public int ID
    {
        get { return id; }
        set { id = value; }
    }

    private string name;
    /// <summary>
    /// 物品名称
    /// </summary>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    private int icon;
    /// <summary>
    /// 游戏图标
    /// </summary>
    public int Icon
    {
        get { return icon; }
        set { icon = value; }
    }

    private string describe;
    /// <summary>
    /// 物品说明
    /// </summary>
    public string Describe
    {
        get { return describe; }
        set { describe = value; }
    }
    
    private int lv;
    /// <summary>
    /// 等级
    /// </summary>
    public int Lv
    {
        get { return lv; }
        set { lv = value; }
    }

    private int rewardid;
    /// <summary>
    /// Rewardid is stored and returned unchanged. Nothing in this class links it to ID.
    /// </summary>
    public int Rewardid
    {
        get { return rewardid; }
        set { rewardid = value; }
    }
    
    /// <summary>
    /// 数量
    /// </summary>
    private int num;
    public int Num
    {
        get { return num; }
        set { num = value; }
    }

    /// <summary>
    /// 类型
    /// </summary>
    private int pz;
    public int Pz
    {
        get { return pz; }
        set { pz = value; }
    }

    /// <summary>
    /// A GoodsInfo reference that this class gives no property for.
    /// </summary>
    private GoodsInfo goods;
}
