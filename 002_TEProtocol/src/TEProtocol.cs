namespace TEProtocol
{
/// <summary>
/// 联盟参数编号
/// </summary>
public enum TEUnionParamCode {

	/// <summary>
	/// 联盟id，唯一象.
	/// </summary>
	unionID = 15,
	/// <summary>
	/// 联盟名称.
	/// </summary>
	Name = 16,
	/// <summary>
	/// 联盟公告.
	/// </summary>
	descipt = 17,
	/// <summary>
	/// 加入类型
	/// </summary>
	joinType = 18,
	/// <summary>
	/// 会长ID
	/// </summary>
	Leader = 19,
	/// <summary>
	/// 会长名称
	/// </summary>
	LeaderName = 20,
	/// <summary>
	/// 宣言
	/// </summary>
	notice = 21,
	/// <summary>
	/// 当前人数
	/// </summary>
	num = 22,
	/// <summary>
	/// 上限人数
	/// </summary>
	maxnum = 23,
	/// <summary>
	/// 联盟资源
	/// </summary>
	Res = 24,
	/// <summary>
	/// 联盟等级
	/// </summary>
	LV = 25,
	/// <summary>
	/// 资源下次恢复时间
	/// </summary>
	NextResTime = 26,
	/// <summary>
	/// 联盟战开放时间
	/// </summary>
	unionBattleTime = 27,
	/// <summary>
	/// 据点专属能源
	/// </summary>
	unionEnergy = 28,
	/// <summary>
	/// 玩家ID
	/// </summary>
	memberID = 29,
	/// <summary>
	/// 玩家的职位
	/// </summary>
	unionPost = 30,
	/// <summary>
	/// 装备ID
	/// </summary>
	equipID = 31,
	/// <summary>
	/// 联盟的公告
	/// </summary>
	message = 32,

	/// <summary>
	/// 联盟搜索
	/// </summary>
	union_Search = 33,
	/// <summary>
	/// 联盟刷新数据
	/// </summary>
	union_RandomData = 34,
	/// <summary>
	/// 联盟列表数据
	/// </summary>
	union_allData = 35,
	/// <summary>
	/// 请求联盟数据
	/// </summary>
	union_AskData = 36,
	/// <summary>
	/// 创建联盟
	/// </summary>
	union_create = 37,
	/// <summary>
	/// 修改联盟公告
	/// </summary>
	union_editor = 38,
	/// <summary>
	/// 申请加入联盟
	/// </summary>
	union_Apply = 39,
	/// <summary>
	/// 拒绝加入联盟
	/// </summary>
	union_refuse = 40,
	/// <summary>
	/// 同意加入联盟
	/// </summary>
	union_accept = 41,
	/// <summary>
	/// 职位变动
	/// </summary>
	union_postChange = 42,
	/// <summary>
	/// 踢出联盟
	/// </summary>
	union_kick = 43,
	/// <summary>
	/// 退出联盟
	/// </summary>
	union_Exit = 44,
	/// <summary>
	/// 解散联盟
	/// </summary>
	union_disMiss = 45,
	/// <summary>
	/// 联盟聊天记录返回给客户端
	/// </summary>
	union_ChatData = 46,
	/// <summary>
	/// 发送联盟聊天
	/// </summary>
	union_sendChat = 47,
	/// <summary>
	/// 联盟升级
	/// </summary>
	union_LevelUp = 48,
	/// <summary>
	/// 联盟捐献
	/// </summary>
	union_GiveThings = 49,
	/// <summary>
	/// 升级联盟科技
	/// </summary>
	union_UpgradeUnionSkill = 50,
	/// <summary>
	/// 据点闲置列表
	/// </summary>
	union_BuildingList = 51,
	/// <summary>
	/// 玩家移动据点
	/// </summary>
	union_MoveBuilding = 52,
	/// <summary>
	/// 玩家完成某个操作
	/// </summary>
	union_MemberStatue = 53,
	/// <summary>
	/// These members are aliases: each takes the numeric value of the member it names, so one
	/// number has two names. Enum.ToString may print either name for that value, and a switch that
	/// lists both an alias and its target fails to compile with a duplicate case label.
	/// </summary>
	TEUnionParamCode_UnionInfo = unionID, // 联盟数据起始编号
	/// <summary>
	/// The value is taken from TEPublicParamCode.Action, so renumbering that enum changes this code
	/// as well. It may coincide with a member of this enum.
	/// </summary>
	TEUnionParamCode_ActionType = (int)TEPublicParamCode.Action, // 联盟事件类型
	TEUnionParamCode_OtherGMID = memberID, // 玩家ID
	TEUnionParamCode_PositionType = unionPost, // 玩家的职位
	TEUnionParamCode_InvitationNameOrNotice = notice, // 宣言
	TEUnionParamCode_MaxMemberNum = maxnum, // 上限人数
	TEUnionParamCode_ResourceAmount = Res, // 联盟资源
	TEUnionParamCode_Level = LV, // 联盟等级
	/// <summary>
	/// This is the edit-bulletin request code union_editor (38), not the bulletin field descipt
	/// (17).
	/// </summary>
	TEUnionParamCode_Bulletin = union_editor, // 修改联盟公告
	/// <summary>
	/// This is the apply-to-join request code union_Apply (39), so the apply list and the join
	/// request share one number.
	/// </summary>
	TEUnionParamCode_ApplyList = union_Apply, // 申请加入联盟
	TEUnionParamCode_AgreeJoin = union_accept, // 同意加入联盟
	TEUnionParamCode_ChangePosition = union_postChange, // 职位变动
	TEUnionParamCode_TranKick = union_kick, // 踢出联盟
	TEUnionParamCode_LeaveUnion = union_Exit, // 退出联盟
	TEUnionParamCode_DissolutionUnion = union_disMiss, // 解散联盟
	TEUnionMessage_Event = union_sendChat, // 联盟消息
	TEUnionParamCode_Upgrade = union_LevelUp, // 联盟升级
	TEUnionParamCode_UnionDonate = union_GiveThings, // 联盟捐献
	TEUnionParamCode_MemberStatus = union_MemberStatue, // 成员在线状态
	/// <summary>
	/// From here the values are literal and continue after union_MemberStatue = 53. A new named
	/// member must not take 54 to 56 unless it is meant to be an alias of these.
	/// </summary>
	TEUnionParamCode_ChatChannel = 54, // 事件数据
	TEUnionParamCode_NobleMetalResource = 55, // 捐献的fwb
	TEUnionParamCode_LuxuryResource = 56, // 捐献的mj
}
/// <summary>
/// 玩家信息参数编号
/// </summary>
public enum TEUserInfoParamCode {

	/// <summary>
	/// 登录参数数据
	/// </summary>
	login = 0,
	/// <summary>
	/// 返回数据
	/// </summary>
	backP = 1,
	/// <summary>
	/// 角色基础数据
	/// </summary>
	baseP = 2,
	/// <summary>
	/// 建筑数据
	/// </summary>
	buildingP = 3,
	/// <summary>
	/// 英雄数据
	/// </summary>
	heroP = 4,
	/// <summary>
	/// 英雄皮肤数据
	/// </summary>
	heroSkinP = 5,
	/// <summary>
	/// 药水数据
	/// </summary>
	magicPotionP = 6,
	/// <summary>
	/// 技能书数据
	/// </summary>
	magicSparP = 7,
	/// <summary>
	/// 符石数据
	/// </summary>
	runestone = 8,
	/// <summary>
	/// 符文数据
	/// </summary>
	runestuff = 9,
	/// <summary>
	/// PVE副本数据
	/// </summary>
	pve = 10,
	/// <summary>
	/// 玩家交战数据
	/// </summary>
	FightDataP = 11,
	/// <summary>
	/// 英雄魂石数据
	/// </summary>
	heroSoulP = 12,
	/// <summary>
	/// 种族数据
	/// </summary>
	raceP = 13,
	/// <summary>
	/// 玩家活动相关数据
	/// </summary>
	baseActivity = 14,
	/// <summary>
	/// 玩家技能相关数据
	/// </summary>
	baseSkillP = 15,
	/// <summary>
	/// 玩家联盟相关数据
	/// </summary>
	baseUnionP = 16,
	/// <summary>
	/// 最大体力玩家数据
	/// </summary>
	MaxBaseData = 17,
}
/// <summary>
/// 战斗参数编号
/// </summary>
public enum TEVisitParamCode {

	/// <summary>
	/// 战斗id
	/// </summary>
	visitID = 15,
	/// <summary>
	/// 是否本战斗为副本战斗
	/// </summary>
	isFuben = 16,
	/// <summary>
	/// 战斗难度
	/// </summary>
	Difficult = 17,
	/// <summary>
	/// 星级
	/// </summary>
	Stars = 18,
	/// <summary>
	/// 进入战场刷新战场器数据
	/// </summary>
	Visit_BaseData = 19,
	/// <summary>
	/// 拜访刷新玩家器数据
	/// </summary>
	Visit_AttackData = 20,
	/// <summary>
	/// 获取所有玩家数据
	/// </summary>
	Visit_AllPlayerData = 21,
	/// <summary>
	/// 刷新玩家器数据
	/// </summary>
	Visit_RefreshPlayerData = 22,
	/// <summary>
	/// 进入战场,使用服务端数据
	/// </summary>
	Visit_EnterBattle = 23,
	/// <summary>
	/// 完成战斗
	/// </summary>
	Visit_FinishBattle = 24,
	/// <summary>
	/// 扫荡章节
	/// </summary>
	Visit_RaidBattle = 25,
	/// <summary>
	/// 领取章节宝箱奖励
	/// </summary>
	Visit_PveGetReward = 26,
	/// <summary>
	/// 预览进入战场,使用客户端数据
	/// </summary>
	Visit_Preview = 27,
	/// <summary>
	/// 体力购买
	/// </summary>
	Visit_BuyStrength = 28,
	/// <summary>
	/// 拜访刷新玩家基础数据
	/// </summary>
	Visit_PlayerBasePData = 29,
	/// <summary>
	/// 领取免费体力
	/// </summary>
	Visit_FreeStrength = 30,
}
/// <summary>
/// 世界BOSS相关参数编号
/// </summary>
public enum TEWorldBossParamCode {

	/// <summary>
	/// 参数1
	/// </summary>
	WorldBoss_Param1 = 15,
	/// <summary>
	/// 参数2
	/// </summary>
	WorldBoss_Param2 = 16,
	/// <summary>
	/// 参数3
	/// </summary>
	WorldBoss_Param3 = 17,
	/// <summary>
	/// 排行榜数据
	/// </summary>
	WorldBoss_RankList = 18,
	/// <summary>
	/// 世界boss数据
	/// </summary>
	WorldBoss_BossData = 19,
	/// <summary>
	/// 玩家与世界boss战斗开始
	/// </summary>
	WorldBoss_FightStart = 20,
	/// <summary>
	/// 玩家与世界boss战斗结束
	/// </summary>
	WorldBoss_FightEnd = 21,
}
}
