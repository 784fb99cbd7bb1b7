/*
 * Three generic parameter slots at 15 to 17, then TeamBattle_ actions from RoomList, 18, to
 * ChoiceReward, 33. Inserting a member renumbers everything after it.
 */
namespace TEProtocol
{
	public enum TETeamBattleParamCode
	{
		TeamBattle_Param1 = 15,
		TeamBattle_Param2,
		TeamBattle_Param3,
		TeamBattle_RoomList,
		TeamBattle_CreateRoom,
		TeamBattle_JoinRoom,
		TeamBattle_ExitRoom,
		TeamBattle_InWait,
		TeamBattle_CloseActor,
		TeamBattle_HeroStatue,
		TeamBattle_HeroPosEditor,
		TeamBattle_EnterFight,
		TeamBattle_Fight,
		TeamBattle_FightRound,
		TeamBattle_FightEnd,
		TeamBattle_InviteFriend,
		TeamBattle_InviteWorld,
		TeamBattle_ChatMsg,
		TeamBattle_ChoiceReward
	}
}
