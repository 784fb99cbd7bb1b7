/*
 * Creates three inactive children named move, dm and help at the tile's origin during Init. Each
 * time any highlight flag changes, it mirrors the movement, damage and help flags onto them.
 */
using UnityEngine;

//战斗格子, 子节点move/dm/help显示三种高亮
public class JalralinBtTile : JalralinTileNode
{
	protected GameObject[] marks;

	public override void Init(MapNav map, int index)
	{
		base.Init(map, index);
		string[] names = { "move", "dm", "help" };
		marks = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			marks[i] = new GameObject(names[i]);
			marks[i].transform.parent = transform;
			marks[i].transform.localPosition = Vector3.zero;
			marks[i].SetActive(false);
		}
	}

	protected override void OnShowChanged()
	{
		marks[0].SetActive(_isShowMove);
		marks[1].SetActive(_isShowDm);
		marks[2].SetActive(_isShowHelp);
	}
}
