//英雄品阶(quality表的一行)
public class QualityInfo
{
	public int Id;			//品质*100+星级
	public int Quality;		//品阶, 英雄静态属性按品阶配置
}
