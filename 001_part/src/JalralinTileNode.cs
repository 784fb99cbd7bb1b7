/*
 * Map tile holding the NaviUnits that stand on it and three highlight flags; each flag's setter
 * notifies subclasses through OnShowChanged. ShowNeighbours asks the first unit's character for
 * reachable tiles, lights them for movement and remembers them, so HideNeighbours can turn them
 * off again.
 */
using UnityEngine;
using System.Collections.Generic;

//地图格子: 站在上面的单位和移动/攻击/辅助范围的高亮
public class JalralinTileNode : MonoBehaviour
{
	public int idx;
	public bool isLock = false;
	public MapNav mapnav;
	public List<NaviUnit> units = new List<NaviUnit>();
	//ShowNeighbours点亮的格子
	protected List<JalralinTileNode> _neighbours = new List<JalralinTileNode>();
	protected bool _isShowMove;
	protected bool _isShowDm;
	protected bool _isShowHelp;

	public UnitPt unitPos
	{
		// With nodesXCount 5, idx 7 gives (2, 1).
		get { return new UnitPt(idx % mapnav.nodesXCount, idx / mapnav.nodesXCount); }
	}

	//unit可以走进: 没锁住, 也没有别的单位
	public bool CanEnter(NaviUnit unit)
	{
		// A unit already standing here can re-enter its own tile, while any other occupant blocks
		// entry.
		return !isLock && (units.Count == 0 || units.Contains(unit));
	}

	public bool IsShowMove
	{
		get { return _isShowMove; }
		set { _isShowMove = value; OnShowChanged(); }
	}

	public bool IsShowDm
	{
		get { return _isShowDm; }
		set { _isShowDm = value; OnShowChanged(); }
	}

	public bool IsShowHelp
	{
		get { return _isShowHelp; }
		set { _isShowHelp = value; OnShowChanged(); }
	}

	public virtual void Init(MapNav map, int index)
	{
		mapnav = map;
		idx = index;
	}

	protected virtual void OnShowChanged()
	{
	}

	//可以移动过去(正在显示为移动范围)
	public bool IsVisiable()
	{
		return _isShowMove;
	}

	/// <summary>
	/// 点亮站在这里的单位可以移动到的格子
	/// </summary>
	/// <param name="radius">最大步数</param>
	/// <param name="line">只走直线</param>
	public void ShowNeighbours(int radius, bool line)
	{
		// Earlier highlights from this tile are cleared first so repeated calls leave no stale
		// tiles lit; an empty tile then lights nothing.
		HideNeighbours();
		if (units.Count == 0)
		{
			return;
		}
		// line is passed as 1 or 0 together with radius, and each returned point is turned back
		// into an index as x + y * nodesXCount.
		foreach (UnitPt pt in units[0].character.MoveTiles(false, unitPos, line ? 1 : 0, radius))
		{
			JalralinTileNode node = mapnav[pt.x + pt.y * mapnav.nodesXCount];
			// The unit's own tile stays unlit.
			if (node != this)
			{
				node.IsShowMove = true;
				_neighbours.Add(node);
			}
		}
	}

	public void HideNeighbours()
	{
		foreach (JalralinTileNode node in _neighbours)
		{
			node.IsShowMove = false;
		}
		_neighbours.Clear();
	}
}
