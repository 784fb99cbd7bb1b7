namespace TEProtocol
{
	public enum TEBasePParamCode
	{
		fwb = 15,
		gold,
		mj,
		IconID,
		PlayerName,
		Exp,
		jc,
		Level,
		ProtectTime,
		FightPower,
		ProtectPower,
		unionID,
		unionPost,
		unionName,
		unionRes,
		unionMaxRes,
		unionFlag,
		newerTask,
		speakers,
		OnlineTime,
		lastTime,
		VipLevel,
		VipExp,
		VipEndTime,
		VipNextStatue,
		Extr_Ranking
	}
}
