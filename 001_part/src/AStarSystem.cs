/*
 * Finds tile paths with A* on a grid stored as a byte array, and runs queued searches on a
 * background worker. JalralinAStar expands the cheapest open node each round into its straight
 * neighbours, and also its diagonal ones when obliqueLine is set. A straight step costs 10 and a
 * diagonal 14, plus a heuristic of 14 times the straight-line distance to the goal, and the search
 * stays inside a square around the start. Init must size the closed flags before FindPathFrom
 * runs. JalralinAstarSystem keeps a reusable list of requests: Search fills a free slot or appends
 * one, and starts a single worker thread when none is running. The worker searches each open
 * request against BuildingGM's tile state and delivers each result to its callback through the
 * main-thread dispatch.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class JalralinAStar
{
    /// <summary>
    /// Keys of the per-round neighbour dictionary: 0–3 are the four straight moves and 4–7 the
    /// diagonals, so the test key &gt;= DEF_topLeft is what selects step cost 14 instead of 10.
    /// "Top" is y - 1 and "botton" is y + 1.
    /// </summary>
    private const byte DEF_topLeft = 4;
    private const byte DEF_top = 0;
    private const byte DEF_topRight = 5;
    private const byte DEF_left = 2;
    private const byte DEF_right = 3;
    private const byte DEF_bottonLeft = 6;
    private const byte DEF_botton = 1;
    private const byte DEF_bottonRight = 7;

    #region AStarNode
    /// <summary>
    /// One open-list entry; it carries its own copy of the tile path from the start, so the goal
    /// node's list is the search result.
    /// </summary>
    protected class AStarNode
    {
        public Vector2 position;
        public List<Vector2> currentPath;
        public float costSum;
        public float startCost;
        public bool finish;
        public float toPosLen;

        /// <summary>
        /// Heuristic is 14 times the straight-line distance to the goal, e.g. a goal 3 tiles away
        /// in a straight line gives 42; a distance of zero marks this node as the goal.
        /// </summary>
        public float FindCostFrom(Vector2 toPos)
        {
            toPosLen = Vector2.Distance(toPos, position);
            if (toPosLen <= 0) { finish = true; }
            return (toPosLen * 14);
        }

        /// <summary>
        /// Path cost grows by 10 for a straight step or 14 for a diagonal on top of the parent's
        /// startCost, and costSum adds the heuristic. The parent path is copied rather than shared,
        /// so sibling nodes extend it independently.
        /// </summary>
        public void Init(Vector2 pos,Vector2 to, bool obliqueAngle, float fatherCost, List<Vector2> fatherPath)
        {
            this.position = pos;
            this.startCost = (obliqueAngle ? 14 : 10) + fatherCost;
            if (fatherPath == null) { this.currentPath = new List<Vector2>(); }
            else { this.currentPath = new List<Vector2>(fatherPath); }
            this.currentPath.Add(this.position);
            this.costSum = this.FindCostFrom(to) + startCost;
        }

    }
    #endregion

    /// <summary>
    /// One flag per tile at index x + y * mapCol; a set flag stops the tile from being offered as a
    /// neighbour again. Sized by Init and reset at the start of every search.
    /// </summary>
    private bool[] closeList;
    /// <summary>
    /// Only a value of 1 blocks a tile; every other value is walkable. Indexed like closeList, so
    /// it must hold mapCol * mapRow entries.
    /// </summary>
    public byte[] tilesState;
    private int mapCol = 40;
    private int mapRow = 40;

    public bool obliqueLine = true;
    private List<AStarNode> openList = new List<AStarNode>();
    private List<AStarNode> tmpList = new List<AStarNode>();

    public JalralinAStar() : base()
    {


    }

    /// <summary>
    /// Must run before FindPathFrom, which indexes closeList; calling it again with new sizes
    /// reallocates the flags.
    /// </summary>
    public void Init(int mapCol, int mapRow)
    {
        this.mapCol = mapCol;
        this.mapRow = mapRow;
        this.closeList = new bool[mapCol * mapRow];
    }

    /// <summary>
    /// closeList is reused across searches, so every flag is cleared before a new search starts.
    /// </summary>
    private void CleanCloseList()
    {
        bool[] tmp = closeList;
        int len = tmp.Length;
        for (int i = 0; i < len; i++)
        {
            tmp[i] = false;
        }
    }

    /// <summary>
    /// Orders the open list by ascending costSum; equal costs compare as 1, never 0.
    /// </summary>
    private int CompareCostTo(AStarNode x, AStarNode y)
    {

        int rs = 0;
        if (x.costSum < y.costSum)
        { rs = -1; }
        else { rs = 1; }

        return rs;
    }

    /// <summary>
    /// Returns true when the node's tile is walkable (value not 1) and false when it is blocked.
    /// </summary>
    protected bool CheakBarrierWithAStarNode(AStarNode starNode)
    {
        if (tilesState[(int)starNode.position.x + (int)starNode.position.y * mapCol] != 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Coordinates are truncated to whole tiles first. Returns the tile list from start to goal
    /// inclusive, or null when start and goal are the same tile, when no open node is left, or once
    /// the open list reaches 2000 entries. With missCollide set, tile values are ignored and every
    /// in-bounds tile is walkable.
    /// </summary>
    public List<Vector2> FindPathFrom(Vector2 fromPos, Vector2 toPos, bool missCollide, byte[] tiles)
    {
        fromPos.x = (int)fromPos.x;
        fromPos.y = (int)fromPos.y;
        toPos.x = (int)toPos.x;
        toPos.y = (int)toPos.y;
        this.tilesState = tiles;
        bool alwaysSearch = false;

        this.openList.Clear();
        this.CleanCloseList();
        this.tmpList.Clear();
        // Neighbours are only taken within a square around the start whose half-width is the
        // larger axis distance to the goal, at least 8: from (2,3) to (12,5) gives 10, to (4,3)
        // gives 8.
        float cullMinSearch = Mathf.Max(Mathf.Abs(fromPos.x - toPos.x), Mathf.Abs(fromPos.y - toPos.y));

        if (cullMinSearch < 8)
         cullMinSearch = 8; 



        if (fromPos == toPos)
        {
            return null;
        }
        AStarNode astarNode = new AStarNode();
        // A start cost of -5 plus the straight step of 10 leaves the start node with startCost 5;
        // the start tile is the first entry of every returned path.
        astarNode.Init(fromPos, toPos, false, -5, null);
        this.openList.Add(astarNode);
        AStarNode miniNode = null;
        List<Vector2> rs = null;
        Dictionary<byte, Vector2> tempAdd = new Dictionary<byte, Vector2>();
        while (this.openList.Count != 0 && rs == null && openList.Count < 2000)
        {
            // The open list is fully re-sorted each round so index 0 is the cheapest node, the one
            // expanded this round.
            this.openList.Sort(CompareCostTo);
            miniNode = this.openList[0];
            tempAdd.Clear();//save temp value
            Vector2 vN = miniNode.position;
            // && binds tighter than ||, so each test reads (inside the map and inside the search
            // square) or alwaysSearch.
            if (vN.y > 0 && vN.y > fromPos.y - cullMinSearch || alwaysSearch)
            {
                if (!this.closeList[(int)vN.x + ((int)vN.y - 1) * mapCol]) { tempAdd[(byte)DEF_top] = new Vector2(vN.x, vN.y - 1); }

                if (obliqueLine)
                {
                    if (vN.x > 0 && vN.x > fromPos.x - cullMinSearch || alwaysSearch)
                    {
                        if (!this.closeList[(int)vN.x - 1 + ((int)vN.y - 1) * mapCol]) { tempAdd[(byte)DEF_topLeft] = new Vector2(vN.x - 1, vN.y - 1); }
                    }
                    if (vN.x + 1 < mapCol && vN.x < fromPos.x + cullMinSearch || alwaysSearch)
                    {
                        if (!this.closeList[(int)vN.x + 1 + ((int)vN.y - 1) * mapCol]) { tempAdd[(byte)DEF_topRight] = new Vector2(vN.x + 1, vN.y - 1); }
                    }
                }

            }
            if (vN.y + 1 < mapRow && vN.y < fromPos.y + cullMinSearch || alwaysSearch)
            {
                if (!this.closeList[(int)vN.x + ((int)vN.y + 1) * mapCol]) { tempAdd[(byte)DEF_botton] = new Vector2(vN.x, vN.y + 1); }

                if (obliqueLine)
                {
                    if (vN.x > 0 && vN.x > fromPos.x - cullMinSearch || alwaysSearch)
                    {
                        if (!this.closeList[(int)vN.x - 1 + ((int)vN.y + 1) * mapCol]) { tempAdd[(byte)DEF_bottonLeft] = new Vector2(vN.x - 1, vN.y + 1); }
                    }
                    if (vN.x + 1 < mapCol && vN.x < fromPos.x + cullMinSearch || alwaysSearch)
                    {
                        if (!this.closeList[(int)vN.x + 1 + ((int)vN.y + 1) * mapCol]) { tempAdd[(byte)DEF_bottonRight] = new Vector2(vN.x + 1, vN.y + 1); }
                    }
                }
            }
            if (vN.x > 0 && vN.x > fromPos.x - cullMinSearch || alwaysSearch)
            {
                if (!this.closeList[(int)vN.x - 1 + ((int)vN.y) * mapCol]) { tempAdd[(byte)DEF_left] = new Vector2(vN.x - 1, vN.y); }
            }
            if (vN.x + 1 < mapCol && vN.x < fromPos.x + cullMinSearch || alwaysSearch)
            {
                if (!this.closeList[(int)vN.x + 1 + ((int)vN.y) * mapCol]) { tempAdd[(byte)DEF_right] = new Vector2(vN.x + 1, vN.y); }
            }


            // An open node already on a candidate tile is dropped, and its tile closed, when its
            // costSum exceeds the expanded node's costSum plus the step cost; the candidate is
            // still added below as a fresh node built from the expanded node.
            this.tmpList.Clear();
            for (int i = 0; i < this.openList.Count; i++)
            {
                AStarNode x = this.openList[i];
                foreach (KeyValuePair<byte, Vector2> v in tempAdd)
                {
                    if (x.position == v.Value)
                    {
                        if (x.costSum > (miniNode.costSum + (v.Key >= DEF_topLeft ? 14 : 10)))
                        {
                            this.tmpList.Add(x);

                        }
                    }
                }
            }

            foreach (AStarNode n in this.tmpList)
            {
                this.closeList[(int)n.position.x + ((int)n.position.y) * mapCol] = true;
                this.openList.Remove(n);
            }



            this.tmpList.Clear();
            // Every candidate becomes a new node that inherits the expanded node's startCost and
            // path.
            foreach (KeyValuePair<byte, Vector2> v in tempAdd)
            {
                AStarNode newNode = new AStarNode();
                newNode.Init(tempAdd[v.Key], toPos, v.Key >= DEF_topLeft, miniNode.startCost, miniNode.currentPath);


                // A blocked tile is closed right away so later rounds never offer it again.
                if (!missCollide && !CheakBarrierWithAStarNode(newNode))
                {
                    this.closeList[(int)newNode.position.x + ((int)newNode.position.y) * mapCol] = true;
                    continue;
                }

                // Setting rs ends the loop after this round; the round's remaining candidates are
                // still processed.
                if (newNode.finish)
                {

                    rs = newNode.currentPath;

                }
                else
                {
                    this.openList.Add(newNode);
                }
            }
            // The expanded node leaves the open list and its tile is closed so it is never
            // expanded twice.
            this.openList.Remove(miniNode);
            this.closeList[(int)miniNode.position.x + ((int)miniNode.position.y) * mapCol] = true;

        }
        return rs;
    }
}

public class JalralinAstarSystem
{
    /// <summary>
    /// One queued search. closeFlag true means the slot is free: it is set after the result is
    /// delivered, and a caller setting it earlier suppresses the search or its callback.
    /// </summary>
    public class AStartReq
    {
        public string key;
        public Vector2 toPos;
        public Vector2 fromPos;
        public JalralinAstarSystem.AStartDelegate OnSearchFinish;
        public bool closeFlag;
    }
    /// <summary>
    /// Receives the path, or null when none was found.
    /// </summary>
    public delegate void AStartDelegate(ref List<Vector2> list);

    private JalralinAStar starProc;
    /// <summary>
    /// True while the worker thread runs AStarLogic; Search starts a new worker only while it is
    /// false.
    /// </summary>
    public bool isWorking;
    protected List<AStartReq> buffer = new List<AStartReq>();
    public bool isEnable = true;
    public void Init(int mapCol, int mapRow)
    {
        this.starProc = new JalralinAStar();
        this.starProc.Init(mapCol, mapRow);
    }

    /// <summary>
    /// Runs on the worker thread. buffer.Count is re-read each pass, so requests appended during
    /// the run are also served. An exception is logged and ends the run for all remaining requests,
    /// but isWorking is still cleared.
    /// </summary>
    void AStarLogic()
    {
        try
        {
            for (int bIdx = 0; bIdx < buffer.Count; bIdx++)
            {
                AStartReq c = buffer[bIdx];
                if (c.closeFlag) { continue; }

                List<Vector2> result = this.starProc.FindPathFrom(c.fromPos, c.toPos, false, BuildingGM.Manager().aStarTilesState);

                // closeFlag is checked again inside the dispatched delegate, so a request closed
                // in the meantime gets no callback; it is then set so Search can reuse the slot.
                Loom.DispatchToMainThread(delegate
                {
                    if (!c.closeFlag) { if (c.OnSearchFinish != null) { c.OnSearchFinish(ref result); } }
                    c.closeFlag = true;
                }, false);

            }
        }
        catch (Exception e)
        {
            Debug.Log("AstarSystem:+" + e);
        }
        this.isWorking = false;
    }



    /// <summary>
    /// this function is for BuildingMap to find way
    /// </summary>
    public AStartReq Search(Vector2 toPos, Vector2 fromPos, string key, JalralinAstarSystem.AStartDelegate rFuc)
    {

        // createNew ends up true when an existing closed slot was reused and false when a new
        // request must be appended. toPos comes before fromPos in the parameters.
        bool createNew = false;

        AStartReq ack = null;
        for (int i = 0, e = buffer.Count; i < e; i++)
        {
            ack = buffer[i];
            if (ack.closeFlag)
            {
                ack.key = key;
                ack.toPos = toPos;
                ack.fromPos = fromPos;
                ack.OnSearchFinish = rFuc;
                ack.closeFlag = false;
                createNew = true;
                break;
            }
        }


        if (!createNew)
        {
            ack = new AStartReq();
            ack.toPos = toPos;
            ack.fromPos = fromPos;
            ack.OnSearchFinish = rFuc;
            ack.key = key;
            buffer.Add(ack);
        }

        // Only one worker runs at a time; while one is active the request waits in the buffer for
        // it. The returned request lets the caller close it later.
        if (!isWorking)
        {
            isWorking = true;
            Loom.StartSingleThread(this.AStarLogic, System.Threading.ThreadPriority.Lowest);
        }
        return ack;
    }
}
