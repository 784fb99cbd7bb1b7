namespace TEProtocol
{
	public enum TEHeroPParamCode
	{
		ID = 15,
		pz,
		lv,
		star,
		InTrained,
		startTime,
		endTime,
		updateTime,
		FightPos,
		PotionList,
		SkinID,
		NextEnergyTime,
		Energy,
		ExtralSoulType,
		ExtralSoulNum,
		Hero_Build,
		Hero_LVUp,
		Hero_SpeedLVUp,
		Hero_CancelLVUp,
		Hero_PZUp,
		Hero_UpdateStatue,
		Hero_ExtralSoul,
		Hero_MixSoul,
		Hero_SetFightPos,
		Hero_ResloveSoul,
		Hero_HearBySoul,
		Hero_UseSkin,
		Hero_FillSkin,
		Hero_RecoverEnergy,
		Hero_BuySoulTimes
	}
}
