/// <summary>
/// Plain data holder for two double values named as Y rotations.
/// </summary>
public class JalralinCityRoleCfg
{
	public double rotateY;
	public double trainRotY;
}
