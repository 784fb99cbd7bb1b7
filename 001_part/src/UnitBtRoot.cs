/*
 * Keeps the runtime battle state of one unit: power, life and magic, the unit's own buffers, the
 * hit nodes it takes part in, and the control links it holds or is under. Init stores the HeroPm
 * config, and every member that reads baseP depends on that call coming first. Most stat
 * properties are worked out again on each read. They start from the config value, then add the
 * factors of one or two buffer types from the unit's own buffer list and from the buffers carried
 * by each HitNode in activeHits. MakeHitNode registers a hit on both units and ClearTmpHit
 * unregisters it. Magic builds up through AddExMagic and is spent by UseMagic. Control links are
 * paired across ctrlBuffer and beCtrlBuffer and pruned by BreakCtrl, BreakBeCtrl and
 * CheckCtrlLink.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitBtRoot
{
    /// <summary>
    /// Scratch set for curHitLife so that a HitNode listed more than once in activeHits is counted
    /// only once. It is cleared at the end of every read.
    /// </summary>
    private Dictionary<HitNode, bool> tmpDic = new Dictionary<HitNode, bool>();
    public int power;
    /// <summary>
    /// Stored life without pending hit changes; curHitLife adds those on top of it.
    /// </summary>
    public int life;
    public int magic;

    //global attacker info
    public AttackNode attackNode = new AttackNode();
    /// <summary>
    /// Buffers on this unit. Most stat properties scan this list, and several of them skip the
    /// beAtker check for it.
    /// </summary>
    public List<BufferNode> buffer = new List<BufferNode>();
    /// <summary>
    /// Links in which this unit is the controller. CheckCtrlLink drops those whose target has left
    /// the skill's target offsets.
    /// </summary>
    public List<CtrlSk> ctrlBuffer = new List<CtrlSk>();
    /// <summary>
    /// Links in which this unit is the one being controlled; Sleep, HaveCtrlState and CheckCtrlLink
    /// read it.
    /// </summary>
    public List<CtrlSk> beCtrlBuffer = new List<CtrlSk>();
    public List<CtrlSk> breakCtrlBuffer = new List<CtrlSk>();
    /// <summary>
    /// Hits this unit takes part in as attacker or target. A hit between two different units is
    /// listed on both of them.
    /// </summary>
    protected List<HitNode> activeHits = new List<HitNode>();

    //global config
    private HeroPm baseP;
    public HeroPm BaseP
    {
        get { return baseP; }
    }

    public HeroSkillPm skP;

    public JalralinSkSwitch skSwitch;
    public List<HeroSkillPm> skLists;
    public JalralinBtLogicCharactor body;
    /// <summary>
    /// Sets power from the config and fills magic to its initial value. It does not set life.
    /// </summary>
    public virtual void Init(HeroPm baseCfg)
    {
        baseP = baseCfg;
        power = baseP.power();
        magic = baseP.initMagic;
    }

    /// <summary>
    /// After buffer is set to null, any stat property that reads buffer.Count must not be called on
    /// this unit.
    /// </summary>
    public virtual void OnDestroy()
    {
        body = null;
        buffer = null;
    }

    public virtual void ClearTmpHit()
    {
        // Always takes index 0 until the list is empty. Each pass removes the node from its
        // attacker's list and from this list. When this unit is the attacker, the first Remove
        // already shrinks this list, and the second then finds nothing, which is a no-op. A target
        // unit other than this one keeps its entry.
        while(activeHits.Count > 0)
        {
            HitNode node = activeHits[0];
            node.atker.activeHits.Remove(node);
            activeHits.Remove(node);
        }
    }

    public static HitNode MakeHitNode(JalralinBtModule atker, JalralinBtModule beAtker, bool simulate, DmFlag dmFlag)
    {
        // The node comes from the shared pool, so every field this method relies on is set
        // explicitly here.
        HitNode node = HitNodePool.shared.Make();

        node.simulate = simulate;
        node.beAtker = beAtker;
        node.atker = atker;
        // Records the target's position at the moment the hit is made.
        node.orgPt = beAtker.body.unitPos;
        node.flag = dmFlag;
        node.skIdx = atker.choseSkIdx;
        // Simulated hits bump useCout.
        if (simulate == true)
        {
            node.useCout++;
        }

        // A self-hit is added only once, through the target list below, so the unit's list does
        // not hold it twice.
        if (atker != beAtker)
        {
            atker.activeHits.Add(node);
        }

        beAtker.activeHits.Add(node);
        
        return node;
    }
#region magic
    public bool canPlayExSkill
    {
        // Needs exact equality. AddExMagic clamps at maxMagic, so a full bar always lands exactly
        // on it.
        get { return this.magic == baseP.maxMagic; }
    }

    public delegate void FullMagicMsg();
    public void AddExMagic(FullMagicMsg delMsg)
    {
        // Example: maxMagic 100, ofMagic 30, magic 80 gives 110, which is clamped to 100, and
        // delMsg fires. A later call leaves magic at 100 and fires delMsg again, because the check
        // is run after every add.
        magic += baseP.ofMagic;
        if(magic > baseP.maxMagic)
        {
            magic = baseP.maxMagic;
        }

        if(this.magic == baseP.maxMagic)
        {
            delMsg();
        }
    }

    public bool UseMagic()
    {
        // Spending resets magic to 0. A partial bar returns false and leaves magic unchanged.
        if(canPlayExSkill && magic == baseP.maxMagic)
        {
            magic = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The only way to fill the bar without going through ofMagic steps. It is protected, so it is
    /// for subclasses.
    /// </summary>
    protected virtual void SetMagicToMax()
    {
        magic = baseP.maxMagic;
    }

    public float PerMagic()
    {
        // Fraction of the bar, for example 40 of 100 gives 0.4. The division is done in float, so
        // maxMagic 0 yields NaN or Infinity instead of throwing.
        return magic * 1.0f / baseP.maxMagic;
    }
#endregion

    //BufferEffect
    //active factor

    public int curHitLife
    {
        get
        {
            // Starts from stored life and adds each hit's pending hp for this unit: beAtkHp when
            // it is the target, atkHp when it is the attacker, and both for a self-hit. Example:
            // life 500 and one hit as target with beAtkHp -120 gives 380.
            int temp = this.life;
            foreach (HitNode node in this.activeHits)
            {
                if (this.tmpDic.ContainsKey(node))
                    continue;
                if (node.beAtker == this)
                {
                    temp += node.beAtkHp;
                }
                if (node.atker == this)
                {
                    temp += node.atkHp;
                }

                this.tmpDic.Add(node, true);
            }

            this.tmpDic.Clear();
            return temp;
        }
    }
    public int DmSpeed
    {
        get
        {
            // factorA1 collects percentage speed (kBf_SPP) and factorP starts at the config
            // dmSpeed and collects flat speed (kBf_SP). Only buffers whose beAtker is this unit
            // count, in both sources.
            float factorA1 = 0;
            float factorP = baseP.dmSpeed;

            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.beAtker == this)
                {
                    if (node.type == JalralinBuffer.Type.kBf_SPP)
                    {
                        factorA1 += node.factor;
                    }
                    if (node.type == JalralinBuffer.Type.kBf_SP)
                    {
                        factorP += node.factor;
                    }
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_SPP)
                        {
                            factorA1 += b_node.factor;
                        }
                        if (b_node.type == JalralinBuffer.Type.kBf_SP)
                        {
                            factorP += b_node.factor;
                        }
                    }
                }
            }

            // The percentage scales base plus flat. Example: dmSpeed 100, SP +20, SPP 0.1 gives
            // 120 + 12 = 132, then truncated to int.
            return (int)((factorP) + ((factorP) * factorA1));
        }
    }
    public int moveType
    {
        get { return baseP.moveType; }
    }

    public int moveStep
    {
        get { return baseP.moveStep; }
    }

    public float Mfys
    {
        // No config base, so the result is 0 with no buffers. From hits it counts all FSYS buffers
        // on hits where this unit is the target, without checking each buffer's beAtker. From the
        // unit's own list it counts every FSYS buffer.
        get
        {
            float factorB1 = 0;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_FSYS)
                {
                    factorB1 += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                if (node.beAtker == this)
                {
                    foreach (BufferNode b_node in node.buffer)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_FSYS)
                        {
                            factorB1 += b_node.factor;
                        }
                    }
                }
            }
            return factorB1;
        }
    }
    //减伤
    public float Wlys
    {
        get
        {
            // Also starts from 0 rather than a config value. Own buffers count regardless of
            // beAtker, while hit buffers count only when aimed at this unit.
            float factorA2 = 0;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_WLYS)
                {
                    factorA2 += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_WLYS)
                        {
                            factorA2 += b_node.factor;
                        }
                    }
                }
            }
            return factorA2;
        }
    }

    public int Wlfs
    {
        get
        {
            // Summed as float and truncated once at the end, for example 10 + 2.7 gives 12.
            float p = baseP.wlfs;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_WLFS)
                {
                    p += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_WLFS)
                        {
                            p += b_node.factor;
                        }
                    }
                }
            }

            return (int)p;
        }
    }

    public float WlfsP
    {
        get
        {
            // Config percentage plus kBf_WLFSP factors. Own buffers are not filtered by beAtker.
            float factorA1 = baseP.wlfsP;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_WLFSP)
                {
                    factorA1 += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_WLFSP)
                        {
                            factorA1 += b_node.factor;
                        }
                    }
                }
            }

            return factorA1;
        }
    }

    public float TrueDm
    {
        // Config value only; buffers do not change it.
        get { return baseP.trueDm; }
    }

    public float FsfsP
    {
        get
        {
            // Config value plus kBf_FSFSP factors, from own buffers and from hit buffers aimed at
            // this unit.
            float factorA1 = baseP.fsfsP;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_FSFSP)
                {
                    factorA1 += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_FSFSP)
                        {
                            factorA1 += b_node.factor;
                        }
                    }
                }
            }

            return factorA1;
        }
    }

    public float BjP
    {
        get
        {
            // Config value plus kBf_BJP factors, using the same two sources as the other stat
            // properties.
            float factor = baseP.bjP;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_BJP)
                {
                    factor += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_BJP)
                        {
                            factor += b_node.factor;
                        }
                    }
                }
            }

            return factor;
        }
    }

    public float BjSX
    {
        get
        {
            // Config value plus kBf_BJSX factors.
            float factor = baseP.bjsx;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_BJSX)
                {
                    factor += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_BJSX)
                        {
                            factor += b_node.factor;
                        }
                    }
                }
            }

            return factor;
        }
    }

    public int maxLife
    {
        get
        {
            // a1 collects percentage life (kBf_HPP) and p collects flat life (kBf_HP) on top of
            // the config life. The two types are exclusive per buffer because of the else-if.
            float a1 = 0;
            float p = baseP.life;

            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_HPP)
                {
                    a1 += node.factor;
                }
                else if (node.type == JalralinBuffer.Type.kBf_HP)
                {
                    p += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_HPP)
                        {
                            a1 += b_node.factor;
                        }
                        else if (b_node.type == JalralinBuffer.Type.kBf_HP)
                        {
                            p += b_node.factor;
                        }
                    }
                }
            }

            // The percentage scales base plus flat. Example: life 1000, HP +200, HPP 0.1 gives
            // 1200 + 120 = 1320.
            return (int)((p) + ((p) * a1));
        }
    }

    public int Pj
    {
        get
        {
            // Read as the attacker's flat reduction in HjDef. The float sum is truncated once at
            // the end.
            float factor = baseP.pj;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_PJ)
                {
                    factor += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_PJ)
                        {
                            factor += b_node.factor;
                        }
                    }
                }
            }

            return (int)factor;
        }
    }

    public float PjP
    {
        get
        {
            // Read as the attacker's percentage reduction in HjDef, which caps it at 1.
            float factor = baseP.pjP;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_PJP)
                {
                    factor += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_PJP)
                        {
                            factor += b_node.factor;
                        }
                    }
                }
            }

            return factor;
        }
    }

    public int Fsct
    {
        get
        {
            // Each buffer factor is cast to int before it is added, so fractions are dropped per
            // buffer: base 10 with two buffers of 1.6 gives 12, not 13. MkDef reads this as the
            // attacker's flat reduction.
            int factor = baseP.fsct;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_FSCT)
                {
                    factor += (int)node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_FSCT)
                        {
                            factor += (int)b_node.factor;
                        }
                    }
                }
            }

            return factor;
        }
    }

    public float FsctP
    {
        get
        {
            // Read as the attacker's percentage reduction in MkDef, which caps it at 1.
            float factor = baseP.fsctP;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_FSCTP)
                {
                    factor += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_FSCTP)
                        {
                            factor += b_node.factor;
                        }
                    }
                }
            }

            return factor;
        }
    }

    public float R
    {
        get
        {
            // Config rP plus kBf_R factors.
            float factor = baseP.rP;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_R)
                {
                    factor += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_R)
                        {
                            factor += b_node.factor;
                        }
                    }
                }
            }

            return factor;
        }
    }

    public int Wlms
    {
        get
        {
            // Flat value from config wlms plus kBf_WLMS factors, truncated to int once at the end.
            float p = baseP.wlms;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_WLMS)
                {
                    p += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_WLMS)
                        {
                            p += b_node.factor;
                        }
                    }
                }
            }

            return (int)p;
        }
    }

    public float WlmsP
    {
        get
        {
            // Config wlmsP plus kBf_WLMSP factors.
            float factor = baseP.wlmsP;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_WLMSP)
                {
                    factor += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_WLMSP)
                        {
                            factor += b_node.factor;
                        }
                    }
                }
            }

            return factor;
        }
    }

    public int Fsms
    {
        get
        {
            // Flat value from config fsms plus kBf_FSMS factors, truncated once at the end.
            float p = baseP.fsms;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_FSMS)
                {
                    p += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_FSMS)
                        {
                            p += b_node.factor;
                        }
                    }
                }
            }

            return (int)p;
        }
    }

    public float FsmsP
    {
        get
        {
            // Config fsmsP plus kBf_FSMSP factors.
            float factor = baseP.fsmsP;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_FSMSP)
                {
                    factor += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_FSMSP)
                        {
                            factor += b_node.factor;
                        }
                    }
                }
            }

            return factor;
        }
    }

    public float WlxxP
    {
        get
        {
            float factor = baseP.wlxxP;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_WLXXP)
                {
                    // Unlike most properties here, own buffers also count only when aimed at this
                    // unit.
                    if (node.beAtker == this)
                    {
                        factor += node.factor;
                    }
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_WLXXP)
                        {
                            factor += b_node.factor;
                        }
                    }
                }
            }

            return factor;
        }
    }

    public int Wlxx
    {
        get
        {
            // Config value only, with no buffer contribution.
            int factor = baseP.wlxx;
            return factor;
        }
    }

    public float FsxxP
    {
        get
        {
            float factor = baseP.fsxxP;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                // Adds factors of type kBf_FSXX to the config fsxxP.
                if (node.type == JalralinBuffer.Type.kBf_FSXX)
                {
                    factor += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_FSXX)
                        {
                            factor += b_node.factor;
                        }
                    }
                }
            }

            return factor;
        }
    }

    public int Fsxx
    {
        get
        {
            // Config value only, with no buffer contribution.
            int factor = baseP.fsxx;
            return factor;
        }
    }

    public int Wl
    {
        get
        {
            float p = baseP.wl ;
            float factorA1 = 0;
            float factorA2 = 0;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_WLP)
                {
                    factorA1 += node.factor;
                }
                else if (node.type == JalralinBuffer.Type.kBf_WL)
                {
                    factorA2 += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_WLP)
                        {
                            factorA1 += b_node.factor;
                        }
                        else if (b_node.type == JalralinBuffer.Type.kBf_WL)
                        {
                            factorA2 += b_node.factor;
                        }
                    }
                }
            }

            // Here the percentage scales only the config base, not the flat bonus. Example: wl
            // 100, WL +20, WLP 0.5 gives 100 + 20 + 50 = 170. maxLife works differently.
            return (int)(p + factorA2 + (p * factorA1));
        }
    }

    public int FS
    {
        get
        {
            float p = baseP.fs * 1.0f;
            float factorA1 = 0;
            float factorA2 = 0;
            for (int i = 0; i < this.buffer.Count; i++)
            {
                BufferNode node = this.buffer[i];
                if (node.type == JalralinBuffer.Type.kBf_FSP)
                {
                    factorA1 += node.factor;
                }
                else if (node.type == JalralinBuffer.Type.kBf_FS)
                {
                    factorA2 += node.factor;
                }
            }

            foreach (HitNode node in this.activeHits)
            {
                foreach (BufferNode b_node in node.buffer)
                {
                    if (b_node.beAtker == this)
                    {
                        if (b_node.type == JalralinBuffer.Type.kBf_FSP)
                        {
                            factorA1 += b_node.factor;
                        }
                        else if (b_node.type == JalralinBuffer.Type.kBf_FS)
                        {
                            factorA2 += b_node.factor;
                        }
                    }
                }
            }

            // Same formula as Wl: base + flat + base × percentage. Example: fs 80, FS +10, FSP
            // 0.25 gives 110.
            return (int)(p + factorA2 + (p * factorA1));
        }
    }

    public int MkDef(JalralinBtModule attacker, out float ctP)
    {
        // Builds this unit's raw mk from config, flat kBf_MK and percentage kBf_MKP, then lowers
        // it by the attacker's Fsct and FsctP. ctP receives the amount taken away.
        float dm = baseP.mk;
        float factorA1 = 0;
        float factorA2 = 0;
        for (int i = 0; i < this.buffer.Count; i++)
        {
            BufferNode node = this.buffer[i];
            if (node.type == JalralinBuffer.Type.kBf_MKP)
            {
                factorA1 += node.factor;
            }
            else if (node.type == JalralinBuffer.Type.kBf_MK)
            {
                factorA2 += node.factor;
            }
        }

        foreach (HitNode node in this.activeHits)
        {
            foreach (BufferNode b_node in node.buffer)
            {
                if (b_node.beAtker == this)
                {
                    if (b_node.type == JalralinBuffer.Type.kBf_MKP)
                    {
                        factorA1 += b_node.factor;
                    }
                    else if (b_node.type == JalralinBuffer.Type.kBf_MK)
                    {
                        factorA2 += b_node.factor;
                    }
                }
            }
        }

        float raw = (dm + factorA2 + (dm * factorA1));
        // A null attacker means no reduction, so delDm equals raw and ctP is 0.
        float delDm = raw - (attacker == null ? 0 : attacker.Fsct);
        if (delDm < 0)
        {
            delDm = 0;
        }
        else
        {
            // The percentage is capped at 1, so it can at most remove all that is left. Example:
            // mk 200, MKP 0.5 gives raw 300. Attacker Fsct 50 leaves 250, and FsctP 0.2 leaves
            // 200. The method returns 200 and ctP is 100.
            float attkerP = attacker == null ? 0 : (attacker.FsctP);
            if (attkerP > 1)
            {
                attkerP = 1;
            }
            delDm = (delDm * ((1 - attkerP)));
        }

        if (delDm < 0)
        {
            delDm = 0;
        }

        // ctP is computed from the float delDm before the int truncation in the return.
        ctP = raw - delDm;
        return (int)delDm;
    }

    public int HjDef(JalralinBtModule attacker, out float pjP)
    {
        // Mirrors MkDef for hj: raw from config, flat kBf_HJ and percentage kBf_HJP, reduced by
        // the attacker's Pj and then by PjP capped at 1.
        float dm = baseP.hj;
        float factorA1 = 0;
        float factorA2 = 0;
        for (int i = 0; i < this.buffer.Count; i++)
        {
            BufferNode node = this.buffer[i];
            if (node.type == JalralinBuffer.Type.kBf_HJP)
            {
                factorA1 += node.factor;
            }
            else if (node.type == JalralinBuffer.Type.kBf_HJ)
            {
                factorA2 += node.factor;
            }
        }

        foreach (HitNode node in this.activeHits)
        {
            foreach (BufferNode b_node in node.buffer)
            {
                if (b_node.beAtker == this)
                {
                    if (b_node.type == JalralinBuffer.Type.kBf_HJP)
                    {
                        factorA1 += b_node.factor;
                    }
                    else if (b_node.type == JalralinBuffer.Type.kBf_HJ)
                    {
                        factorA2 += b_node.factor;
                    }
                }
            }
        }

        float raw = (dm + factorA2 + (dm * factorA1));
        // Example: raw 150 and attacker Pj 200 gives a negative value, which is clamped to 0, so
        // pjP is the whole 150.
        float delDm = raw - (attacker == null ? 0 : attacker.Pj);
        if (delDm < 0)
        {
            delDm = 0;
        }
        else
        {
            float attkerP = attacker == null ? 0 : (attacker.PjP);
            if (attkerP > 1)
            {
                attkerP = 1;
            }
            delDm = (delDm * ((1 - attkerP)));
        }

        if (delDm < 0)
        {
            delDm = 0;
        }

        pjP = raw - delDm;

        return (int)delDm;
    }

    public int Zl(int mf)
    {
        // mf is the incoming amount. factorP starts at the config zlP and collects kBf_ZLP, while
        // factorA2 starts at mf and collects flat kBf_ZL.
        float factorP = baseP.zlP ;
        float factorA2 = mf;

        for (int i = 0; i < this.buffer.Count; i++)
        {
            BufferNode node = this.buffer[i];
            if (node.type == JalralinBuffer.Type.kBf_ZLP)
            {
                factorP += node.factor;
            }
            else if (node.type == JalralinBuffer.Type.kBf_ZL)
            {
                factorA2 += node.factor;
            }
        }

        foreach (HitNode node in this.activeHits)
        {
            foreach (BufferNode b_node in node.buffer)
            {
                if (b_node.beAtker == this)
                {
                    if (b_node.type == JalralinBuffer.Type.kBf_ZLP)
                    {
                        factorP += b_node.factor;
                    }
                    else if (b_node.type == JalralinBuffer.Type.kBf_ZL)
                    {
                        factorA2 += b_node.factor;
                    }
                }
            }
        }

        // The percentage scales mf plus flat. Example: mf 100, zlP 0.2, ZL +10 gives 110 + 22 =
        // 132.
        return (int)(factorA2 + (factorA2 * factorP));
    }

    public float Zs(int zl)
    {
        // Both factors start at 0, so with no kBf_ZS or kBf_ZSP buffers the result is zl
        // unchanged.
        float factorA1 = 0;
        float factorP = 0;

        for (int i = 0; i < this.buffer.Count; i++)
        {
            BufferNode node = this.buffer[i];
            if (node.type == JalralinBuffer.Type.kBf_ZS)
            {
                factorA1 += node.factor;
            }
            else if (node.type == JalralinBuffer.Type.kBf_ZSP)
            {
                factorP += node.factor;
            }
        }

        foreach (HitNode node in this.activeHits)
        {
            foreach (BufferNode b_node in node.buffer)
            {
                if (b_node.beAtker == this)
                {
                    if (b_node.type == JalralinBuffer.Type.kBf_ZS)
                    {
                        factorA1 += b_node.factor;
                    }
                    else if (b_node.type == JalralinBuffer.Type.kBf_ZSP)
                    {
                        factorP += b_node.factor;
                    }
                }
            }
        }

        // Example: zl 100, ZS +5, ZSP 0.1 gives 100 + 5 + 10 = 115. The result stays float.
        return (zl + factorA1 + (zl * factorP));
    }

    //1持续疼晕眠状态 2回合开始施加的昏睡状态
    public byte Sleep()
    {
        // Checked in order, and the first match returns. A kBf_Sleep buffer aimed at this unit, in
        // its own list or on a hit, gives 1 before any control link is looked at. A CtrlBF_Sleep
        // link in beCtrlBuffer gives 2, and otherwise the result is 0. CheckCtrlLink treats any
        // non-zero value as asleep.
        for (int i = 0; i < this.buffer.Count; i++)
        {
            BufferNode node = this.buffer[i];
            if (node.beAtker == this)
            {
                if (node.type == JalralinBuffer.Type.kBf_Sleep)
                {
                    return 1;
                }
            }
        }

        foreach (HitNode node in this.activeHits)
        {
            foreach (BufferNode b_node in node.buffer)
            {
                if (b_node.beAtker == this)
                {
                    if (b_node.type == JalralinBuffer.Type.kBf_Sleep)
                    {
                        return 1;
                    }
                }
            }
        }

        foreach (CtrlSk node in this.beCtrlBuffer)
        {
            if (node.type == CtrlSk.CtrlBfFlag.CtrlBF_Sleep)
            {
                return 2;
            }
        }

        return 0;
    }

    public bool LimitMove()
    {
        // Own buffers count regardless of beAtker, while hit buffers count only when aimed at this
        // unit.
        for (int i = 0; i < this.buffer.Count; i++)
        {
            BufferNode node = this.buffer[i];
            if (node.type == JalralinBuffer.Type.kBf_LimiMove)
            {
                return true;
            }
        }

        foreach (HitNode node in this.activeHits)
        {
            foreach (BufferNode b_node in node.buffer)
            {
                if (b_node.beAtker == this)
                {
                    if (b_node.type == JalralinBuffer.Type.kBf_LimiMove)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void BreakCtrl(bool cleanParticles)
    {
        // Each controlled unit loses the link from both of its lists. Particles are freed on both
        // sides only when asked.
        foreach (CtrlSk node in this.ctrlBuffer)
        {
            node.beCtrler.beCtrlBuffer.Remove(node);
            node.beCtrler.ctrlBuffer.Remove(node);

            if (cleanParticles == true)
            {
                node.ctrler.body.FreeCtrlParticles(node);
                node.beCtrler.body.FreeBeCtrlParticles(node);
            }
        }
        // The list is cleared after the loop, because removing from it while the foreach is
        // enumerating it would throw.
        this.ctrlBuffer.Clear();
    }

    public void BreakBeCtrl(bool cleanParticles)
    {
        // The mirror of BreakCtrl: each controller loses the link from its ctrlBuffer. Particles
        // are freed before that removal.
        foreach (CtrlSk node in this.beCtrlBuffer)
        {
            if (cleanParticles == true)
            {
                node.ctrler.body.FreeCtrlParticles(node);
                node.beCtrler.body.FreeBeCtrlParticles(node);
            }

            node.ctrler.ctrlBuffer.Remove(node);
        }
        this.beCtrlBuffer.Clear();
    }

    public void CheckCtrlLink(HitNode hitNode)
    {
        // Links to drop are appended to the hit's own list, which is not cleared here. Anything it
        // already holds is unlinked again below, and List.Remove on an absent entry is a no-op.
        List<CtrlSk> theRemove = hitNode.breakCtrlBuffer;

        UnitPt myPos = this.body.unitPos;
        // While asleep, no target is searched, so every link this unit controls is dropped.
        bool simulate = this.Sleep() != 0;

        foreach (CtrlSk node in this.ctrlBuffer)
        {
            UnitPt ctrlPos = node.beCtrler.body.unitPos;

            bool findTg = false;
            if (simulate == false && this.skP.tgPos != null)
            {
                foreach (UnitPt tgPt in this.skP.tgPos)
                {
                    // X offsets are mirrored for camp sides other than 0. Example: myPos (2,1),
                    // camp side 1, tgPt (1,0) gives an expected point of (1,1).
                    int factor = (this.body.CampSide == 0) ? 1 : -1;
                    if (tgPt.x * factor + myPos.x == ctrlPos.x && tgPt.y + myPos.y == ctrlPos.y)
                    {
                        findTg = true;
                        break;
                    }
                }
            }
            if (findTg == false)
            {
                theRemove.Add(node);
            }
        }

        foreach (CtrlSk node in this.beCtrlBuffer)
        {
            // Each controller judges its own link with the same position test, but without the
            // sleep check.
            if (node.ctrler.CheckCtrlState(node) == true)
            {
                theRemove.Add(node);
            }
        }

        // Unlinking is done only after both loops, so neither enumerated list changes during its
        // foreach.
        foreach (CtrlSk node in theRemove)
        {
            node.beCtrler.beCtrlBuffer.Remove(node);
            node.ctrler.ctrlBuffer.Remove(node);
        }
    }

    protected bool CheckCtrlState(CtrlSk ctrlNode)
    {
        // Returns true when the controlled unit is no longer at any of this unit's current skill
        // target offsets, or when the skill has no tgPos. true means the link should break.
        UnitPt myPos = this.body.unitPos;
        UnitPt ctrlPos = ctrlNode.beCtrler.body.unitPos;

        bool findTg = false;
        if (this.skP.tgPos != null)
        {
            foreach (UnitPt tgPt in this.skP.tgPos)
            {
                int factor = (this.body.CampSide == 0) ? 1 : -1;
                if (tgPt.x * factor + myPos.x == ctrlPos.x && tgPt.y + myPos.y == ctrlPos.y)
                {
                    findTg = true;
                    break;
                }
            }
        }
        if (findTg == false)
        {
            return true;
        }
        return false;
    }

    public CtrlSk HaveCtrlState(CtrlSk.CtrlBfFlag type)
    {
        // Returns the first matching link only; null when this unit is under no control of that
        // type.
        foreach (CtrlSk node in this.beCtrlBuffer)
        {
            if (node.type == type)
            {
                return node;
            }
        }

        return null;
    }

    public int IsCanMissSk(int SkId, int BuffId)
    {
        // The first kBf_Mis buffer in the unit's own list wins, whatever its beAtker, and its
        // factor is returned truncated. Next come hit buffers aimed at this unit, then the skill's
        // misSk entries, and -1 when nothing matches.
        for (int i = 0; i < this.buffer.Count; i++)
        {
            BufferNode node = this.buffer[i];
            if (node.type == JalralinBuffer.Type.kBf_Mis)
            {
                return (int)node.factor;
            }
        }

        foreach (HitNode node in this.activeHits)
        {
            foreach (BufferNode b_node in node.buffer)
            {
                if (b_node.beAtker == this)
                {
                    if (b_node.type == JalralinBuffer.Type.kBf_Mis)
                    {
                        return (int)b_node.factor;
                    }
                }
            }
        }

        if (this.skP.misSk != null)
        {
            foreach (int node in this.skP.misSk)
            {
                // The entry's last two digits must equal SkId. Entries over 100 must also have
                // node / 100 equal to BuffId, and that quotient is returned. Example: entry 305
                // with SkId 5 and BuffId 3 returns 3, while entry 7 with SkId 7 returns 7. Entry
                // 100 matches SkId 0 and is returned as 100.
                if (node % 100 == SkId)
                {
                    if (node > 100)
                    {
                        if (node / 100 == BuffId)
                        {
                            return (node / 100);
                        }
                    }
                    else
                    {
                        return node;
                    }
                }
            }
        }
        return -1;
    }
    public bool IsCanMumSk(int SkId)
    {
        // The id is compared as a float with the kBf_Mis factors. Own buffers count regardless of
        // beAtker, while hit buffers count only when aimed at this unit.
        float kid = SkId;
        for (int i = 0; i < this.buffer.Count; i++)
        {
            BufferNode node = this.buffer[i];
            if (node.type == JalralinBuffer.Type.kBf_Mis)
            {
                if (node.factor == kid)
                    return true;
            }
        }

        foreach (HitNode node in this.activeHits)
        {
            foreach (BufferNode b_node in node.buffer)
            {
                if (b_node.beAtker == this)
                {
                    if (b_node.type == JalralinBuffer.Type.kBf_Mis)
                    {
                        if (b_node.factor == kid)
                            return true;
                    }
                }
            }
        }
    
        return false;
    }
    public string RoleName
    {
        get { return this.baseP.roleName; }
    }

    public int StatiGMID {
        get { return this.baseP.staticGMID; }
    }
    
    public void Reset()
    {
        // Clears only the body's attacked flag; stats, buffers and links are left as they are.
        body.isAttacked = false;
    }
}
