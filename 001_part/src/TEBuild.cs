/*
 * Toggles a building's two overhead marks from build state events.
 */
using UnityEngine;

public class TEBuild : MonoBehaviour
{
	//BuildingGM.SendBuildEvnet 的状态: 1 问号, 2 感叹号, 3 都隐藏
	public void OnBuildStateEvent(BuildingStateBase e)
	{
		// Other states are ignored; state 3 hides both marks because neither comparison matches.
		if (e.state < 1 || e.state > 3)
		{
			return;
		}
		SetMark("pt/wenhao_1", e.state == 1);
		SetMark("pt/gantanhao", e.state == 2);
	}

	private void SetMark(string path, bool show)
	{
		Transform mark = transform.Find(path);
		if (mark != null)
		{
			mark.gameObject.SetActive(show);
		}
	}
}
