//放入战斗队伍的英雄
public class HeroTeam
{
	public MyHeroInfo Hero;
	//英雄在队伍阵型(每行五格)中的位置
	public int HeroFightPos;

	public UnitPt Pt
	{
		get
		{
			UnitPt pt = new UnitPt();
			// Row is position divided by 5, column is position mod 5, so 7 gives (1, 2).
			pt.x = HeroFightPos / 5;
			pt.y = HeroFightPos % 5;
			return pt;
		}
	}
}
