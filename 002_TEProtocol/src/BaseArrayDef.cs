/*
 * Holds fixed numeric tables as public static arrays. The static constructor fills them, and C#
 * runs it before any of them is first read. There are no methods, so callers index the arrays
 * directly. Fields whose names end in _Ver have a first dimension of two (index 0 and 1), except
 * the two FinishCDFactor tables, which have seven rows of three columns. No field is readonly, so
 * code that writes an element or reassigns a field changes what every later reader sees.
 */
namespace TEProtocol
{
	public class BaseArrayDef
	{
		/// <summary>
		/// Arrays made with new int[n] or new float[n] start as all zeros, so an index left
		/// unassigned here reads 0. ChangeNameCost, RedPacketTypeList, RaceFinishGetIntegral,
		/// WorldBossEnterFwb_Ver and UnionBattleMateTime get their zero entries this way.
		/// </summary>
		static BaseArrayDef()
		{
			int[] oneFwbEquipMJ_Ver = new int[2];
			oneFwbEquipMJ_Ver[0] = 500;
			oneFwbEquipMJ_Ver[1] = 200;
			BaseArrayDef.OneFwbEquipMJ_Ver = oneFwbEquipMJ_Ver;
			int[] forgeShopTimeStage_Ver = new int[2];
			forgeShopTimeStage_Ver[0] = 3600;
			forgeShopTimeStage_Ver[1] = 21600;
			BaseArrayDef.ForgeShopTimeStage_Ver = forgeShopTimeStage_Ver;
			int[] activityFubenBuyTime_Ver = new int[2];
			activityFubenBuyTime_Ver[0] = 1;
			activityFubenBuyTime_Ver[1] = 1;
			BaseArrayDef.ActivityFubenBuyTime_Ver = activityFubenBuyTime_Ver;
			int[] activityFubenBuyCost_Ver = new int[2];
			activityFubenBuyCost_Ver[0] = 100;
			activityFubenBuyCost_Ver[1] = 100;
			BaseArrayDef.ActivityFubenBuyCost_Ver = activityFubenBuyCost_Ver;
			int[] spinRewardNeedFwb_Ver = new int[2];
			spinRewardNeedFwb_Ver[0] = 50;
			spinRewardNeedFwb_Ver[1] = 100;
			BaseArrayDef.SpinRewardNeedFwb_Ver = spinRewardNeedFwb_Ver;
			// The row comes first, so ENFinishCDFactor_Ver[2, 1] is 815. Rows 0 and 1 are equal,
			// and rows 2 and 3 differ only in column 0 (69 against 270).
			BaseArrayDef.ENFinishCDFactor_Ver = new int[,]
			{
				{
					19,
					230,
					750
				},
				{
					19,
					230,
					750
				},
				{
					69,
					815,
					2625
				},
				{
					270,
					815,
					2625
				},
				{
					79,
					920,
					3000
				},
				{
					39,
					460,
					2500
				},
				{
					59,
					690,
					2250
				}
			};
			// All seven rows are 19, 230, 750, the same as rows 0 and 1 of ENFinishCDFactor_Ver,
			// so the row index changes nothing here.
			BaseArrayDef.CNFinishCDFactor_Ver = new int[,]
			{
				{
					19,
					230,
					750
				},
				{
					19,
					230,
					750
				},
				{
					19,
					230,
					750
				},
				{
					19,
					230,
					750
				},
				{
					19,
					230,
					750
				},
				{
					19,
					230,
					750
				},
				{
					19,
					230,
					750
				}
			};
			int[] createSparFwbTenCost_Ver = new int[2];
			createSparFwbTenCost_Ver[0] = 1999;
			createSparFwbTenCost_Ver[1] = 680;
			BaseArrayDef.CreateSparFwbTenCost_Ver = createSparFwbTenCost_Ver;
			int[] soulExtractFwbSingle_Ver = new int[2];
			soulExtractFwbSingle_Ver[0] = 199;
			soulExtractFwbSingle_Ver[1] = 50;
			BaseArrayDef.SoulExtractFwbSingle_Ver = soulExtractFwbSingle_Ver;
			int[] soulExtractFwbTen_Ver = new int[2];
			soulExtractFwbTen_Ver[0] = 1799;
			soulExtractFwbTen_Ver[1] = 450;
			BaseArrayDef.SoulExtractFwbTen_Ver = soulExtractFwbTen_Ver;
			int[] createUnionCost_Ver = new int[2];
			createUnionCost_Ver[0] = 500;
			createUnionCost_Ver[1] = 200;
			BaseArrayDef.CreateUnionCost_Ver = createUnionCost_Ver;
			int[] teamBossPurchaseCard_Ver = new int[2];
			teamBossPurchaseCard_Ver[0] = 250;
			teamBossPurchaseCard_Ver[1] = 50;
			BaseArrayDef.TeamBossPurchaseCard_Ver = teamBossPurchaseCard_Ver;
			// Two rows of six columns, so BuyStrengthCost_Ver[1, 3] is 100. BuyStrengthCostNum_Ver
			// below holds 6 in both entries, equal to this row length, and stays 6 if a column is
			// added here unless it is edited too.
			BaseArrayDef.BuyStrengthCost_Ver = new int[,]
			{
				{
					50,
					100,
					150,
					200,
					200,
					250
				},
				{
					20,
					50,
					50,
					100,
					100,
					100
				}
			};
			int[] buyStrengthCostNum_Ver = new int[2];
			buyStrengthCostNum_Ver[0] = 6;
			buyStrengthCostNum_Ver[1] = 6;
			BaseArrayDef.BuyStrengthCostNum_Ver = buyStrengthCostNum_Ver;
			int[] numOfBuyStrength_Ver = new int[2];
			numOfBuyStrength_Ver[0] = 10;
			numOfBuyStrength_Ver[1] = 20;
			BaseArrayDef.NumOfBuyStrength_Ver = numOfBuyStrength_Ver;
			// A two-by-two table: PlunderRefreshCost_Ver[0, 1] is 1000 and [1, 1] is 200.
			BaseArrayDef.PlunderRefreshCost_Ver = new int[,]
			{
				{
					100,
					1000
				},
				{
					20,
					200
				}
			};
			// Three entries, the same length as RaceRewardIntegral below; at index 1 the two
			// arrays hold 3 and 10.
			BaseArrayDef.RaceRewardNeedTimes = new int[]
			{
				1,
				3,
				5
			};
			BaseArrayDef.RaceRewardIntegral = new int[]
			{
				5,
				10,
				20
			};
			// Index 0 is never assigned, so the array reads 0, 100, 200.
			int[] changeNameCost = new int[3];
			changeNameCost[1] = 100;
			changeNameCost[2] = 200;
			BaseArrayDef.ChangeNameCost = changeNameCost;
			// This array, BuyFwbExChangeCost and BuyMJLimitTimes all have four columns, and column
			// 3 is 0 in every row of each.
			BaseArrayDef.BuyMJExChangeGet = new int[]
			{
				15000,
				50000,
				200000,
				0
			};
			BaseArrayDef.BuyFwbExChangeCost = new int[,]
			{
				{
					10,
					50,
					200,
					0
				},
				{
					10,
					50,
					200,
					0
				}
			};
			// BuyMJLimitTimes[0, 1] is 5 and BuyMJLimitTimes[1, 1] is 1.
			BaseArrayDef.BuyMJLimitTimes = new int[,]
			{
				{
					10,
					5,
					2,
					0
				},
				{
					1,
					1,
					1,
					0
				}
			};
			// Six ascending values starting at 1, so valid indexes are 0 to 5.
			BaseArrayDef.HeroSparUnlockLV = new int[]
			{
				1,
				20,
				30,
				35,
				40,
				45
			};
			// Ten entries, so an index must stay in 0 to 9.
			BaseArrayDef.RaceRobotPowerPecList = new float[]
			{
				0.7f,
				0.9f,
				0.8f,
				1f,
				0.9f,
				1.1f,
				0.9f,
				1.3f,
				0.9f,
				1.5f
			};
			// Five entries, and the first two are 0f.
			BaseArrayDef.RaceRobotAttecPecList = new float[]
			{
				0f,
				0f,
				0.1f,
				0.2f,
				0.3f
			};
			// Index 0 keeps its default 0, so the array reads 0, 1.
			int[] redPacketTypeList = new int[2];
			redPacketTypeList[1] = 1;
			BaseArrayDef.RedPacketTypeList = redPacketTypeList;
			BaseArrayDef.RedPacketNumList = new int[]
			{
				10,
				30,
				50
			};
			// Same two-by-six shape as BuyStrengthCost_Ver, with its column count of 6 kept in
			// FreeStrengthListNum_Ver. The rows differ only at columns 2 and 5 (10 against 15).
			BaseArrayDef.FreeStrengthList_Ver = new int[,]
			{
				{
					12,
					13,
					10,
					18,
					19,
					10
				},
				{
					12,
					13,
					15,
					18,
					19,
					15
				}
			};
			int[] freeStrengthListNum_Ver = new int[2];
			freeStrengthListNum_Ver[0] = 6;
			freeStrengthListNum_Ver[1] = 6;
			BaseArrayDef.FreeStrengthListNum_Ver = freeStrengthListNum_Ver;
			// Index 0 stays 0, so the array reads 0, 3, 1.
			int[] raceFinishGetIntegral = new int[3];
			raceFinishGetIntegral[1] = 3;
			raceFinishGetIntegral[2] = 1;
			BaseArrayDef.RaceFinishGetIntegral = raceFinishGetIntegral;
			int[] answerQuestionList = new int[2];
			answerQuestionList[0] = 12;
			answerQuestionList[1] = 13;
			BaseArrayDef.AnswerQuestionList = answerQuestionList;
			// A float array, unlike most of its neighbours, so entries can hold fractions such as
			// 12.5f.
			float[] worldBossTimeList = new float[2];
			worldBossTimeList[0] = 12.5f;
			worldBossTimeList[1] = 13.5f;
			BaseArrayDef.WorldBossTimeList = worldBossTimeList;
			int[] worldBossEnterCD_Ver = new int[2];
			worldBossEnterCD_Ver[0] = 30;
			worldBossEnterCD_Ver[1] = 300;
			BaseArrayDef.WorldBossEnterCD_Ver = worldBossEnterCD_Ver;
			// Only index 0 is set, so index 1 stays 0.
			int[] worldBossEnterFwb_Ver = new int[2];
			worldBossEnterFwb_Ver[0] = 20;
			BaseArrayDef.WorldBossEnterFwb_Ver = worldBossEnterFwb_Ver;
			float[] unionBattleTimeList = new float[2];
			unionBattleTimeList[0] = 19f;
			unionBattleTimeList[1] = 21f;
			BaseArrayDef.UnionBattleTimeList = unionBattleTimeList;
			// Index 0 stays 0, so the array reads 0, 24.
			int[] unionBattleMateTime = new int[2];
			unionBattleMateTime[1] = 24;
			BaseArrayDef.UnionBattleMateTime = unionBattleMateTime;
			// Five floats; the first three are 0.3f and the last two are 0.2f.
			BaseArrayDef.UnionBattleExtralBuff = new float[]
			{
				0.3f,
				0.3f,
				0.3f,
				0.2f,
				0.2f
			};
		}

		public static int[] OneFwbEquipMJ_Ver;

		public static int[] ForgeShopTimeStage_Ver;

		public static int[] ActivityFubenBuyTime_Ver;

		public static int[] ActivityFubenBuyCost_Ver;

		public static int[] SpinRewardNeedFwb_Ver;

		public static int[,] ENFinishCDFactor_Ver;

		public static int[,] CNFinishCDFactor_Ver;

		public static int[] CreateSparFwbTenCost_Ver;

		public static int[] SoulExtractFwbSingle_Ver;

		public static int[] SoulExtractFwbTen_Ver;

		public static int[] CreateUnionCost_Ver;

		public static int[] TeamBossPurchaseCard_Ver;

		public static int[,] BuyStrengthCost_Ver;

		public static int[] BuyStrengthCostNum_Ver;

		public static int[] NumOfBuyStrength_Ver;

		public static int[,] PlunderRefreshCost_Ver;

		public static int[] RaceRewardNeedTimes;

		public static int[] RaceRewardIntegral;

		public static int[] ChangeNameCost;

		public static int[] BuyMJExChangeGet;

		public static int[,] BuyFwbExChangeCost;

		public static int[,] BuyMJLimitTimes;

		public static int[] HeroSparUnlockLV;

		public static float[] RaceRobotPowerPecList;

		public static float[] RaceRobotAttecPecList;

		public static int[] RedPacketTypeList;

		public static int[] RedPacketNumList;

		public static int[,] FreeStrengthList_Ver;

		public static int[] FreeStrengthListNum_Ver;

		public static int[] RaceFinishGetIntegral;

		public static int[] AnswerQuestionList;

		public static float[] WorldBossTimeList;

		public static int[] WorldBossEnterCD_Ver;

		public static int[] WorldBossEnterFwb_Ver;

		public static float[] UnionBattleTimeList;

		public static int[] UnionBattleMateTime;

		public static float[] UnionBattleExtralBuff;
	}
}
