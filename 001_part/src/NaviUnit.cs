/*
 * Binds a battle character to the tiles of a MapNav. LinkTo removes the unit from the tiles it
 * held and adds it to a block of tiles sized by the character's tile size. MoveTo checks the
 * target, gets a path from the current node and links to the target at once. It then calls
 * onStarted and tweens through the path one tile at a time, calling onStopped after the last tile.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

//战斗单位在地图上的位置与移动
public class NaviUnit
{
	public delegate void MoveEvent();

	public MapNav mapnav;
	public JalralinBtLogicCharactor character;
	//所在(左上)格子
	public JalralinTileNode node;
	//占据的格子坐标, [0]为node的坐标; 离开地图后保留最后的位置
	public List<UnitPt> _unitPos = new List<UnitPt>();
	public List<JalralinTileNode> _tileNodes = new List<JalralinTileNode>();
	//每格移动速度
	public float moveSpeed = 3f;
	protected MoveEvent onStarted;
	protected MoveEvent onStopped;

	public void Init(JalralinBtCharactor unit, MapNav map, MoveEvent started, MoveEvent stopped, MoveEvent delayed, MoveEvent con)
	{
		// The cast gives null for a character of another type, and LinkTo then treats the unit as
		// one tile in size.
		character = unit as JalralinBtLogicCharactor;
		mapnav = map;
		onStarted = started;
		onStopped = stopped;
	}

	/// <summary>
	/// 站到格子上(按单位占格大小占据多个格子), null为离开地图
	/// </summary>
	public void LinkTo(JalralinTileNode tile)
	{
		foreach (JalralinTileNode t in _tileNodes)
		{
			t.units.Remove(this);
		}
		_tileNodes.Clear();
		node = tile;
		if (tile == null)
		{
			return;
		}
		_unitPos.Clear();
		UnitPt org = tile.unitPos;
		// With _tileSize 2 at (3,1), the unit holds (3,1), (4,1), (3,2) and (4,2); cells off the
		// grid are skipped.
		int size = character == null ? 1 : Mathf.Max(1, character._tileSize);
		for (int y = 0; y < size; y++)
		{
			for (int x = 0; x < size; x++)
			{
				JalralinTileNode t = mapnav.getTileNodeBy(org.x + x, org.y + y);
				if (t != null)
				{
					t.units.Add(this);
					_tileNodes.Add(t);
					_unitPos.Add(t.unitPos);
				}
			}
		}
	}

	/// <summary>
	/// 沿路径走到目标格子, 目标被占或锁住时返回false
	/// </summary>
	public bool MoveTo(JalralinTileNode target)
	{
		if (target == null || !target.CanEnter(this))
		{
			return false;
		}
		List<JalralinTileNode> path = mapnav.GetPath(node, target, this);
		// Occupancy moves to the target before the walk starts, so other units see the target as
		// taken during the animation.
		LinkTo(target);
		onStarted();
		MoveStep(path, 0);
		return true;
	}

	protected void MoveStep(List<JalralinTileNode> path, int i)
	{
		if (i >= path.Count)
		{
			onStopped();
			return;
		}
		Transform t = character.transform;
		Vector3 to = path[i].transform.position;
		// The character turns to the next tile while keeping its own height, so it only turns
		// horizontally.
		t.LookAt(new Vector3(to.x, t.position.y, to.z));
		// The tween is speed-based, so moveSpeed is distance per second; each next step starts in
		// the completion callback of the one before.
		t.DOMove(to, moveSpeed).SetSpeedBased().OnComplete(() => { MoveStep(path, i + 1); });
	}
}
