/*
 * Shows the rune description panel in place of the main layer.
 */
using UnityEngine;

//秘文柱界面
public class RunePillarUI : JalralinUICtrl
{
	//符文套装与属性说明
	public void BtnRuneDesc()
	{
		transform.Find("Camera/ZLayer").gameObject.SetActive(false);
		transform.Find("Camera/RuneDesc").gameObject.SetActive(true);
	}
}
