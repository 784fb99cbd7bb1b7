using UnityEngine;

//挂在竞技场匹配特效(UI/Arena/PanelEffect)上; 匹配成功时关闭
public class ArenaEffectManager : MonoBehaviour
{
}
