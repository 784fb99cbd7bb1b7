/*
 * Equipment keys 15 to 27; EquitGMID is an alias of id, 17.
 */
namespace TEProtocol
{
	public enum TEEquipParamCode
	{
		uses = 15,
		num,
		id,
		damageData,
		skillData,
		PotionList,
		forgeEquipID,
		Equip_Buy,
		Equip_Forge,
		Equip_Uses,
		Equip_Sell,
		Equip_Secret,
		Equip_SecretBuy,
		EquitGMID = id
	}
}
