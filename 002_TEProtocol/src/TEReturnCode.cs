namespace TEProtocol
{
	public enum TEReturnCode
	{
		Ok = 1,
		Fail,
		Offline,
		InvalidOperation,
		InvalidOperationParameter,
		InvalidUserID,
		InvalidGMID,
		InvalidDBCon,
		InvalidCost,
		PlayerInGame,
		PlayerBeInAttacked,
		NotHavePlayer,
		IsYourFriend,
		BeSendAskFriend,
		CanGiveGift,
		ErrorFriendReleate,
		Union_NameBeUsed,
		Union_isNon,
		Union_InUnion,
		Union_InMaxPeople,
		Union_DonApply,
		Union_HadApply,
		Union_limitAccess,
		ClientTimeError
	}
}
