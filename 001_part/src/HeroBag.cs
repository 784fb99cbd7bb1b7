using UnityEngine;

//英雄背包界面
public class HeroBag : JalralinUICtrl
{
	private int _kind = 0;

	//打开背包的第kind个分页
	public void SetParam(int kind)
	{
		_kind = kind;
		UpdateSelf();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		Transform pages = transform.Find("Camera/Pages");
		if (pages == null)
		{
			return;
		}
		for (int i = 0; i < pages.childCount; i++)
		{
			Transform page = pages.GetChild(i);
			page.gameObject.SetActive(page.name == _kind.ToString());
		}
	}
}
