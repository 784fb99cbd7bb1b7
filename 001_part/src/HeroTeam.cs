//a hero placed in a fight team
public class HeroTeam
{
	public MyHeroInfo Hero;
	//the hero's place in the team's grid of rows of five
	public int HeroFightPos;

	public UnitPt Pt
	{
		get
		{
			UnitPt pt = new UnitPt();
			pt.x = HeroFightPos / 5;
			pt.y = HeroFightPos % 5;
			return pt;
		}
	}
}
