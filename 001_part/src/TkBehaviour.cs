using UnityEngine;

//所有窗口与渲染脚本的基类
public class TkBehaviour : MonoBehaviour
{
	//同步面板引用(查找子节点)
	public virtual void SynInspector()
	{
	}
}
