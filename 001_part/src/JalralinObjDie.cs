/*
 * Sinks a dead character's body down to y = -1 and then destroys it two seconds later.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 死亡故事
/// </summary>
public class JalralinObjDie : MonoBehaviour {
	private JalralinBtLogicCharactor _h; 
	// Use this for initialization
	void Start () {
		Vector3 target = gameObject.transform.position;
		target.y = -1;
		// With SetSpeedBased, 0.03 is a speed in units per second rather than a duration.
		transform.DOMove(target, 0.03f).SetSpeedBased().OnComplete(_OnCompleteMoveTo);
		_h = GetComponent<JalralinBtLogicCharactor>();
	}
	private void _OnCompleteMoveTo()
	{
		Destroy(_h.gameObject, 2);
	}
	
}
