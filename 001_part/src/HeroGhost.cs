using UnityEngine;

/// <summary>
/// Component with empty Start and Update; it adds no behaviour of its own.
/// </summary>
public class HeroGhost : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
