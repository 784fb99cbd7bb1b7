/*
 * Shows exactly one level model. The level is clamped to 1..Length, so lv 0 shows the first model
 * and lv 9 with three models shows the third.
 */
using UnityEngine;

public class CityModelPacker : MonoBehaviour
{
	public GameObject[] levelModels;

	public void SetLevel(int lv)
	{
		if(levelModels == null || levelModels.Length == 0)
			return;
		int index = Mathf.Clamp(lv, 1, levelModels.Length) - 1;
		for(int i = 0; i < levelModels.Length; i++)
		{
			if(levelModels[i] != null)
			{
				levelModels[i].SetActive(i == index);
			}
		}
	}
}
