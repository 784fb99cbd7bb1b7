/*
 * Holds the start-up settings for one battle unit, such as its ids, levels, board point, side,
 * config and skill lists, and can copy them or join them into one "$$"-separated string.
 */
using UnityEngine;
using System.Collections.Generic;
using static JalralinCharacotrModel;
public class RoleInitNode
{
    public List<JalralinCharacotrModel.AdornType> states;

    public int gmId;
    public string name;
    public int lv;
    public int pj;
    public int star;
    public UnitPt pt;
    public int playerSide;
    public byte campeIdx;
    public HeroPm dataP;
    public JalralinSkSwitch skSwitch;
    public List<HeroSkillPm> skLists;
    public List<string> _initParticle;
    public int TDMoveDistance;
    public RoleInitNode()
    {
    }

    /// <summary>
    /// Copies baseD field by field. The skill and particle lists are shared with baseD, not cloned.
    /// states and pt are not copied and keep their defaults.
    /// </summary>
    public RoleInitNode(RoleInitNode baseD)
    {
        this.gmId = baseD.gmId;
        this.name = baseD.name;
        this.lv = baseD.lv;
        this.pj = baseD.pj;
        this.star = baseD.star;
        this.playerSide = baseD.playerSide;
        this.campeIdx = baseD.campeIdx;
        this.dataP = baseD.dataP;
        this.skLists = baseD.skLists;
        this.skSwitch = baseD.skSwitch;
        this._initParticle = baseD._initParticle;
        this.TDMoveDistance = baseD.TDMoveDistance;
    }

    public override string ToString()
    {
        // The order is gmId, name, lv, pj, star, pt.x, pt.y, playerSide, campeIdx, then dataP's
        // own text, with "$$" between each pair.
        string s = "" + gmId + "$$" + name + "$$"
            + lv + "$$" + pj + "$$" + star + "$$" + pt.x + "$$"
            + pt.y + "$$" + playerSide + "$$" + campeIdx + "$$" + dataP.ToString();
        return s;
    }
}
