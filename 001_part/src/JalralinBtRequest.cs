/*
 * Declares OperationCode, whose members each take the integer value of a TETeamBattleParamCode
 * from TEProtocol, so a received protocol code can be cast straight to an OperationCode and back.
 * Member names and the codes they are bound to are worded differently, so matching goes by the
 * assigned code, not by the name.
 */
using TEProtocol;

public class JalralinBtRequest
{
	//组队boss房间的事件(TeamBattleAction), 值为引起它的请求
	public enum OperationCode
	{
		OC_TEAM_BATTLE_E_TEAM_ADD_FRIEND = (int)TETeamBattleParamCode.TeamBattle_JoinRoom,
		OC_TEAM_BATTLE_E_TEAM_CHANGE_PEOPLE = (int)TETeamBattleParamCode.TeamBattle_ExitRoom,
		OC_TEAM_BATTLE_E_CONTROL_PREPARE = (int)TETeamBattleParamCode.TeamBattle_InWait,
		OC_TEAM_BATTLE_E_CONTROL_ROOM_USES = (int)TETeamBattleParamCode.TeamBattle_CloseActor,
		OC_TEAM_BATTLE_E_SET_HERO = (int)TETeamBattleParamCode.TeamBattle_HeroStatue,
		OC_TEAM_BATTLE_E_EDITOR_POS = (int)TETeamBattleParamCode.TeamBattle_HeroPosEditor,
		OC_TEAM_BATTLE_E_ENTER_FIGHT = (int)TETeamBattleParamCode.TeamBattle_EnterFight,
		OC_TEAM_BATTLE_E_START_FIGHT = (int)TETeamBattleParamCode.TeamBattle_Fight,
		OC_TEAM_BATTLE_E_PLAY_FIGHT = (int)TETeamBattleParamCode.TeamBattle_FightRound,
		OC_TEAM_BATTLE_E_END_FIGHT = (int)TETeamBattleParamCode.TeamBattle_FightEnd,
		OC_TEAM_BATTLE_E_CALL_ENTER_ROOM = (int)TETeamBattleParamCode.TeamBattle_InviteFriend,
		OC_TEAM_BATTLE_E_ROOM_CHAT = (int)TETeamBattleParamCode.TeamBattle_ChatMsg,
		OC_TEAM_BATTLE_E_CHOICE_A_CARD = (int)TETeamBattleParamCode.TeamBattle_ChoiceReward
	}
}
