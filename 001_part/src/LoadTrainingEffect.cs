/*
 * Marks training slots as locked: SetLoadNum finds the sibling FuncProducer once, then activates
 * the "suo" child of every pts entry from the given index onward.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadTrainingEffect : MonoBehaviour {

	public string effectPath = string.Empty;
	public List<GameObject> parentList;
	int loadNum;
	FuncProducer parent;

	void Start () {
	}

	void EffectLoadOK(GameObject obj){
	}

	public void SetLoadNum(int num){
		
		if(parent == null){
			parent = this.gameObject.GetComponent<FuncProducer>();
		}
		loadNum = num;
		for (int i = num; i < parent.pts.Length; i++) {
			if(parent.pts[i].Find ("suo") != null){
				parent.pts[i].Find ("suo").gameObject.SetActive(true);
			}
		}
	}
}
