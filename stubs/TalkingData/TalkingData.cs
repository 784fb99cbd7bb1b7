// Stands in for TalkingData Game Analytics: each call is recorded in TalkingDataGA.Records ("Call arg arg ..."); nothing is sent.
using System.Collections.Generic;

public static class TalkingDataGA
{
	public static readonly List<string> Records = new List<string>();

	internal static void Record(params object[] call)
	{
		lock (Records) Records.Add(string.Join(" ", call));
	}

	public static void OnStart(string appID, string channelId) { Record("OnStart", appID, channelId); }

	public static void OnEnd() { Record("OnEnd"); }

	public static void OnKill() { Record("OnKill"); }

	public static void OnEvent(string actionId, Dictionary<string, object> parameters)
	{
		Record("OnEvent", actionId, parameters == null ? string.Empty : string.Join(",", parameters));
	}
}

public enum AccountType { REGISTERED = 1 }

public class TDGAAccount
{
	readonly string accountId;

	TDGAAccount(string accountId)
	{
		this.accountId = accountId;
	}

	public static TDGAAccount SetAccount(string accountId)
	{
		TalkingDataGA.Record("SetAccount", accountId);
		return new TDGAAccount(accountId);
	}

	public void SetLevel(int level) { TalkingDataGA.Record("SetLevel", accountId, level); }

	public void SetGameServer(string gameServer) { TalkingDataGA.Record("SetGameServer", accountId, gameServer); }

	public void SetAccountType(AccountType type) { TalkingDataGA.Record("SetAccountType", accountId, type); }

	public void SetAccountName(string accountName) { TalkingDataGA.Record("SetAccountName", accountId, accountName); }
}

public static class TDGAVirtualCurrency
{
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
	{
		TalkingDataGA.Record("OnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
	}

	public static void OnChargeSuccess(string orderId) { TalkingDataGA.Record("OnChargeSuccess", orderId); }

	public static void OnReward(double virtualCurrencyAmount, string reason) { TalkingDataGA.Record("OnReward", virtualCurrencyAmount, reason); }
}

public static class TDGAItem
{
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) { TalkingDataGA.Record("OnPurchase", item, itemNumber, priceInVirtualCurrency); }

	public static void OnUse(string item, int itemNumber) { TalkingDataGA.Record("OnUse", item, itemNumber); }
}

public static class TDGAMission
{
	public static void OnBegin(string missionId) { TalkingDataGA.Record("OnBegin", missionId); }

	public static void OnCompleted(string missionId) { TalkingDataGA.Record("OnCompleted", missionId); }

	public static void OnFailed(string missionId, string cause) { TalkingDataGA.Record("OnFailed", missionId, cause); }
}
