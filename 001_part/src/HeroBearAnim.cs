/*
 * Drives a bear Animator through its integer "amin" parameter: SetAmin writes it directly, and
 * ReturnToNull, meant for animation notifications, forwards the kind to the optional
 * _animatorCalll delegate before resetting the state.
 */
using UnityEngine;

public class HeroBearAnim : MonoBehaviour
{
    /// <summary>
    /// 英雄熊动画控制器
    /// </summary>
    public Animator _anim;
    /// <summary>
    /// 动画通知回调
    /// </summary>
    public AnimatorCalll _animatorCalll;
    public delegate void AnimatorCalll(int kind);
    /// <summary>
    /// 设置小熊动画
    /// </summary>
    /// <param name="id"></param>
    public void SetAmin(int id)
    {
        _anim.SetInteger("amin", id);
    }
    /// <summary>
    /// 动画播完归零
    /// </summary>
    public void ReturnToNull(int kind )
    {
        if (_animatorCalll != null)
        {
            _animatorCalll(kind);
        }
       // The callback runs first, so for kinds 10086 and 10000 any "amin" value it sets is
       // replaced with Voice; 20010 and other kinds leave the state untouched.
       switch (kind)
            {
                case 20010:
                    break;
                case 10086:
                   _anim.SetInteger("amin", (int)OpenRandomNewHero.Act_BearAction.Voice);
                    break;
                case 10000:
                   _anim.SetInteger("amin", (int)OpenRandomNewHero.Act_BearAction.Voice);//修改熊动画状态为说话
                    break;
            }
        
    }
    
  

}
