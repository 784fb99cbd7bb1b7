//体力礼物来源
public enum TEGainVitType
{
	Friend = 1
}
