/*
 * Drives the ball's Animator: kinds 1–3 each set one bool to true, kind 0 clears all three, and
 * animation event 1001 advances to kind 2.
 */
using UnityEngine;
public class FactionPKBall : MonoBehaviour {
	public  Animator anim;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

	}

	public void SetAnimation(int kind){
			
				if (kind == 1){
					anim.SetBool ("startM", true);	
				}else if (kind == 2){
					anim.SetBool ("Matching", true);	
				}else if (kind == 3){
					anim.SetBool ("MatchingF", true);
				}else if(kind == 0){
					anim.SetBool ("startM", false);	
					anim.SetBool ("Matching", false);
					anim.SetBool ("MatchingF", false);	
				}
	}

	public void Delegate(int eve) {
		if (eve == 1001){
			SetAnimation(2);
		}
	}

}
