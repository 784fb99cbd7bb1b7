using UnityEngine;

//界面场景: 窗口都挂在场景节点之下
public class TEScene : MonoBehaviour
{
}
