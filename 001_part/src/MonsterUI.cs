/*
 * Holds monster description records and shows them as a paged, recycled horizontal list with a row
 * of page dots. UpdateSelf picks the records by _type: below 1000 it is an island type switched
 * with ChangeMap, and otherwise a map point id. It then rebuilds or refreshes the wrap list,
 * recreates the dots and recenters. The wrap list calls UpdateItems for each recycled item, which
 * fills the texts and sprites and spawns the attack and move cell markers through SetAtkView.
 * Centering fires ShowDot, which highlights the current dot and records it in last, and
 * ChangeMonster steps from last to a neighbouring page.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using KGFUtils.Settings;

/// <summary>
/// Plain record for one monster's page. The list properties hand out and accept list references as
/// they are.
/// </summary>
public class MonsterData
{

    private int id;
    private int isdot;
    private int map;
    private string mapName;
    private string keyName;
    private string name;
    private string strategy;
    private string skilEexplain;
    private string tgText;
    private string moveText;
    private List<Vector2> tgPos;
    private List<Vector2> movePos;
    private List<int> gather;

    /// <summary>
    ///  复制构造函数
    /// </summary>
    /// <param name="data"></param>
    public MonsterData(MonsterData data)
    {
        // The copy gets new lists filled with the source's elements, so adding to or removing from
        // one record's lists leaves the other's unchanged.
        gather = new List<int>();
        tgPos = new List<Vector2>();
        movePos = new List<Vector2>();

        id = data.ID;
        map = data.Map;
        mapName = data.MapName;
        keyName = data.KeyName;
        name = data.Name;
        strategy = data.Strategy;
        skilEexplain = data.SkilEexplain;
        tgText = data.TgText;
        tgPos.AddRange(data.TgPos);
        moveText = data.MoveText;
        movePos.AddRange(data.MovePos);
        gather.AddRange(data.Gather);
    }

    /// <summary>
    /// The text fields set here start empty and the three lists start empty rather than null.
    /// </summary>
    public MonsterData()
    {
        id = 0;
        map = 0;
        name = String.Empty;
        strategy = String.Empty;
        skilEexplain = String.Empty;
        tgText = String.Empty;
        moveText = String.Empty;
        tgPos = new List<Vector2>();
        movePos = new List<Vector2>();
        gather = new List<int>();
    }

    public int ID
    {
        get { return id; }
        set { id = value; }
    }

    public int IsDot
    {
        get { return isdot; }
        set { isdot = value; }
    }

    public int Map
    {
        get { return map; }
        set { map = value; }
    }

    public string MapName
    {
        get { return mapName; }
        set { mapName = value; }
    }

    public string KeyName
    {
        get { return keyName; }
        set { keyName = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    public string Strategy
    {
        get { return strategy; }
        set { strategy = value; }
    }

    public string SkilEexplain
    {
        get { return skilEexplain; }
        set { skilEexplain = value; }
    }

    public string TgText
    {
        get { return tgText; }
        set { tgText = value; }
    }

    public List<Vector2> TgPos
    {
        get { return tgPos; }
        set { tgPos = value; }
    }
    public string MoveText
    {
        get { return moveText; }
        set { moveText = value; }
    }

    public List<Vector2> MovePos
    {
        get { return movePos; }
        set { movePos = value; }
    }
    public List<int> Gather
    {
        get { return gather; }
        set { gather = value; }
    }
}

public class MonsterUI : JalralinUICtrl
{
    public GameObject buttons;
    public UILabel labelTitle;
    public UILabel labelMap;
    public GameObject dot;
    public TEWrapContent wrapContent;
    private UICenterOnChild centerOnChild;

    public UILabel m_LblMonsterName;

    /// <summary>
    /// Records for the current _type. UpdateItems indexes into it with the wrap list's item index.
    /// </summary>
    private List<MonsterData> monsterDataList = new List<MonsterData>();

    public int _type;
    public string _title;

    private Transform par;
    /// <summary>
    /// Index of the highlighted dot and centered page. ShowDot updates it, and ChangeMonster steps
    /// from it.
    /// </summary>
    private int last;

    public override void SynInspector()
    {
        base.SynInspector();
        buttons = transform.Find("Camera/Buttons").gameObject;
        dot = transform.Find("Camera/Dot/0").gameObject;
        wrapContent = transform.Find("Camera/Move/Items").GetComponent<TEWrapContent>();
        labelTitle = transform.Find("Camera/LabelTitle").GetComponent<UILabel>();
        labelMap = buttons.transform.Find("Label").GetComponent<UILabel>();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void InstanceSelf()
    {
        // Centering a child calls ShowDot, so the dots follow both swipes and ChangeMonster.
        this.centerOnChild = wrapContent.GetComponent<UICenterOnChild>();
        centerOnChild.onCenter = this.ShowDot;
    }

    public void UpdateSelf()
    {
        // Types below 1000 are island types that ChangeMap steps through. Larger values are map
        // point ids and hide the map buttons.
        buttons.SetActive(_type < 1000);

        if (_type < 1000)
        {
            labelTitle.text = TELocalization.Localize("UIPoints", "31");   // 水晶岛
            monsterDataList = MonsterInfo.GetInstance().GetMonsterDataByType(_type);
        }
        else
        {
            if (TKConfigurationRoot.Language == LanguageIndex.Chinese)
            {
                labelTitle.text = TELocalization.Localize("UIPoints", "31"); // 水晶岛
            }
            else
            {
                this.labelTitle.text = _title;
            }

            monsterDataList = MonsterInfo.GetInstance().GetMonsterDataByPoint(_type);// 类型 = 大地图id
        }

        // An existing wrap list is reused and resized. Otherwise items are created 700 units
        // apart, three of them, with UpdateItems filling each one.
        if (wrapContent.GetDicItem.Count > 0)
        {
            wrapContent.RefreshList(monsterDataList.Count);
            wrapContent.ResetPosition();
        }
        else
        {
            wrapContent.CreateItemsList(new Vector2(700, 0), 3, monsterDataList.Count, UpdateItems);
        }
        // The template dot is reset to grey here. CreateDot turns it white again only when it
        // rebuilds the row.
        dot.GetComponent<UIWidget>().color = new Color(155 / 255f, 155 / 255f, 154 / 255f, 1f);

        // Needs at least one record, or this index throws.
        this.labelMap.text = monsterDataList[0].MapName; //大地图的：点1 

        CreateDot(monsterDataList.Count);

        // Turning centering back on and recentering calls ShowDot for the centered page.
        centerOnChild.enabled = true;
        centerOnChild.Recenter();
    }

    private void UpdateItems(GameObject item, int index)
    {
        MonsterData info = monsterDataList[index];
        if (info == null)
        {
            Debug.LogError(String.Format(
                        "找不到下标为{0}的数据！",
                        index));
            return;
        }

        // Items are recycled, so markers cloned by an earlier SetAtkView call are removed before
        // new ones are added. Those clones are the sprites whose names end in (Clone).
        foreach (UISprite tempItem in item.GetComponentsInChildren<UISprite>(true))
        {
            if (tempItem.name.EndsWith("(Clone)"))
            {
                Destroy(tempItem.gameObject);
            }
        }

        // ShowDot parses this name to find the page index.
        item.name = index.ToString();
        Transform first = item.transform;

        UILabel name = first.Find("LabelName").GetComponent<UILabel>();
        UILabel strategy = first.Find("LabelStrategydes").GetComponent<UILabel>();
        UILabel skilldes = first.Find("LabelSkilldes").GetComponent<UILabel>();

        UISprite spriteMon = first.Find("SpriteMonster").GetComponent<UISprite>();
        UISprite ico = first.Find("ico").GetComponent<UISprite>();
        GameObject spriteAliteMon = first.Find("SpriteMonster/eliteMonster_sprite").gameObject;
        name.text = info.Name;
        strategy.text = info.Strategy;
        skilldes.text = info.SkilEexplain;
        spriteMon.spriteName = info.KeyName;
        ico.spriteName = string.Format("Ico_hm_{0}_1", info.KeyName);
        // Drops the first character of KeyName and tests the tens digit. For example, m1053 gives
        // 1053 / 10 = 105 and 105 % 10 = 5, so the elite sprite shows.
        spriteAliteMon.SetActive((int.Parse(info.KeyName.Substring(1, info.KeyName.Length - 1)) / 10 % 10) == 5);
        this.SetAtkView(info, first);
    }

    // 显示一个攻击区域和移动区域
    private void SetAtkView(MonsterData info, Transform item)
    {
        GameObject atk = item.Find("ATK").gameObject;
        GameObject move = item.Find("move").gameObject;
        // An IsDot value of 1 swaps the marker sprite for the cure variant.
        if (info.IsDot == 1)
        {
            atk.GetComponent<UISprite>().spriteName = "Sprite_curef";
        }
        else
        {
            atk.GetComponent<UISprite>().spriteName = "Sprite_atkf";
        }

        // 攻击位置
        List<Vector2> tgPos = info.TgPos;
        // 主人位置中心
        Vector2 lp = atk.transform.localPosition;
        for (int i = 0; i < tgPos.Count; i++)
        {
            // Offsets are grid cells around the template's position. Cells with |y| over 2 or x
            // outside -3..5 aren't drawn.
            if ((Mathf.Abs(tgPos[i].y) > 2) || tgPos[i].x < -3 || tgPos[i].x > 5) continue;
            Transform tt = (Instantiate(atk) as GameObject).transform;
            tt.parent = atk.transform.parent;
            tt.localScale = Vector3.one;
            // 按照主人为中心，然后算出坐标
            tt.localPosition = new Vector2(lp.x + tgPos[i].x * 30, lp.y + tgPos[i].y * 30);
            tt.gameObject.SetActive(true);
        }

        //移动位置

        List<Vector2> movePos = info.MovePos;
        for (int i = 0; i < movePos.Count; i++)
        {
            if ((Mathf.Abs(movePos[i].y) > 2) || movePos[i].x < -3 || movePos[i].x > 5) continue;
            Transform tt = (Instantiate(move) as GameObject).transform;
            tt.parent = move.transform.parent;
            tt.localScale = Vector3.one;
            // Move cells are also placed relative to the attack template's position lp, not the
            // move template's.
            tt.localPosition = new Vector2(lp.x + movePos[i].x * 30, lp.y + movePos[i].y * 30);
            tt.gameObject.SetActive(true);
        }
    }

    private void CreateDot(int num)
    {
        par = dot.transform.parent;
        // The row is rebuilt only when the dot count differs from the child count. Every dot name
        // must parse as an integer, and all dots except the 0 template are destroyed.
        if (num != par.childCount)
        {
            foreach (UIWidget d in par.GetComponentsInChildren<UIWidget>(true))
            {
                if (int.Parse(d.name) > 0)
                {
                    Destroy(d.gameObject);
                }
            }
            for (int i = 1; i < num; i++)
            {
                GameObject item = Instantiate(dot) as GameObject;
                item.name = i.ToString();
                Transform firstItem = item.transform;
                firstItem.parent = dot.transform.parent;
                firstItem.localScale = Vector3.one;
                // Dots sit 15 units apart.
                firstItem.localPosition = new Vector2(15 * i, 0);
            }

            // The parent is shifted left by 15 * (num / 2) with integer division. For example, 5
            // dots span 0..60, and the parent moves to -30 so the middle dot sits at 0.
            par.localPosition = new Vector2(-15f * (num / 2), -269f);
            dot.GetComponent<UIWidget>().color = Color.white;
        }

    }

    private void ShowDot(GameObject item)
    {
        int index = int.Parse(item.name);
        // The newly centered dot turns white, and the previously recorded one goes back to grey.
        par.Find(index.ToString()).GetComponent<UILabel>().color = Color.white;
        if (index != last)
        {
            par.Find(last.ToString()).GetComponent<UILabel>().color = new Color(155 / 255f, 155 / 255f, 154 / 255f, 1f);
            last = index;
        }
    }

    public void CloseWindow()
    {
        TEPublicFunc.CloseWindow(this.gameObject);
        // Restricts the checkpoint camera's event mask to layer 16 only.
        UICheckpoint.Instance._UICamera.eventReceiverMask = 1 << 16;
    }

    public void ChangeMap(GameObject btn)
    {
        // Any button not named Btn+ steps backwards. The island type stays within 1..3.
        if (btn.name.Equals("Btn+"))
        {
            if (this._type == 3)
            {
                return;
            }
            this._type++;
        }
        else
        {
            if (this._type == 1)
            {
                return;
            }
            this._type--;
        }
        // Centering is switched off here, and UpdateSelf switches it back on.
        this.centerOnChild.enabled = false;
        UpdateSelf();
    }

    public void ChangeMonster(string btnName)
    {
        GameObject item = null;
        // BtnN moves to the next page and BtnL to the previous one, bounded by last and the record
        // count. Other names, or a missing item, do nothing.
        if (btnName.Equals("BtnN") && last < monsterDataList.Count - 1)
        {
            item = wrapContent.GetItemsByIndex(last + 1);
        }
        else if (btnName.Equals("BtnL") && last > 0)
        {
            item = wrapContent.GetItemsByIndex(last - 1);
        }

        if (item != null)
        {
            // CenterOn fires onCenter, so ShowDot updates last.
            centerOnChild.CenterOn(item.transform);
        }
    }
}
