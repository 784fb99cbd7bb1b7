/*
 * Runs timed buffs and debuffs on battle units, each buff being a BufferNode held in a list owned
 * by the caller. MakeBuffer decides whether a new node may be created given the same-owner stacks
 * already present. PushToBuffer merges shared buffs and BackOfBuffer undoes that merge.
 * BufferTimer ticks every node once per call: each node applies its periodic effect, then nodes
 * that run out or whose target has died are removed. The simTime and simValue fields hold per-tick
 * amounts, which BufferTimer clears before each tick and BackOfRepBuffer folds back into time and
 * factor.
 */
using System.Collections.Generic;

public class BufferParams   //根据不同的buffer，来自定义不同的buffer参数信息
{
    public BufferParams()
    {
        
    }
}

public class BufferNode
{
    /// <summary>
    /// Effect strength. For kBf_DotHp it is the signed life change applied each tick, and when
    /// isAddData is set it is summed into a merged shared node.
    /// </summary>
    protected float _factor;
    public JalralinBuffer.Type type;
    /// <summary>
    /// Remaining ticks. BufferTimer lowers it by one per call, and the node is dropped once it is
    /// at or below zero.
    /// </summary>
    public int _time;
    /// <summary>
    /// Tick amounts that BackOfRepBuffer adds back onto time and factor. BufferTimer zeroes them at
    /// the start of each tick.
    /// </summary>
    public int simTime;
    public float simValue;
    public bool isAddData;
    /// <summary>
    /// MakeBuffer and BackOfBuffer compare this by reference to tell apart stacks from different
    /// owners.
    /// </summary>
    public JalralinBtModule atker;   //buffer拥有者
    public JalralinBtModule beAtker; //buffer影响的对象
    public string exParam;      //附加参数，在bufferNode里面处理解析
    public string skinName;     //bufferNode皮肤名字
    public string timesOutSkinName;  //结束时的效果
    /// <summary>
    /// When set, PushToBuffer adds this node's time (and factor, if isAddData) onto existing nodes
    /// of the same type and skin instead of adding it to the list.
    /// </summary>
    public bool shareBuffer;    //是否给队友也添加,同为友军上阵
    public List<object> _exHitEffect;
    public string _exHitTgPos;

    /*
     *  0:持续间持续间  1：生命间fit  2：delay持续间 3：生命间一伤（）4：生命间黑暗（） 
    */
    public byte actType;    //激活主体类型（实体主体）

    

    public float factor
    {
        get { return _factor; }
        set { _factor = value; }
    }

    public int time
    {
        get { return _time; }
        set { _time = value; }
    }

    /// <summary>
    /// Called once per tick by BufferTimer with time - 1. It applies the periodic effect first,
    /// then stores the new time. It returns true only when the affected unit's life is at or below
    /// zero, and BufferTimer then stops ticking.
    /// </summary>
    public bool UpdateTimer(int nT)
    {
        Active(false);
        time = nT;
        // Only nodes with actType 2 run their end-of-buff effect here, on the tick their time
        // reaches exactly zero.
        if (time == 0 && actType == 2)
        {
            TimesOut(false);
        }
        if (beAtker == null)
            return false;
        return beAtker.life <= 0;
    }

    /// <summary>
    /// Plays the end particle on the affected unit, then, for hit-point buffs, builds a fresh
    /// attack from the owner against units near the affected unit.
    /// </summary>
    public void TimesOut(bool isSim)
    {
		
		if (timesOutSkinName != null) {
			beAtker.body.SpawnParticle (timesOutSkinName);
		}

        // Of the enum values, only kBf_HitNode (-10) lies in this range.
        if ((int)type < 0 && (int)type >= (int)(JalralinBuffer.Type.kBf_HitNode)) {

            List<JalralinBtLogicCharactor> tg = JalralinBattleCtrl.shared.units [beAtker.body.CampSide];
            atker.attackNode.Clear();
            // _exHitTgPos is read as x_y offset pairs relative to the affected unit, so its
            // element count must be even and each element must parse as an int.
            string[] params1 = this._exHitTgPos.Split ('_');
            List<UnitPt> otherFormarr = new List<UnitPt> ();



            UnitPt beFormPos = beAtker.body.unitPos;
            // Example: for a unit at (3,2), "1_0_-1_0" gives target cells (4,2) and (2,2).
            for(int i=0;i<params1.Length;i+=2)
            {	
                UnitPt item;
                item.x = beFormPos.x+int.Parse(params1 [i]);
                item.y = beFormPos.y+int.Parse(params1 [i + 1]);

                otherFormarr.Add (item);
            }

            // Only units on the affected unit's own camp side are candidates. Each offset cell is
            // consumed by its first match, so a cell yields at most one hit.
            foreach (JalralinBtLogicCharactor item  in   tg) { 
					  
                bool markHave = false;
                foreach(UnitPt tgt in  otherFormarr)
                {
                    if(tgt== item.unitPos)
                    {
                        markHave = true;
                        otherFormarr.Remove(tgt);
                        break;
                    }
                }
                if (!markHave)
                    continue;
                
                // Each hit node is queued on the owner's attackNode, which was cleared above, and
                // the extra hit effects are applied to it.
                HitNode outControl = UnitBtRoot.MakeHitNode(atker, item.btNode, isSim, DmFlag.DmFlagNormal);
                atker.attackNode.tgHitNodes.Add(outControl);
                SkTrigger.Active(atker.attackNode, outControl, _exHitEffect);
			
                // The target's passive triggers get a chance to react in order, and the first one
                // that returns true stops the rest.
                if (item.btNode.skP.pasEf != null)
                {
                    foreach (SkTrigger trr in item.btNode.skP.pasEf)
                    {
                        if (trr.PasTrigger(atker.attackNode, outControl))
                            break;
                    }
                }
            }
            // All hits queued above are resolved together once the loop ends.
            atker.attackNode.ActiveNormal(false, 0);
        }   
    }

    /// <summary>
    /// Applies the per-tick effect. Only kBf_DotHp does anything, and every other type is a no-op.
    /// </summary>
    public void Active(bool isSim)
    {
        switch (type)
        {
            case JalralinBuffer.Type.kBf_DotHp:
                HitNode htNode = UnitBtRoot.MakeHitNode(atker, beAtker, isSim, DmFlag.DmFlagBuffer);		//_atker我们叫你Buff拥有者，属于名义施放者
                // The change is clamped so life stays between 0 and maxLife. Example: life 30 and
                // factor -50 gives -30, while life 90, max 100 and factor 20 gives 10.
                htNode.beAtkHp = (int)factor;
                if (beAtker.life + factor < 0)
                    htNode.beAtkHp = -beAtker.life;
                else if (beAtker.life + factor > beAtker.maxLife)
                    htNode.beAtkHp = beAtker.maxLife - beAtker.life;
                // exParam must hold an integer, which is cast to the life-change kind.
                htNode.lifeType = (SkTrigger.SkType)(int.Parse(this.exParam));       //0伤害1加血2中毒 
                // The affected unit's attackNode is cleared so that its passive triggers react
                // only to this tick's hit node.
                beAtker.attackNode.Clear();
                if (beAtker.skP.pasEf != null)
                {
                    foreach (SkTrigger tr in beAtker.skP.pasEf)
                    {
                        if (tr.PasTrigger(beAtker.attackNode, htNode))
                            break;
                    }
                }
                htNode.Active(false);
                beAtker.attackNode.ActiveNormal(false, 0);			
                break;
        }
    }
}

public class JalralinBuffer
{
    public enum Type
    {
        kBf_HitNode = -10,        //命中点专用
		kBf_None = 0,
        kBf_WL = 1,
        kBf_WLP = 2,
        kBf_FS = 3,
        kBf_FSP = 4,
        kBf_HP = 5,
        kBf_HPP = 6,
        kBf_HJ = 7,
        kBf_HJP = 8,
        kBf_MK = 9,
        kBf_MKP = 10,
        kBf_SP = 11,
        kBf_SPP = 12,
        kBf_PJ = 13,
        kBf_PJP = 14,
        kBf_FSCT = 15,
        kBf_FSCTP = 16,
        kBf_WLXXP = 17,
        kBf_FSXX = 18,
        kBf_BJP = 19,
        kBf_BJSX = 20,
        kBf_R = 21,
        kBf_FSMS = 23,
        kBf_WLMS = 24,
        kBf_FSYS = 25,
        kBf_WLYS = 26,
        kBf_WLFS = 27,
        kBf_FSFSP = 28,
        kBf_ZL = 29,
        kBf_ZLP = 30,
        kBf_ZS = 31,
        kBf_ZSP = 32,
        kBf_Sleep = 33,
        kBf_LimiMove = 34,
        kBf_DotHp = 35,
        kBf_Cm = 36,
        kBf_Mis = 37,
        kBf_WLFSP = 38,
        kBf_FSMSP = 39,
        kBf_WLMSP = 40,
        kBf_Sign = 41,
        kBf_HD = 42,
        kBf_LostHp = 43,
        kBf_LostHpP = 44
    }

    /// <summary>
    /// Checks stacks from the same owner with the same type and skin before adding a new node to
    /// list. It returns null when no node is added. Otherwise the new node's time is the requested
    /// time minus the time already held by each matching stack.
    /// </summary>
    public static BufferNode MakeBuffer(List<BufferNode> list, JalralinBuffer.Type type, JalralinBtModule atker, JalralinBtModule beAtker, float factor, int time, int overlapLayer, int overData, string skinName)
    {

        List<BufferNode> buffers = null;
        buffers = list;

        for (int i = 0; i < buffers.Count; i++)
        {
            BufferNode node = buffers[i];
            if (node.atker == atker && node.type == type && node.skinName == skinName)
            {
                // overlapLayer -1 sets no layer cap. Example: time 3 against an existing node with
                // time 3 leaves 0, so nothing is added.
                if(overlapLayer == -1)
                {
                    time -= node.time;
                    if(time == 0)
                    {
                        return null;
                    }
                }
                else
                {
                    // Each match uses up one layer. Example: with overlapLayer 2, a second
                    // matching stack drops it to 0, so no node is added.
                    overlapLayer--;
                    time -= node.time;
                    if (overlapLayer == 0)
                    {
                        return null;
                    }
                }
            }
        }
        BufferNode element = new BufferNode();
        element.atker = atker;
        element.beAtker = beAtker;
        element.time = time;
        element.factor = factor;
        element.type =type;
        element.skinName = skinName;
        // Only overData 1 lets a later shared merge add this node's factor.
        if (overData == 1)
            element.isAddData = true;
        else
            element.isAddData = false;

        buffers.Add(element);
		return element;
    }



    /// <summary>
    /// Undoes PushToBuffer. A shared node has its time, and its factor if isAddData, taken back
    /// from a matching stack from the same owner, and that stack is removed when its time hits
    /// zero. A non-shared node is simply removed.
    /// </summary>
    public static void BackOfBuffer(List<BufferNode> list, BufferNode element)
    {


        if (element.shareBuffer)
        {
            for (int i = 0; i < list.Count; i++)
            {
                BufferNode item = list[i];
                if (item.type == element.type && item.skinName == element.skinName && item.atker == element.atker)
                {
                    item.time -= element.time;
                    if (element.isAddData)
                        item.factor -= element.factor;
                    // A negative result is only logged, and the node stays in the list.
                    if (item.time < 0)
                    {
                        JalralinDeBuger.Log("回退Buffer异常");
                    }
                    else if (item.time == 0)
                    {
                        list.Remove(item);
                        break;
                    }

                }
            }
        }
        else
            list.Remove(element);
    }

    /// <summary>
    /// Adds each node's stored tick amounts back onto its time and factor, then zeroes them so that
    /// a second call adds nothing.
    /// </summary>
    public static void BackOfRepBuffer(List<BufferNode> repBuffer)
    {
        foreach (BufferNode item in repBuffer)
        {
            item.time += item.simTime;
            item.factor += item.simValue;
            item.simValue = 0;
            item.simTime = 0;
        }
    }

    

    /// <summary>
    /// A shared node is merged into every node of the same type and skin, whatever the owner. A
    /// node that is not shared, or that finds no match, is appended to the list.
    /// </summary>
    public static void PushToBuffer(List<BufferNode> list, BufferNode element)
    {

        // 如果是再次释放后，对象不需要重新移动，只需要修改时间就可以了

        bool handled = false;

        if (element.shareBuffer)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                BufferNode item = list[i];
                if (item.type == element.type && item.skinName == element.skinName)
                {
                    handled = true;
                    item.time += element.time;
                    if (element.isAddData)
                        item.factor += element.factor;
                }
            }
        }
        if (!handled)
            list.Add(element);
    }

    /// <summary>
    /// Advances every node by one tick and returns the removed nodes through removes. Removal is
    /// done after the scan so that the list is not changed while it is being indexed.
    /// </summary>
    public static void BufferTimer(List<BufferNode> list, out List<BufferNode> removes)
    {
        removes = new List<BufferNode>();
        bool markOne = false;
        for (int i = 0; i < list.Count; ++i)
        {
            BufferNode item = list[i];
            item.simTime = 0;
            item.simValue = 0;
            // After one node reports a dead target, later nodes are not ticked and are all added
            // to removes, as is the node that reported.
            if (markOne == false)
            {
                if (item.UpdateTimer( item.time - 1))
                {
                    markOne = true;
                }
                else
                {
                    if (item.time <= 0)
                    {
                        removes.Add(list[i]);
                    }
                    continue;
                }
            }
            removes.Add(list[i]);
        }
        foreach (BufferNode item in removes)
        {
            list.Remove(item);
        }
    }

    /// <summary>
    /// 返回第一个buffer
    /// </summary>
    /// <param name="atker"></param>
    /// <param name="type"></param>
    /// <param name="list"></param>
    /// <returns></returns>
    public static BufferNode GetBufferBy(JalralinBtModule atker, JalralinBuffer.Type type, List<BufferNode> list)
    {
        // Only type is compared, and the first match in list order is returned, or null if none
        // matches.
        for (int i = 0; i < list.Count; i++)
        {
            BufferNode item = list[i];
            if (item.type == type)
            {
                return item;
            }
        }
        return null;
    }


    /// <summary>
    /// 删除自己id的buffer
    /// </summary>
    /// <param name="atker"></param>
    /// <param name="list"></param>
    public static void RemoveBufferBy(JalralinBtModule atker, List<BufferNode> list)
    {
        // Matches are collected first and then removed, because removing them inside the indexed
        // loop would skip elements.
        List<BufferNode> newList = new List<BufferNode>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].atker == atker)
                newList.Add(list[i]);
        }
        foreach (BufferNode item in newList)
        {
            list.Remove(item);
        }
    }

    public static void RemoveBufferBy(JalralinBuffer.Type type,List<BufferNode> list)
    {
        // Removes every node of the given type, whoever owns it.
        List<BufferNode> newList = new List<BufferNode>();
        for (int i =0;i<list.Count;i++)
        {
            BufferNode item = list[i];
            if (item.type == type)
            {
                newList.Add(list[i]);
            }
        }
        foreach(BufferNode item in newList)
        {
            list.Remove(item);
        }
    }

}
