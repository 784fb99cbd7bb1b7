/*
 * Plans a side's moves in a turn-based grid battle by placing heroes on candidate tiles and
 * scoring the resulting board. Start runs ThinkStart on a Loom thread: lowAI picks up to the
 * side's magic count of heroes one at a time, using LayerMovePower's layered look-ahead to choose
 * each tile, and ThinkFinish hands the AIMoveNode list to the callback on the main thread.
 * StartOneHero runs the same look-ahead for one hero as a hint and restarts when a newer request
 * arrives. Each trial moves a hero with SetUnitPos and scores all heroes through HerosWeight and
 * HeroPower. The trial code then puts the hero back and brackets these trials with
 * AIBackUpLinkPosBuffer and GetBackCtrlBuffer. LogicYXHW and LogicGH use the same scoring to test
 * relocating magic targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;




public class JalralinAILogicNode
{
    /// <summary>
    /// Receives the planned moves, one AIMoveNode per moved hero, in selection order.
    /// </summary>
    public delegate void Finish(List<AIMoveNode> r);
    public delegate void AdviceFinish(JalralinBtLogicCharactor c, UnitPt r);

    protected JalralinBattleCtrl ctrl;
    /// <summary>
    /// Side being planned for; side 0 reads its heroes from units[2], other sides from
    /// units[playSide]. HerosWeight counts heroes of this camp as positive and all others as
    /// negative.
    /// </summary>
    protected int playSide;
    protected List<JalralinBtLogicCharactor> selfHeros;
    protected int layerCount;
    protected Finish OnFinish;
    protected bool switchOn;
    /// <summary>
    /// Cleared when ThinkStart finishes; Start launches a planning thread only while it is false.
    /// </summary>
    public bool isWorking;
    protected MapNav map;

    public JalralinAILogicNode()
    {

    }




    /// <summary>
    /// Must run before Start or StartOneHero, since the planning code reads ctrl for units, heroes
    /// and magic.
    /// </summary>
    public void Init()
    {
        this.ctrl = JalralinBattleCtrl.shared;
        map = JalralinBattleCtrl.shared.mapCtrl;
    }


    /// <summary>
    /// Stores the side and callback, then plans on a Loom single thread; the result arrives through
    /// ThinkFinish.
    /// </summary>
    public void Start(int level, int _playSide, Finish delegateFinish)
    {
        playSide = _playSide;
        OnFinish = delegateFinish;
        this.switchOn = true;
        if (!this.isWorking)
        {
            Loom.StartSingleThread(ThinkStart);
        }
    }

    /// <summary>
    /// Score record for placing a hero on one tile. battlePower is the board score there and
    /// heroPower the hero's own share of it. gropPower is the score summed along its chain of
    /// layers and rootPowerPair the layer-1 tile that chain starts from. parents holds the
    /// previous-layer pairs that can reach this tile.
    /// </summary>
    public class PowerPair
    {
        public int heroPower;
        public int battlePower;
        public int gropPower;
        public UnitPt unitPos;
        public PowerPair rootPowerPair;
        public int layerNum;

        public List<PowerPair> parents;

    }

    /// <summary>
    /// Non-null while a hint search is pending or running; StartOneHero uses that to decide whether
    /// a thread must be started.
    /// </summary>
    protected AdviceHeroNode adviceHero;
    protected class AdviceHeroNode
    {
        public JalralinBtLogicCharactor c;
        public AdviceFinish func;
    }

    /// <summary>
    /// With no hint search pending a thread is started; otherwise the pending node is replaced and
    /// isBreakAdviceAI tells the running pass to discard its result and restart with the newest
    /// hero.
    /// </summary>
    public void StartOneHero(int _playSide, AdviceFinish delegateFunc, JalralinBtLogicCharactor hero)
    {
        this.playSide = _playSide;
        bool isStartThread = this.adviceHero == null;
        this.adviceHero = null;

        this.adviceHero = new AdviceHeroNode();
        this.adviceHero.c = hero;
        this.adviceHero.func = delegateFunc;

        if (isStartThread) { Loom.StartSingleThread(OneHeroTipsAILogic); }
        else { this.isBreakAdviceAI = true;  }
    }


    protected bool isBreakAdviceAI = false;
    protected void OneHeroTipsAILogic()
    {
        // The node is read once so a replacement made by StartOneHero during the search does not
        // mix with this result.
        AdviceHeroNode node = this.adviceHero;
        PowerPair opPair = this.LayerMovePower(node.c);

        Loom.DispatchToMainThread(delegate
        {
            // A newer request arrived during the search: the flag is cleared and the search reruns
            // on the replaced adviceHero instead of reporting.
            if (this.isBreakAdviceAI)
            {
                this.isBreakAdviceAI = false;
                Loom.StartSingleThread(OneHeroTipsAILogic);
                return;
            }
            this.adviceHero = null;
            // opPair is null when the hero has no reachable tile, and then no callback fires.
            if (opPair != null)
            {
                node.func(node.c, opPair.unitPos);
            }
        }, false);
    }





    private int MagicNum() { return ctrl.playerMagic[playSide]; }

    /// <summary>
    /// One planned move: the hero and the tile it should go to.
    /// </summary>
    public class AIMoveNode
    {
        public JalralinBtLogicCharactor hero;
        public UnitPt pos;
        public AIMoveNode parent;
        public AIMoveNode brother;

    }

    public class WeightNode : AIMoveNode
    {
        public int weight;
        public int pathWeight;
        public int heroWeight;
        public int canMoveIdx;
    }

    /// <summary>
    /// The same list instance is cleared by ThinkStart and handed to OnFinish, so a callback
    /// holding it sees it emptied on the next planning run.
    /// </summary>
    protected List<AIMoveNode> rootWeight = new List<AIMoveNode>();


    /// <summary>
    /// Returns without calling OnFinish when either units[0] or units[1] is empty.
    /// </summary>
    private void ThinkStart()
    {
        if (ctrl.units[0].Count == 0 || ctrl.units[1].Count == 0) { return; }
        this.selfHeros = ctrl.units[playSide == 0 ? 2 : playSide];
        this.layerCount = ctrl.playerMagic[playSide];
        this.rootWeight.Clear();
        this.Thinking();
        this.isWorking = false;
    }



    private void Thinking()
    {
        int magic = this.MagicNum();
        this.lowAI(magic);
        this.ThinkFinish();
    }


    /// <summary>
    /// Tries every tile the hero can reach, scoring the board with the hero there and restoring its
    /// position after each try. A pair is made whenever a score ties or beats the best so far, so
    /// the first pair is the first tile and the last holds the top score. The first tile wins if it
    /// already had the top score, otherwise the last top-scoring tile does: scores 5,3,7,7 return
    /// the fourth tile, scores 7,2,7 the first.
    /// </summary>
    private PowerPair HeroPosPower(JalralinBtLogicCharactor hero)
    {
        UnitPt oldPos = hero.unitPos;
        List<UnitPt> indexOfMove = hero.MoveTiles(true, oldPos, hero.btNode.moveType, hero.currMoves);
        PowerPair bestPair = null, pair = null;
        int maxValue = Int32.MinValue;
        hero.btNode.AIBackUpLinkPosBuffer();
        foreach (UnitPt u in indexOfMove)
        {
            hero.SetUnitPos(u);

            int herO = 0;
            int value = this.HerosWeight(hero, out herO, true);
            if (value >= maxValue)
            {
                if (value > maxValue) { maxValue = value; }
                pair = new PowerPair();
                pair.battlePower = value; pair.heroPower = herO;
                pair.unitPos = u; pair.layerNum = 1;
                pair.gropPower = pair.battlePower;
                if (bestPair == null) { bestPair = pair; }
            }
            hero.SetUnitPos(oldPos);
            hero.btNode.GetBackCtrlBuffer();
        }
        if (bestPair.gropPower == pair.gropPower)
        {
            pair = bestPair;
        }
        return pair;
    }
    /// <summary>
    /// Swaps the hero with each other magic target and scores the best tile for both in the swapped
    /// layout. Returns the target whose swap gives the highest gropPower above the hero's current
    /// best, or null when no swap beats it; both positions are restored after each try.
    /// </summary>
    public JalralinBtLogicCharactor LogicYXHW(JalralinBtLogicCharactor hero)
    {
        PowerPair herop = this.HeroPosPower(hero);


        int power = herop.gropPower;
        UnitPt oldpos = hero.unitPos;
        JalralinBtLogicCharactor bestCharacter = null;

        foreach (JalralinBtLogicCharactor other in hero.btNode.magicTg)
        {

            if (other == hero) { continue; }
            UnitPt otherPos = other.unitPos;
            hero.SetUnitPos(otherPos);
            other.SetUnitPos(oldpos);


            PowerPair herorR = this.HeroPosPower(hero);
            PowerPair otherR = this.HeroPosPower(other);
            if (herorR.gropPower > power)
            {
                power = herorR.gropPower;
                bestCharacter = other;
            }
            if (otherR.gropPower > power)
            {
                power = otherR.gropPower;
                bestCharacter = other;
            }
            hero.SetUnitPos(oldpos);
            other.SetUnitPos(otherPos);

        }
        return bestCharacter;

    }

    //put gouhuo out,but in magic circule
    public JalralinBtLogicCharactor LogicGH(JalralinBtLogicCharactor hero)
    {
        PowerPair herop = this.HeroPosPower(hero);


        int power = herop.gropPower;
        UnitPt oldpos = hero.unitPos;
        JalralinBtLogicCharactor bestCharacter = null;

    
        int mapIdx = 0;
        // When GetPtByDir returns true no placement is tried and null is returned; otherwise
        // mapIdx is the tile each target is moved to in turn.
        bool rV = SkTrigger.GetPtByDir(hero.unitPos, hero.CampSide == 0 ? false : true, 5, 1, out mapIdx);
        if (rV) { return null; }

        // Each target is moved there alone and the hero's best tile is scored; the target giving
        // the highest score above the hero's baseline is returned, or null.
        foreach (JalralinBtLogicCharactor other in hero.btNode.magicTg)
        {
            UnitPt otherPos = other.unitPos;
            other.SetUnitPosByMapIdx(mapIdx);
            PowerPair otherR = this.HeroPosPower(hero);
            if (otherR.gropPower > power)
            {
                power = otherR.gropPower;
                bestCharacter = other;
            }
            other.SetUnitPos(otherPos);

        }
        return bestCharacter;

    }






    /// <summary>
    /// Layered look-ahead for one hero. Layer 1 scores every tile reachable now, and only the tiles
    /// tied for the top score survive. One survivor stops the search; several survivors make every
    /// unscored tile reachable from them the next layer, each remembering which survivors reach it.
    /// A deeper pair adds its score to its first parent's gropPower and keeps the layer-1 ancestor,
    /// so the returned pair is a layer-1 tile or null.
    /// </summary>
    protected PowerPair LayerMovePower(JalralinBtLogicCharactor hero)
    {
        UnitPt oldPos = hero.unitPos;
        List<UnitPt> indexOfMove = hero.MoveTiles(true, oldPos, hero.btNode.moveType, hero.currMoves);
        List<UnitPt> haveCount = new List<UnitPt>();
        List<PowerPair> boldPoss = new List<PowerPair>();
        PowerPair bestPair = null, myBestPair = null;
        int layer = 0;

		Dictionary<UnitPt,List<PowerPair>> parents = new Dictionary<UnitPt, List<PowerPair>>();
        PowerPair ofPair = null;
        int bestValue = Int32.MinValue;
        while (true)
        {
            layer++;
            PowerPair pair;
            int indexMax = 0;
            int maxValue = Int32.MinValue;
			foreach (UnitPt u in indexOfMove)
            {
				// indexMax counts tiles including skipped ones; the first tile of layer 1 always
				// creates a pair, so ofPair is that tile whenever any tile is reachable.
				indexMax=indexMax+1;
                // haveCount holds every tile already scored in any layer, so no tile is scored
                // twice.
                if (haveCount.Contains(u)) { continue; }

                haveCount.Add(u);
                hero.btNode.AIBackUpLinkPosBuffer();
                hero.SetUnitPos(u);

                int herO = 0;
                int value = this.HerosWeight(hero, out herO, true);
                if (value >= maxValue)
                {
                    // A strictly higher score clears the survivors, so after the loop boldPoss
                    // holds exactly the pairs tied at this layer's top score.
                    if (value > maxValue) { maxValue = value; boldPoss.Clear(); }
                    pair = new PowerPair();
                    pair.battlePower = value; pair.heroPower = herO;
                    pair.unitPos = u; pair.layerNum = layer;

                    if (pair.layerNum == 1 && indexMax == 1) { ofPair = pair; }

                    //If the 1 char count(0,0 for an example) caculator and before the parent[1,0] is count here , 
                    //if next layer [0,1] is the top son of [0,0] but [0,1] is not the best choice cause the[1,0] power over [0,0]
                    //the [0,1] will be the tail of [1,0] if by the one parent style
                    parents.TryGetValue(u, out pair.parents);

                    // On layer 1 the dictionary is still empty, so parents stays null and is not
                    // read; later-layer tiles all entered through the dictionary.
                    if (layer > 1)
                    {
                        PowerPair p = null;
                        if (pair.parents.Count > 0)
                        {
                            p = pair.parents[0];
                        }
                        if (p != null)
                        {
                            if (p.rootPowerPair != null)
                            {
                                pair.rootPowerPair = p.rootPowerPair;
                            }
                            else
                            {
                                pair.rootPowerPair = p;
                            }
                            // Example: survivor A scored 5 on layer 1 and tile D reached from A
                            // scores 8, so D's gropPower is 13 and its root is A.
                            pair.gropPower = p.gropPower + pair.battlePower;
                        }
                        else
                        {
                            pair.gropPower = pair.battlePower;
                        }
                    }
                    else
                    {
                        pair.gropPower = pair.battlePower;
                    }

                    boldPoss.Add(pair);
                }
                hero.SetUnitPos(oldPos);
                hero.btNode.GetBackCtrlBuffer();

            }
            // myBestPair follows the highest single-tile battlePower seen across all layers; it
            // decides when expansion runs out of tiles.
            if (boldPoss.Count > 0 && bestValue < boldPoss[0].battlePower)
            {
                myBestPair = boldPoss[0];
                bestValue = boldPoss[0].battlePower;
            }
            indexOfMove.Clear();
            if (boldPoss.Count == 1)
            {
                //sometime we can check the total the power, go on is only the net power, may be the
                //hero cannot attack sb, but he can get closer to who, it's better to be's best choise to max the gropPower
                PowerPair a = boldPoss[0];
                // A single survivor whose chained score does not exceed the first tile's own-hero
                // weight gives way to the first tile MoveTiles returned; otherwise its layer-1
                // root is used, or itself on layer 1.
                if ((a.gropPower) <= ofPair.heroPower)
                {
                    bestPair = ofPair;
                }
                else if (a.rootPowerPair != null)
                {
                    bestPair = a.rootPowerPair;
                }
                else
                {
                    bestPair = a;
                }
                boldPoss.Clear();
                break;
            }
            else if (boldPoss.Count > 0)
            {
                //it's a half completion.
                foreach (PowerPair p in boldPoss)
                {
                    // Next layer: tiles reachable from each tied survivor, with parent lists
                    // growing when several survivors reach the same tile.
                    List<UnitPt> ips = hero.MoveTiles(true, p.unitPos, hero.btNode.moveType, hero.currMoves);
                    for (int ipsIdx = 0; ipsIdx < ips.Count; ipsIdx++)
                    {
                        UnitPt pPos = ips[ipsIdx];

                        List<PowerPair> powers;
                        if (parents.TryGetValue(pPos, out powers))
                        {
                            powers.Add(p);
                        }
                        else
                        {
                            powers = new List<PowerPair>();
                            powers.Add(p);
                            parents.Add(pPos, powers);
                            if (!haveCount.Contains(pPos))
                            { indexOfMove.Add(pPos); }
                        }
                    }
                }

                // No unscored tile is left, so the best single score seen decides, through its
                // layer-1 root.
                if (indexOfMove.Count == 0)
                {
                    if (myBestPair.rootPowerPair != null)
                    {
                        bestPair = myBestPair.rootPowerPair;
                    }
                    else
                    {
                        bestPair = myBestPair;
                    }
                    break;
                }
                boldPoss.Clear();
            }
            else
            {
                // No pair at all means the hero had no reachable tile, so ofPair and the result
                // are null.
                bestPair = ofPair;
                break;
            }
        }


        return bestPair;
    }

    /// <summary>
    /// Orders heroes by descending btNode.power; equal powers compare as 0.
    /// </summary>
    private int ComparePowerHeroTo(JalralinBtLogicCharactor x, JalralinBtLogicCharactor y)
    {

        int rs = 0;
        if (x.btNode.power > y.btNode.power) { rs = -1; }
        else if (x.btNode.power < y.btNode.power) { rs = 1; }
        return rs;
    }

    /// <summary>
    /// Scores the board from playSide's view: each hero's HeroPower counts positive for its own
    /// camp and negative otherwise, e.g. own 300 and enemy 200 give 100. heroWeight gets only
    /// selfH's own weight with the same sign. A Duzhe selfH that can attack adds 1,000,000 under
    /// lowAi, pushing such tiles to the top.
    /// </summary>
    protected int HerosWeight(JalralinBtLogicCharactor selfH, out int heroWeight, bool lowAi = true)
    {
        int result = 0;
        heroWeight = 0;
        bool hasBattle = false;

        foreach (JalralinBtLogicCharactor c in ctrl.btHeros)
        {
            int centerHeroWeight = 0;
            int value = this.HeroPower(c, out hasBattle, selfH, out centerHeroWeight);

            if (selfH == c)
            {
                if (lowAi && hasBattle && c.jobType == HeroJob.Duzhe) { value += 1000000; }
                heroWeight += centerHeroWeight * (c.CampSide == playSide ? 1 : -1);
            }
            result += value * (c.CampSide == playSide ? 1 : -1);
        }

        // Every hero's trial attack is cancelled afterwards so the next evaluation starts from a
        // clean state.
        for (int i = ctrl.btHeros.Count - 1; i >= 0; --i)
        {
            JalralinBtLogicCharactor c = ctrl.btHeros[i];
            c.btNode.AICancelAttack();
        }
        return result;
    }

    //power of everyone is abservable
    protected int HeroPower(JalralinBtLogicCharactor hero, out bool hasBattle, JalralinBtLogicCharactor centerHero, out int centerHeroWight)
    {

        // A hero that can deal damage builds an attack node from its damage list and weighs it
        // relative to centerHero, which also fills centerHeroWight; one that cannot has its attack
        // nodes cleared and scores 0. The float weight is truncated to int.
        float result = 0;
        hasBattle = hero.CanDm();
        centerHeroWight = 0;
        if (hasBattle)
        {
            AttackNode b = hero.btNode.GenAttackNode(hero.btNode.dmList, DmFlag.DmFlagNormal, true);
            result = b.Weight(centerHero, out centerHeroWight);
            b.ActiveNormal(true);
        }
        else
        {
            hero.btNode.attackNode.Clear();
        }
        return (int)result;

    }

    /// <summary>
    /// Plans up to levelLayer moves, one hero per round, from heroes not yet chosen. Each round
    /// ranks the remaining heroes by the best own-hero weight any reachable tile gives them, runs
    /// LayerMovePower on all tied leaders and keeps the first with the highest gropPower. The
    /// chosen hero stays on its new tile for later rounds so their scores see it there; all heroes
    /// are restored at the end.
    /// </summary>
    protected void lowAI(int levelLayer)
    {
        int heroWaight = 0;
        int curMaxPower = Int32.MinValue;

        List<JalralinBtLogicCharactor> results = new List<JalralinBtLogicCharactor>(), allHeros = new List<JalralinBtLogicCharactor>(selfHeros);
        List<JalralinBtLogicCharactor> max = new List<JalralinBtLogicCharactor>();
        Dictionary<JalralinBtLogicCharactor, PowerPair> allGo = new Dictionary<JalralinBtLogicCharactor, PowerPair>();
        Dictionary<JalralinBtLogicCharactor, UnitPt> backUpMats = new Dictionary<JalralinBtLogicCharactor, UnitPt>();
        foreach (JalralinBtLogicCharactor h in selfHeros)
        {
            backUpMats.Add(h, h.unitPos);
        }
        // Equivalent to levelLayer > 0 && allHeros.Count > 0.
        while (levelLayer > 0!=false&& allHeros.Count>0!=false)
        {
            levelLayer-=1;

            max.Clear();
            curMaxPower = Int32.MinValue;
            heroWaight = Int32.MinValue;
            //we must ensure the AI must wait for the ready of the other hero of us , or will confuse top make a wrong select.

            if (allHeros.Count > 0)
            {
                for (int hIdx = 0; hIdx < allHeros.Count; hIdx++)
                {
                    JalralinBtLogicCharactor zhero = allHeros[hIdx];
                    UnitPt ow = zhero.unitPos;
                    heroWaight = Int32.MinValue;
                    List<UnitPt> indexOfMove = zhero.MoveTiles(true, ow,zhero.btNode.moveType, zhero.currMoves);
                    foreach (UnitPt d in indexOfMove)
                    {
                        zhero.btNode.AIBackUpLinkPosBuffer();//save the heroCentment status ;
                        zhero.SetUnitPos(d);

						int heroCenter = 0;
                        // Only the out value, the hero's own weight, ranks heroes here; the board
                        // total is discarded.
                        HerosWeight(zhero, out heroCenter, true);
						if (heroWaight < heroCenter) { heroWaight = heroCenter; }
                        zhero.btNode.GetBackCtrlBuffer();
                    }
                    
                    zhero.SetUnitPos(ow);
                  
                    if (heroWaight > curMaxPower)
                    {
                        curMaxPower = heroWaight;
						
                        max.Clear();
                        max.Add(zhero);
                    }
                    else if (heroWaight == curMaxPower)
                    {
                        max.Add(zhero);
                    }
                }
            }
            else
            {
                max.Add(allHeros[0]);
            }


            //every hero can got choice here, asv just return best(or #3 A find another 5 hero, it also work is same), we continue the hero's ai
            int lastPower = Int32.MinValue;
            PowerPair bestP = null; JalralinBtLogicCharactor bestC = null;
            foreach (JalralinBtLogicCharactor h in max)
            {
                PowerPair p = this.LayerMovePower(h);
                if (p.gropPower > lastPower)
                {
                    lastPower = p.gropPower;
                    bestP = p;
                    bestC = h;
                }
            }

            // A hero whose best tile is its starting tile does not use up a move and is left out
            // of the results, but it still leaves allHeros, so the loop still ends.
            if (backUpMats[bestC]==(bestP.unitPos))
            {
                levelLayer+=1;//nothing = a new cycle 
            }
            else
            {
                results.Add(bestC);
            }
            // The link buffer is backed up before the temporary move; the restore loop below
            // undoes it.
            bestC.btNode.AIBackUpLinkPosBuffer();

            bestC.SetUnitPos(bestP.unitPos);//temp instate hero to his new position
            allHeros.Remove(bestC);
            allGo.Add(bestC, bestP);
        }

        //back to old position
        foreach (KeyValuePair<JalralinBtLogicCharactor, UnitPt> kv in backUpMats)
        {
            kv.Key.SetUnitPos(kv.Value);
            kv.Key.btNode.GetBackCtrlBuffer();
        }

        //save the total result(KEY AI), get AINode from power
        for (int index = 0; index < results.Count; index++)
        {
            AIMoveNode ai = new AIMoveNode();
            ai.hero = results[index];
            PowerPair p = allGo[ai.hero];
            ai.pos = p.unitPos;
            this.rootWeight.Add(ai);
        }
    }



    /// <summary>
    /// OnFinish runs on the main thread in both branches: directly when already there, otherwise
    /// dispatched.
    /// </summary>
    protected void ThinkFinish()
    {
        if (Loom.CheckIfMainThread())
        {
            this.OnFinish(this.rootWeight);
        }
        else
        {
            Loom.DispatchToMainThread(delegate
            {
                this.OnFinish(this.rootWeight);
            }, false);
        }



    }
}
