// Stands in for iTween: the client only stops the tweens of an object (it starts none).
using UnityEngine;

public class iTween : MonoBehaviour
{
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
	}
}
