/*
 * Builds a grid list under this object by cloning the Target template, one child per data index,
 * and passes each clone with its index to the update callback. A rebuild reuses existing children
 * in their old index order, clones only when more are needed and destroys the surplus, so _items
 * maps the live children to their current indices. Positions come from the cell size and items per
 * line, laid out along the scroll view's direction. Listener lists run after create, refresh and
 * reposition, and an optional sibling named Select marks the chosen item.
 */
using System.Collections.Generic;
using UnityEngine;

//滚动列表: 由模板 Target 复制出每一项, 按格子排列, 数据由 updateItem 填入
public class TEWrapContent : MonoBehaviour
{
	public delegate void updateItem(GameObject item, int index);

	public delegate void CreateComplete();

	//列表项模板
	public GameObject Target;

	//裁剪偏移
	public Vector4 GetOffset;

	/// <summary>
	/// CreateFinish runs after CreateItemsList, RefreshFinish after RefreshList and resetPosFinish
	/// after ResetPosition.
	/// </summary>
	public List<CreateComplete> CreateFinish = new List<CreateComplete>();
	public List<CreateComplete> RefreshFinish = new List<CreateComplete>();
	public List<CreateComplete> resetPosFinish = new List<CreateComplete>();

	/// <summary>
	/// Destroyed clones compare equal to null in Unity, which is why readers of this map check keys
	/// for null.
	/// </summary>
	private Dictionary<GameObject, int> _items = new Dictionary<GameObject, int>();

	private Vector2 _cellSize;
	private int _lineCount = 1;
	private updateItem _update;
	private GameObject _select;

	//列表项与其数据下标
	public Dictionary<GameObject, int> GetDicItem
	{
		get
		{
			return _items;
		}
	}

	public UIScrollView ScrollView
	{
		get
		{
			return NGUITools.FindInParents<UIScrollView>(gameObject);
		}
	}

	void Awake()
	{
		// With no template assigned, the first child becomes the template.
		if (Target == null && transform.childCount > 0)
		{
			Target = transform.GetChild(0).gameObject;
		}
		// The selection marker is a sibling named Select under the parent.
		Transform select = transform.parent != null ? transform.parent.Find("Select") : null;
		if (select != null)
		{
			_select = select.gameObject;
		}
	}

	public void CreateItemsList(Vector2 cellSize, int showCount, int count, updateItem update)
	{
		CreateItemsList(cellSize, 1, showCount, count, update);
	}

	//每行 lineCount 项; showLines 为可见行数
	public void CreateItemsList(Vector2 cellSize, int lineCount, int showLines, int count, updateItem update)
	{
		_cellSize = cellSize;
		// lineCount below 1 is raised to 1 so the division in ItemPosition stays valid.
		_lineCount = Mathf.Max(1, lineCount);
		_update = update;
		if (Target != null)
		{
			// The template is hidden so only clones show; Build activates each clone itself.
			Target.SetActive(false);
		}
		Build(0, count);
		Call(CreateFinish);
	}

	public void RefreshList(int count)
	{
		RefreshList(0, count);
	}

	//显示下标 start 起的 count 项
	public void RefreshList(int start, int count)
	{
		// Existing clones are reused, so a refresh with the same count creates or destroys
		// nothing.
		Build(start, count);
		Call(RefreshFinish);
	}

	public void ResetPosition()
	{
		ResetPosition(0);
	}

	//滚动到第 index 项
	public void ResetPosition(int index)
	{
		UIScrollView view = ScrollView;
		if (view != null)
		{
			// Negative indexes clamp to 0; the view moves by the negated item position and the
			// panel clip offset shifts to match.
			Vector3 pos = ItemPosition(Mathf.Max(0, index));
			view.transform.localPosition = -pos;
			view.panel.clipOffset = new Vector2(pos.x, pos.y);
		}
		Call(resetPosFinish);
	}

	public GameObject GetItemsByIndex(int index)
	{
		foreach (KeyValuePair<GameObject, int> pair in _items)
		{
			// Null keys are skipped because destroyed clones stay in the map until the next
			// rebuild.
			if (pair.Value == index && pair.Key != null)
			{
				return pair.Key;
			}
		}
		return null;
	}

	//选中框移到名为 name 的项上, "-1" 隐藏
	public void ChangeSelectAction(string name)
	{
		if (_select == null)
		{
			return;
		}
		// A name with no matching child, such as "-1", finds nothing and hides the marker.
		MoveSelect(transform.Find(name));
	}

	public void ListChangeSelectAction(int index)
	{
		if (_select == null)
		{
			return;
		}
		GameObject item = GetItemsByIndex(index);
		MoveSelect(item != null ? item.transform : null);
	}

	private void MoveSelect(Transform item)
	{
		_select.SetActive(item != null);
		if (item != null)
		{
			// World position is used so the marker can sit outside this list's transform.
			_select.transform.position = item.position;
		}
	}

	//回到列表顶端
	public void SelectTopRoot()
	{
		ResetPosition(0);
		ChangeSelectAction("-1");
	}

	public void DestroyItems()
	{
		foreach (GameObject item in _items.Keys)
		{
			if (item != null)
			{
				// Unparenting first stops childCount and Find from seeing the item before Destroy
				// takes effect at the end of the frame.
				item.transform.parent = null;
				Destroy(item);
			}
		}
		_items.Clear();
	}

	private Vector3 ItemPosition(int index)
	{
		int line = index / _lineCount;
		int col = index % _lineCount;
		UIScrollView view = ScrollView;
		if (view != null && view.movement == UIScrollView.Movement.Horizontal)
		{
			return new Vector3(line * _cellSize.x, col * _cellSize.y, 0f);
		}
		return new Vector3(col * _cellSize.x, line * _cellSize.y, 0f);
	}

	private void Build(int start, int count)
	{
		List<GameObject> free = new List<GameObject>();
		foreach (GameObject item in _items.Keys)
		{
			if (item != null)
			{
				free.Add(item);
			}
		}
		// Must run before _items.Clear, since the comparer reads the old indices; reused clones
		// are handed out in their previous order.
		free.Sort((a, b) => _items[a].CompareTo(_items[b]));
		_items.Clear();
		for (int i = 0; i < count; i++)
		{
			GameObject item;
			if (i < free.Count)
			{
				item = free[i];
			}
			else
			{
				// The clone copies Target's inactive state, hence the SetActive below.
				item = NGUITools.AddChild(gameObject, Target);
			}
			int index = start + i;
			item.name = index.ToString();
			item.transform.localPosition = ItemPosition(index);
			item.SetActive(true);
			// Name, position and map entry are set before the update callback so it can find the
			// item by index or name.
			_items.Add(item, index);
			if (_update != null)
			{
				_update(item, index);
			}
		}
		// Clones beyond the new count are unparented and destroyed.
		for (int i = count; i < free.Count; i++)
		{
			free[i].transform.parent = null;
			Destroy(free[i]);
		}
	}

	private static void Call(List<CreateComplete> list)
	{
		// Iterates a copy so a callback may add or remove listeners during the loop.
		foreach (CreateComplete fun in list.ToArray())
		{
			fun();
		}
	}
}
