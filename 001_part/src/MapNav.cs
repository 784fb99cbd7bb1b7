/*
 * Lays out a grid of clickable tiles and finds paths across it. The tile array is built on the
 * first read of nodes, one child object per cell, centered on this transform in the XZ plane with
 * row 0 at +Z. Lookups by coordinates return null off the grid. GetPath is a breadth-first search
 * over eight neighbours that checks each unit's CanEnter, and NaviUnit uses it together with
 * getTileNodeBy.
 */
using UnityEngine;
using System.Collections.Generic;

//战斗地图: nodesXCount * nodesYCount 个格子, 索引 = x + y * nodesXCount
public class MapNav : MonoBehaviour
{
	public int nodesXCount = 9;
	public int nodesYCount = 5;
	public float tileSpacing = 1f;
	public int tilesLayer = 28;
	protected JalralinTileNode[] _nodes;

	//相邻格子, 先直后斜
	static readonly int[] dirX = { 1, -1, 0, 0, 1, 1, -1, -1 };
	static readonly int[] dirY = { 0, 0, 1, -1, 1, -1, 1, -1 };

	public JalralinTileNode[] nodes
	{
		get
		{
			if (_nodes == null)
			{
				CreateGrid();
			}
			return _nodes;
		}
	}

	public JalralinTileNode this[int idx]
	{
		get { return nodes[idx]; }
	}

	protected void CreateGrid()
	{
		_nodes = new JalralinTileNode[nodesXCount * nodesYCount];
		for (int i = 0; i < _nodes.Length; i++)
		{
			GameObject go = new GameObject(i.ToString());
			go.layer = tilesLayer;
			go.transform.parent = transform;
			// Worked example with the 9 x 5 default and spacing 1: i = 10 is column 1, row 1,
			// giving x = (1 - 4) = -3 and z = (2 - 1) = 1.
			go.transform.localPosition = new Vector3((i % nodesXCount - (nodesXCount - 1) * 0.5f) * tileSpacing, 0, ((nodesYCount - 1) * 0.5f - i / nodesXCount) * tileSpacing);
			go.AddComponent<BoxCollider>();
			JalralinBtTile tile = go.AddComponent<JalralinBtTile>();
			tile.Init(this, i);
			_nodes[i] = tile;
		}
	}

	public bool isValidUnitPos(UnitPt pt)
	{
		return pt.x >= 0 && pt.y >= 0 && pt.x < nodesXCount && pt.y < nodesYCount;
	}

	public JalralinTileNode getTileNodeBy(int x, int y)
	{
		if (!isValidUnitPos(new UnitPt(x, y)))
		{
			return null;
		}
		// Row-major index; for example, (2, 1) on a 9-wide grid is 2 + 9 = 11.
		return nodes[x + y * nodesXCount];
	}

	public void ShowAllTileNodes(bool doShow)
	{
		foreach (JalralinTileNode node in nodes)
		{
			node.IsShowMove = doShow;
		}
	}

	/// <summary>
	/// from到to经过的格子(不含from), 只走没有其他单位也没锁住的格子; 走不通时直接跳到to
	/// </summary>
	public List<JalralinTileNode> GetPath(JalralinTileNode from, JalralinTileNode to, NaviUnit unit)
	{
		// prev records where each tile was reached from, with from mapping to null, and it also
		// marks tiles as visited.
		Dictionary<JalralinTileNode, JalralinTileNode> prev = new Dictionary<JalralinTileNode, JalralinTileNode>();
		Queue<JalralinTileNode> open = new Queue<JalralinTileNode>();
		prev[from] = null;
		open.Enqueue(from);
		// The search stops as soon as to has been reached or no tiles are left to expand.
		while (open.Count > 0 && !prev.ContainsKey(to))
		{
			JalralinTileNode cur = open.Dequeue();
			UnitPt p = cur.unitPos;
			for (int i = 0; i < dirX.Length; i++)
			{
				JalralinTileNode next = getTileNodeBy(p.x + dirX[i], p.y + dirY[i]);
				// Skips off-grid cells, tiles already reached, and tiles the unit may not enter;
				// from itself is never checked.
				if (next == null || prev.ContainsKey(next) || !next.CanEnter(unit))
				{
					continue;
				}
				prev[next] = cur;
				open.Enqueue(next);
			}
		}
		List<JalralinTileNode> path = new List<JalralinTileNode>();
		if (!prev.ContainsKey(to))
		{
			// When to cannot be reached, the path is just [to], so the mover goes straight to it.
			path.Add(to);
			return path;
		}
		// Walks back through prev, inserting at the front. On an open grid, (0,0) to (2,2) gives
		// [(1,1), (2,2)] through the diagonal steps.
		for (JalralinTileNode n = to; n != from; n = prev[n])
		{
			path.Insert(0, n);
		}
		return path;
	}
}
