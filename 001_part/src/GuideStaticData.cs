using UnityEngine;

//新手引导静态数据, id = 引导id * 100 + 步骤
public class GuideStaticData
{
	public int id;
	public int step;
	public int type;			//1,2 对话 3 任务气泡 4 点击箭头 5,6,7 提示
	public int shadeType;		//0 方形 1,2 圆形 3 无
	public string text;
	public int nextKind;		//1 自动进入下一步
	public Vector2 offsetVect;
	public Vector2 sizeVect;
	public int showEffect;
	public int iconId;
}
