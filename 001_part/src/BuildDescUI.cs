/*
 * Description window that clones a shop building icon under its camera root. The clone is tweened
 * from the icon's world position to local zero and to the given scale, and the name and
 * description labels are filled.
 */
using UnityEngine;

//建筑描述界面
public class BuildDescUI : JalralinUICtrl
{
	//从商店的建筑图标处放大显示建筑图标, 并显示名字和描述
	public void ShowIcon(Transform parentCamera, Transform ico, Vector3 pos, Vector3 scale, CityStaticData data, float time, GameObject parentObj, string func)
	{
		Transform root = transform.Find("Camera");
		GameObject icon = TEPublicFunc.CloneGameObject(root.gameObject, ico.gameObject, "BuildIco");
		icon.transform.position = ico.position;
		TweenPosition.Begin(icon, time, Vector3.zero);
		TweenScale.Begin(icon, time, scale);
		TEPublicFunc.FillLabel(root, "Name", data.Name, true);
		TEPublicFunc.FillLabel(root, "Desc", data.Desc, true);
	}
}
