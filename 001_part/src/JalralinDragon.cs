/*
 * Cycles a dragon's animator between face animation and flight on random delays. An animation
 * event with flag 1 resets faceAnim and schedules ToFly 4 to 10 seconds later, which sets fly and
 * starts the air path. OnFlyEnd clears fly and schedules PxAnim, which sets faceAnim back to 1.
 * Flag 2 plays the Dragon effect that Start loads.
 */
using System;
using UnityEngine;
using LitJson;

public class JalralinDragon : MonoBehaviour
{
    protected float randomT;
    public Animator dragonAnim;
	// Use this for initialization
	void  Start ()
    {
        TEEffectCtrl.Manager().LoadEffectByPath(transform, "Dragon", "UIEffect/cityEffect/Dragons Flame", 1, (o) => { });
	}

    public void OnFlyEnd()
    {
        dragonAnim.SetBool("fly", false);
        RandomDoFunc(4, 10, "PxAnim");
    }

    protected void RandomDoFunc(float min, float max, string func)
    {
        randomT = UnityEngine.Random.Range(min, max);
        Invoke(func, randomT);
    }

    public void PxAnim()
    {
        dragonAnim.SetInteger("faceAnim", 1);
    }

    public void ToFly()
    {
        dragonAnim.SetBool("fly", true);
        DragonyFlySytstem.shared.airSystem.StartPath();
    }


    private static JalralinResLoaderManager.OnSynDone mg;

    public void OnAnimDelegate(int flag)
    {
        switch (flag)
        {
            case 1:
                dragonAnim.SetInteger("faceAnim", 0);
                RandomDoFunc(4,10,"ToFly");
                break;
            case 2:
                TEEffectCtrl.Manager().MakeEffect("Dragon", 0);
                break;
        }
    }
}
