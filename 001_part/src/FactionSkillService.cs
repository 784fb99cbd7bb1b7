/*
 * Sends the request to train a union skill for the current user, passing the caller's delegate
 * straight through as the reply handler.
 */
using TEProtocol;

//联盟修炼技能的请求(UnionAction / union_UpgradeUnionSkill)
public class FactionSkillService
{
	private static FactionSkillService manager = null;

	public static FactionSkillService Manager()
	{
		if (manager == null)
		{
			manager = new FactionSkillService();
		}
		return manager;
	}

	//修炼技能skillID count次
	public void SendUpgradeSkill(int skillID, int count, TEServerEvent.ServerEventDelegate del)
	{
		TEServerAPI.UnionUpgradeSkillAPI(JalralinAccount.Manager().UserID, skillID, count, del);
	}
}
