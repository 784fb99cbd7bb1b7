/*
 * Drives the client through its buying flows and checks the results: top-up packs, the month card
 * and first-recharge gift, shop tabs, smithy, secret merchant, auction house, guild shop and VIP
 * window. Each test starts a fresh logged-in program through Fixture.StartAndLogin or
 * Fixture.LoginWith, and may add server replies in the before step so they win over the host's
 * replies file. It then clicks UI paths, waits game time, and checks shown labels, the requests
 * captured by GameServerStandIn and the account's balances. Across the tests, the asserted numbers
 * fit a login that starts with 500 fwb and 20000 mj. Every test ends by asserting that EngineLoop
 * recorded no exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using EldaTix;
using ExitGames.Client.Photon;
using PlatformSdk;
using TEProtocol;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	/// <summary>
	/// Reads the manager's fwb anew on each access, so an assert made after a click sees the
	/// balance as it is at that moment.
	/// </summary>
	static int Fwb => JalralinAccount.Manager().fwb;

	//the purchase records kept on the device, decrypted
	static string PurchaseFile()
	{
		// The purchase record lives in the engine's persistent data folder, which Fixture.Reset
		// points at a fresh temp folder, so each test starts without this file.
		string path = Path.Combine(Application.persistentDataPath, "playerPurchase");
		// Returns null when no file exists, which is how the unpaid test shows nothing was kept.
		// An existing but emptied record decrypts to "". The trailing newline is trimmed before
		// the characters are decrypted.
		return File.Exists(path) ? new string(JalralinEncrypt.DecryptBytes(File.ReadAllText(path).TrimEnd('\n').ToCharArray())) : null;
	}

	//runs body with the store stand-in answering paid
	static void Paying(Action body)
	{
		// Sdk.Paid is static and outlives the test. The finally block puts it back to false even
		// when body throws, so later clicks fall back to the unpaid answer.
		Sdk.Paid = true;
		try
		{
			body();
		}
		finally
		{
			Sdk.Paid = false;
		}
	}

	/// <summary>
	/// The prefix shared by every path inside the top-up window. The child "Itmes" is spelled as
	/// the scene names it.
	/// </summary>
	const string ResBuy = "ResBuy_UIResBuy/Camera/";

	[Fact]
	public void TopUpSellsTheMonthCardThenPaysOutTheCardAndTheFirstRechargeGift()
	{
		// This reply wins over the file's. It answers the FWB purchase with code 1 and a credit of
		// 300 in key 3, and key 17 echoes a receipt, so the month card purchase below is
		// confirmed.
		Fixture.StartAndLogin(() => Fixture.Reply(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_FWB, 1,
			(3, 300), (14, 10001), (17, "success;googlePay;0008;30;9a1e;成功"), (0, "1")));
		Fixture.Click("Main_UI/MainUI/Top/BtnResBuy");
		Fixture.Wait(0.5f);
		// Opening the top-up window asks the server for the pay list exactly once.
		Assert.Single(Fixture.Sent(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_PayList));
		Assert.Equal(("月卡(共3000符石)", "每天领取100符石\n首充再送100符石", "$4.99"), (Fixture.Label(ResBuy + "Move/Itmes/0/name"),
			Fixture.Label(ResBuy + "Move/Itmes/0/text"), Fixture.Label(ResBuy + "Move/Itmes/0/rmb")));
		// Slots 1 to 3 hold the packs after the month card in slot 0. Slot 4 must be absent, which
		// shows the list is not padded.
		Assert.Equal(new[] { "60符石", "300符石", "680符石" }, new[] { 1, 2, 3 }.Select(i => Fixture.Label(ResBuy + "Move/Itmes/" + i + "/name")));
		Assert.Equal("$11.99", Fixture.Label(ResBuy + "Move/Itmes/3/rmb"));
		Assert.Null(Fixture.Label(ResBuy + "Move/Itmes/4/name"));

		Paying(() => Fixture.Click(ResBuy + "Move/Itmes/0"));
		Fixture.Wait(0.5f);
		// The last "Pay" record written by Sdk shows what the store was asked to charge for the
		// clicked slot.
		Assert.StartsWith("Pay 100符石 价值30符石 1-30-0008-10001", Sdk.Records.Last(r => r.StartsWith("Pay")));
		// 500 at login plus the 300 credited by the confirming reply gives 800.
		Assert.Equal(800, Fwb);
		Assert.Equal(("月卡剩余30天", "领取"), (Fixture.Label(ResBuy + "Move/Itmes/0/name"), Fixture.Label(ResBuy + "Move/Itmes/0/BtnGet/Label")));

		Fixture.Click(ResBuy + "Move/Itmes/0/BtnGet");
		Fixture.Wait(0.5f);
		Assert.Single(Fixture.Sent(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_MCReward));
		// Claiming the month card's daily reward adds 100, so 800 becomes 900. The button then
		// shows its already-claimed text, so a second claim the same day is not offered.
		Assert.Equal(900, Fwb);
		Assert.Equal("今日已领取", Fixture.Label(ResBuy + "Move/Itmes/0/BtnGet/Label"));

		Fixture.Click(ResBuy + "FirstRecharge/BtnGetRew");
		Fixture.Wait(0.5f);
		Assert.Single(Fixture.Sent(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_FirstRushReward));
		// The first-recharge gift adds 100 fwb (900 to 1000) and 5000 mj (20000 to 25000). Its
		// button label vanishing shows the gift is marked claimed.
		Assert.Equal((1000, 25000), (Fwb, JalralinAccount.Manager().mj));
		Assert.Null(Fixture.Label(ResBuy + "FirstRecharge/BtnGetRew/Label"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AFirstRechargeGiftWhoseReplyCarriesNoRewardIsClaimedAndItsPanelCloses()
	{
		//the first recharge paid but its gift not claimed; the claim's reply carries no reward data
		Fixture.LoginWith(d => d["14"][8] = 1, () => Fixture.Reply(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_FirstRushReward, 1));
		Fixture.Click("Main_UI/MainUI/Top/BtnResBuy");
		Fixture.Wait(0.5f);
		Assert.NotNull(Fixture.Label(ResBuy + "FirstRecharge/BtnGetRew/Label"));
		Fixture.Click(ResBuy + "FirstRecharge/BtnGetRew");
		Fixture.Wait(0.5f);
		Assert.Single(Fixture.Sent(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_FirstRushReward));
		// The gift still counts as claimed and its button goes away, even though nothing arrived
		// to credit.
		Assert.Null(Fixture.Label(ResBuy + "FirstRecharge/BtnGetRew/Label"));
		// With no reward in the reply, the balances stay at the login's 500 fwb and 20000 mj.
		Assert.Equal((500, 20000), (Fwb, JalralinAccount.Manager().mj));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TopUpListsThePacksWhenAPayListEntryHasNoShopField()
	{
		//the last entry has six fields: no "shown in the shop" field
		Fixture.StartAndLogin(() => Fixture.Reply(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_PayList, 1,
			(0, "{\"1\":[1,\"wPay\",\"0001\",60,6,0,1],\"2\":[2,\"wPay\",\"0002\",300,30,30,1],\"12\":[12,\"wPay\",\"0012\",0,168,0]}")));
		Fixture.Click("Main_UI/MainUI/Top/BtnResBuy");
		Fixture.Wait(0.5f);
		// Only the two seven-field entries reach slots 1 and 2. Slot 3 stays empty, so the
		// six-field entry is skipped without an exception.
		Assert.Equal(new[] { "60符石", "300符石" }, new[] { 1, 2 }.Select(i => Fixture.Label(ResBuy + "Move/Itmes/" + i + "/name")));
		Assert.Null(Fixture.Label(ResBuy + "Move/Itmes/3/name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AnUnpaidPurchaseKeepsSendsAndCreditsNothing()
	{
		// No reply override and no Paying wrapper, so the store answers unpaid.
		Fixture.StartAndLogin();
		Fixture.Click("Main_UI/MainUI/Top/BtnResBuy");
		Fixture.Wait(0.5f);
		Fixture.Click(ResBuy + "Move/Itmes/2");
		Fixture.Wait(0.5f);
		// The store was still asked to charge for slot 2, so the failure comes from its answer and
		// not from the click.
		Assert.StartsWith("Pay 300符石 价值30符石 1-30-0002-10001 4.98", Sdk.Records.Last(r => r.StartsWith("Pay")));
		Assert.Contains("FlyWord: payment not completed", Fixture.Show());
		// Neither the record file nor any FWB request exists, and the balance and label are
		// unchanged. An unpaid answer therefore leaves no trace to resend later.
		Assert.Null(PurchaseFile());
		Assert.Empty(Fixture.Sent(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_FWB));
		Assert.Equal(500, Fwb);
		Assert.Equal("300符石", Fixture.Label(ResBuy + "Move/Itmes/2/name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void APaidPackIsKeptSentAndCreditedWhenTheServerConfirmsItAfterAReconnect()
	{
		// Code 3 means the server does not confirm, so the purchase must stay on the device and
		// nothing is credited.
		Fixture.StartAndLogin(() => Fixture.Reply(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_FWB, 3));
		Fixture.Click("Main_UI/MainUI/Top/BtnResBuy");
		Fixture.Wait(0.5f);
		Paying(() => Fixture.Click(ResBuy + "Move/Itmes/1"));
		Fixture.Wait(0.5f);
		// Exactly one FWB request went out. Its logMessage holds the receipt the store returned,
		// and platformName names the store.
		var sent = Fixture.Sent(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_FWB).Single().Parameters;
		string receipt = (string)sent[(byte)TEDealSystemParamCode.logMessage];
		Assert.StartsWith("success;googlePay;0001;6;", receipt);
		Assert.Equal("googlePay", sent[(byte)TEDealSystemParamCode.platformName]);
		// The kept record joins four items in brackets with commas; the third is the same receipt,
		// so it can be resent later.
		Assert.Equal("[10001,googlePay," + receipt + ",touchdev2013]", PurchaseFile());
		Assert.Equal(500, Fwb);

		// Clear empties what the server has recorded, so the Single check below sees only the
		// request resent after reconnecting. The confirming reply is added before the file's
		// replies are reloaded so that it wins over them.
		GameServerStandIn.Clear();
		Fixture.Reply(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_FWB, 1, (3, 60), (14, 10001), (17, receipt));
		GameServerStandIn.LoadReplies(Fixture.HostReplies);
		// Dropping the connection makes the client reconnect and log in again, and on that path it
		// resends the kept purchase.
		GameServerStandIn.Drop();
		// Waits until 500 plus the 60 in key 3 reaches 560, failing after 30 seconds of game time.
		Fixture.RunUntil(() => Fwb == 560);
		Assert.Equal(receipt, Fixture.Sent(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_FWB).Single().Parameters[17]);
		Assert.Equal("成功充值, 获得60符石", Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		// The record file now holds an empty string rather than being deleted; PurchaseFile would
		// return null only if it were gone.
		Assert.Equal("", PurchaseFile());
		Assert.Empty(EngineLoop.Exceptions);
	}

	const string Shop = "Shop_ShopUI/Camera/";
	const string Coin = Shop + "SecondLayer/BuyCoinUI/Scroll View/";

	/// <summary>
	/// Opens the shop from the main window and switches to the given category tab. The wait gives
	/// that tab's list time to fill.
	/// </summary>
	static void OpenShopTab(string tab)
	{
		Fixture.Click("Main_UI/MainUI/Down/DownRight/root/btnShop");
		Fixture.Click(Shop + "FirstLayer/CateLayer/" + tab);
		Fixture.Wait(0.5f);
	}

	[Fact]
	public void ShopBuildsTheChosenBuildingOnAFreeTile()
	{
		Fixture.StartAndLogin();
		OpenShopTab("btnDefOff/Access");
		Assert.Equal("功能", Fixture.Label(Shop + "PublicBG/Titlle"));
		string item = Shop + "SecondLayer/Scroll View/UIGrid/0/ItemAll/Front/";
		// The first item of this tab shows its name, a built-count of 1 of 2, and a price of 100
		// mj.
		Assert.Equal(("花坛", "1/2", "100"), (Fixture.Label(item + "lbName"), Fixture.Label(item + "beBuildNum"), Fixture.Label(item + "SureBuy/Label")));

		Fixture.Click(item + "SureBuy");
		Fixture.Wait(0.5f);
		// Buying closes the shop and puts a second "d1" object into the scene, placed on a free
		// tile for the player to confirm.
		Assert.Null(TESceneMagBase.GetManager().FindUI("Shop_ShopUI"));
		Assert.Equal(2, TESceneMagBase.GetManager().GetScene().Cast<Transform>().Count(t => t.name == "d1"));
		Fixture.Click("Main_UI/BuildUI/yes");
		Fixture.Wait(0.5f);
		// Only the build confirmation sends Building_Create, with the building's name in key 15.
		// The 100 mj is taken then: 20000 becomes 19900.
		Assert.Equal("d1", Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Create).Single().Parameters[15]);
		Assert.Equal(19900, JalralinAccount.Manager().mj);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ABuildingShortOfCrystalIsPaidWithRunestonesWhenCreated()
	{
		Fixture.StartAndLogin();
		// Set directly after login, so the 100 mj building is 90 short.
		JalralinAccount.Manager().mj = 10;
		OpenShopTab("btnDefOff/Access");
		Fixture.Click(Shop + "SecondLayer/Scroll View/UIGrid/0/ItemAll/Front/SureBuy");
		// Confirming the dialog that appears when short lets the purchase go on without taking
		// anything yet, as the unchanged 10 and 500 show.
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(0.5f);
		Assert.Equal((10, 500), (JalralinAccount.Manager().mj, Fwb));
		Fixture.Click("Main_UI/BuildUI/yes");
		Fixture.Wait(0.5f);
		// On creation the 10 mj is spent down to 0, and the missing 90 is charged in fwb at the
		// rate ResChangeFWB gives for 90.
		Assert.Equal((0, 500 - JalralinAccount.Manager().ResChangeFWB(90)), (JalralinAccount.Manager().mj, Fwb));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ShopBuildingsCardOpensItsDescriptionWhichTheBackgroundCloses()
	{
		Fixture.StartAndLogin();
		OpenShopTab("btnOtherOff/Func");
		Fixture.Click(Shop + "SecondLayer/Scroll View/UIGrid/1/ItemAll");
		Fixture.Wait(0.5f);
		Assert.Equal(("英雄殿", "招募英雄"), (Fixture.Label("DescBuild_BuildDesc/Camera/Name"), Fixture.Label("DescBuild_BuildDesc/Camera/Desc")));
		// Tapping the blurred background closes only the description window; the shop underneath
		// stays open.
		Fixture.Click("DescBuild_BuildDesc/Camera/BlurBK");
		Fixture.Wait(0.5f);
		Assert.Null(TEWindowManager.isOpen(WindowModel.Desc_Build));
		Assert.NotNull(TESceneMagBase.GetManager().FindUI("Shop_ShopUI"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ShopExchangesFwbForMjButNotWhenFwbIsShort()
	{
		Fixture.StartAndLogin();
		OpenShopTab("btnResOff/Pro");
		Assert.Equal("今日还可兑换10次", Fixture.Label(Coin + "MJ/0/Label"));
		Fixture.Click(Coin + "MJ/0/MenuBG/Sprite");
		Fixture.Wait(0.5f);
		// Exchange slot 0 is sent with payCode "0".
		Assert.Equal("0", Fixture.Sent(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_MJ).Single().Parameters[(byte)TEDealSystemParamCode.payCode]);
		// Costs 10 fwb (500 to 490) and adds 15000 mj (20000 to 35000). The daily count then drops
		// from 10 to 9.
		Assert.Equal((490, 35000), (Fwb, JalralinAccount.Manager().mj));
		Assert.Equal("兑换成功, 获得15000魔晶", Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Assert.Equal("今日还可兑换9次", Fixture.Label(Coin + "MJ/0/Label"));

		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		// Slot 3 costs more than the remaining 490 fwb. The shortage is caught on the client: a
		// fly word appears, and no second request is sent.
		Fixture.Click(Coin + "MJ/3/MenuBG/Sprite");
		Fixture.Wait(0.5f);
		Assert.Contains("FlyWord: 符石不足", Fixture.Show());
		Assert.Single(Fixture.Sent(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_MJ));
		Assert.Equal(490, Fwb);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ShopSellsEachVipPackOnce()
	{
		Fixture.StartAndLogin();
		OpenShopTab("btnVipOff/Vip");
		Assert.Equal(("VIP2礼包", "200"), (Fixture.Label(Coin + "VIP/1/lbName"), Fixture.Label(Coin + "VIP/1/MenuBG/Sprite/Label")));
		Fixture.Click(Coin + "VIP/1/MenuBG/Sprite");
		Fixture.Wait(0.5f);
		var sent = Fixture.Sent(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_BuyVipPacket).Single().Parameters;
		// The VIP2 pack is bought by its item id 8302, with empty ObjectData because it offers no
		// choice.
		Assert.Equal((8302, ""), (sent[(byte)TEPublicParamCode.GMID], sent[(byte)TEPublicParamCode.ObjectData]));
		// The 200 fwb price leaves 300, and the pack's contents bring mj from 20000 to 40000.
		Assert.Equal((300, 40000), (Fwb, JalralinAccount.Manager().mj));

		Fixture.Click(Coin + "VIP/1/MenuBG/Sprite");
		Fixture.Wait(0.5f);
		// A second click is refused on the client, and the request count stays at one.
		Assert.Contains("FlyWord: 已经购买过该礼包", Fixture.Show());
		Assert.Single(Fixture.Sent(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_BuyVipPacket));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AVipPackMissingFromTheGoodsLeavesTheSlotsAfterItBuyingTheirOwnPacks()
	{
		Fixture.StartAndLogin();
		// The shared equipment table is changed in place. VIP2's row goes, and a VIP3 row with id
		// 8303 and price 300 is added.
		var equipment = JalralinLocalConfig.Shared().GetTable("equipment");
		var vip3 = new JalralinLocalItem();
		vip3.Init("equipment", new() { ["id"] = "8303", ["name"] = "VIP3礼包", ["sell"] = "3", ["token"] = "300", ["link"] = "18102" });
		equipment.Remove("8302");
		equipment["8303"] = vip3;
		// Local_Goods_Info keeps a private static instance. Setting it to null makes the shop
		// rebuild the goods from the changed table instead of reusing what login loaded.
		typeof(Local_Goods_Info).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		OpenShopTab("btnVipOff/Vip");
		// VIP2's slot is missing, while VIP3 keeps its own slot 2 and buys its own id, so slots do
		// not shift to fill the gap.
		Assert.False(Fixture.Shown(Coin + "VIP/1"));
		Assert.Equal("VIP3礼包", Fixture.Label(Coin + "VIP/2/lbName"));
		Fixture.Click(Coin + "VIP/2/MenuBG/Sprite");
		Fixture.Wait(0.5f);
		var sent = Fixture.Sent(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_BuyVipPacket).Single().Parameters;
		Assert.Equal(8303, sent[(byte)TEPublicParamCode.GMID]);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AVipPackOfferingAChoiceOfRecipesListsThoseNotOwnedAndSendsTheChosenOne()
	{
		Fixture.StartAndLogin();
		var recipe = new JalralinLocalItem();
		recipe.Init("potion", new() { ["id"] = "21104", ["name"] = "锋刃药剂配方", ["quality"] = "3", ["type"] = "4", ["usetips"] = "null" });
		// Adds a recipe the player does not own to the potion table, so the choice list has an
		// entry.
		JalralinLocalConfig.Shared().GetTable("potion")["21104"] = recipe;
		var choice = new JalralinLocalItem();
		// The reward row 18102 is replaced so that opening the pack offers a choice instead of
		// buying at once.
		choice.Init("reward", new() { ["id"] = "18102", ["items"] = "-1,12,3,1" });
		JalralinLocalConfig.Shared().GetTable("reward")["18102"] = choice;
		OpenShopTab("btnVipOff/Vip");
		Fixture.Click(Coin + "VIP/1/MenuBG/Sprite");
		const string Papers = Shop + "SecondLayer/BuyCoinUI/SelectPaper/SecondRoot/";
		// The recipe added above is listed first among those not owned.
		Assert.Equal("锋刃药剂配方", Fixture.Label(Papers + "PaperScroll/UIGrid/0/Name"));
		Fixture.Click(Papers + "PaperScroll/UIGrid/0");
		Fixture.Click(Papers + "BtnSure");
		Fixture.Wait(0.5f);
		var sent = Fixture.Sent(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_BuyVipPacket).Single().Parameters;
		// The request carries the pack id, and its ObjectData joins 12 with the chosen recipe's id
		// 21104.
		Assert.Equal((8302, "12,21104"), (sent[(byte)TEPublicParamCode.GMID], sent[(byte)TEPublicParamCode.ObjectData]));
		Assert.Empty(EngineLoop.Exceptions);
	}

	const string Forge = "Smithy_Forge/Camera/";

	[Fact]
	public void SmithyForgesAnOwnedBlueprintFromItsMaterials()
	{
		// The login's bag becomes two entries: blueprint 3101 and four of material 5001.
		Fixture.LoginWith(login => login["1"] = JsonNode.Parse("[[1,10001,-1,1,3101,\"\",\"\",\"\"],[2,10001,-1,4,5001,\"\",\"\",\"\"]]"));
		Fixture.Enter("f6");
		Assert.Equal("[3ce63c]铁剑图纸", Fixture.Label(Forge + "Left/Scroll View/UIGrid/0/Label"));
		Fixture.Click(Forge + "Left/Scroll View/UIGrid/0");
		// The label reads 4 owned of 3 needed, colored for enough.
		Assert.Equal("[85F20E]4/3", Fixture.Label(Forge + "ForgeGoods/0/Num"));
		Assert.Equal("Lv.5", Fixture.Label(Forge + "ForgeGoods/3/Lv"));

		Fixture.Click(Forge + "RightFunc/ForgeBtn");
		// The forge takes game time before its request and result appear, so a longer wait is
		// needed here.
		Fixture.Wait(6);
		Assert.Equal(3101, Fixture.Sent(TEOperationCode.EquipAction, (int)TEEquipParamCode.Equip_Forge).Single().Parameters[21]);
		// Forging used 3 of the 4 materials, leaving 1. The forged item arrives with GMID 31 and
		// its window opens.
		Assert.Equal(1, BagInfo.Manage().FindGoodsListByID(9, 5001).Single().Num);
		Assert.Equal(31, BagInfo.Manage().FindGoodsListByID(1, 1101).Single().GMID);
		Assert.Equal("[3ce63c]铁剑", Fixture.Label("DescEQ_ui/Camera/Info/Name"));
		Fixture.Click("DescEQ_ui/Camera/BtnClose");
		Fixture.Click(Forge + "Left/Scroll View/UIGrid/0");
		// After forging, the 1 owned is shown in red against the 3 needed.
		Assert.Equal("[ff0000]1[85F20E]/3", Fixture.Label(Forge + "ForgeGoods/0/Num"));
		Fixture.Click(Forge + "BtnClose");
		Fixture.Wait(0.1f);
		Assert.Null(TESceneMagBase.GetManager().FindUI("Smithy_Forge"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheSmithysBagButtonShowsEachHerosEquipment()
	{
		const string Bag = "EditUI_HeroBag/Camera/Pages/0/Heroes/Items/";
		// The first bag item's third field is set to 101; afterwards the first hero lists that
		// helm as Equip1.
		Fixture.LoginWith(login => login["1"][0][2] = 101);
		Fixture.Enter("f6");
		Fixture.Click(Forge + "BtnBag");
		Fixture.Wait(0.5f);
		Assert.Null(TESceneMagBase.GetManager().FindUI("Smithy_Forge"));
		Assert.Equal(("[3c8cff]骑士", "[ffffff]铁盔"), (Fixture.Label(Bag + "0/Name"), Fixture.Label(Bag + "0/Equip1")));
		Assert.Null(Fixture.Label(Bag + "0/Equip2"));
		Assert.Equal("[3c8cff]弓手", Fixture.Label(Bag + "1/Name"));
		Assert.Null(Fixture.Label(Bag + "1/Equip1"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	const string Secret = "Smithy_Secret/Camera/root/";

	[Fact]
	public void TheSmithLeadsToTheMerchantWhoseGoodsComeOnTheClockAndSell()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f6");
		Fixture.Click("Smithy_Forge/Scene/scene/laotou");
		// Tapping the old man in the smithy's scene leaves the forge for the secret merchant.
		Fixture.Wait(0.1f);
		Assert.Null(TESceneMagBase.GetManager().FindUI("Smithy_Forge"));
		// The goods list is still empty right after opening; it fills only after a delay.
		Assert.Null(Fixture.Label(Secret + "EquipList/UIGrid/0/Name"));
		Fixture.Wait(1.5f);
		// The goods are requested once, with false in key 0.
		Assert.Equal(false, Fixture.Sent(TEOperationCode.EquipAction, (int)TEEquipParamCode.Equip_Secret).Single().Parameters[0]);
		Assert.Equal(("[ffffff]铁矿石", "X3", "500", "Sprite_MJS"), (Fixture.Label(Secret + "EquipList/UIGrid/1/Name"), Fixture.Label(Secret + "EquipList/UIGrid/1/Num"),
			Fixture.Label(Secret + "EquipList/UIGrid/1/Buy/Need"), Fixture.Sprite(Secret + "EquipList/UIGrid/1/Buy/Sprite")));
		Fixture.Wait(1);
		// The countdown label shows time until the next free refresh, and no further request has
		// been sent.
		Assert.EndsWith("后免费刷新", Fixture.Label(Secret + "Attention/LastTime"));
		Assert.Single(Fixture.Sent(TEOperationCode.EquipAction, (int)TEEquipParamCode.Equip_Secret));

		Fixture.Click(Secret + "EquipList/UIGrid/1/Buy");
		Fixture.Wait(0.5f);
		// Buying slot 1 sends its GMID 1. The 500 mj price brings 20000 to 19500, and three of
		// item 5001 are added to the bag.
		Assert.Equal(1, Fixture.Sent(TEOperationCode.EquipAction, (int)TEEquipParamCode.Equip_SecretBuy).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(19500, JalralinAccount.Manager().mj);
		Assert.Equal(3, BagInfo.Manage().FindGoodsListByID(9, 5001).Single().Num);
		Assert.NotNull(Fixture.Label(Secret + "EquipList/UIGrid/1/Name"));
		// The sold slot keeps its name but loses its price and shows a Statue child instead.
		Assert.Null(Fixture.Label(Secret + "EquipList/UIGrid/1/Buy/Need"));
		Assert.Contains("Statue", Fixture.Show(Secret + "EquipList/UIGrid/1"));
		Fixture.Click(Secret + "BtnBag");
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.EditBag));
		Assert.Empty(EngineLoop.Exceptions);
	}

	const string Auctions = "Auctions_AuctionsUI/Camera/";

	[Fact]
	public void AuctionHouseSellsTakesDownAndRelistsEquipment()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f7");
		// Entering the auction house asks for the player's listings once.
		Assert.Single(Fixture.Sent(TEOperationCode.AuctionsAction, (int)TEAuctionsParamCode.Auctions_UserSells));
		Assert.Null(Fixture.Label(Auctions + "Sells/Items/0/Time"));
		Assert.Equal("[ffffff]铁盔 Lv.1", Fixture.Label(Auctions + "Bag/Items/0/Name"));
		// The price must be typed into the bag panel before the sell button is clicked; it is sent
		// in key 16.
		Fixture.Type(Auctions + "Bag/Price", "500");
		Fixture.Click(Auctions + "Bag/Items/0/BtnSell");
		Fixture.Wait(0.5f);
		var sell = Fixture.Sent(TEOperationCode.AuctionsAction, (int)TEAuctionsParamCode.Auctions_OnSell).Single().Parameters;
		Assert.Equal((1, 1, 2, 500, "铁盔"), (sell[13], sell[17], sell[18], sell[16], sell[21]));
		// Listing the helm removes it from the bag's kind 1, and it joins the listing after the
		// one the server already had.
		Assert.Empty(BagInfo.Manage().GetKindAllGoods(1));
		Assert.Equal(("[3ce63c]皮甲", "[ffffff]铁盔"), (Fixture.Label(Auctions + "Sells/Items/0/Name"), Fixture.Label(Auctions + "Sells/Items/1/Name")));

		Fixture.Click(Auctions + "Sells/Items/1/BtnUp");
		Fixture.Wait(0.5f);
		// Taking listing 8 down brings its item, 2001, back to the bag and removes its row.
		Assert.Equal(8, Fixture.Sent(TEOperationCode.AuctionsAction, (int)TEAuctionsParamCode.Auctions_UpSell).Single().Parameters[13]);
		Assert.Equal(2001, BagInfo.Manage().GetKindAllGoods(1).Single().ID);
		Assert.Null(Fixture.Label(Auctions + "Sells/Items/1/Name"));

		Fixture.Click(Auctions + "Sells/Items/0/BtnReSell");
		Fixture.Wait(0.5f);
		// Relisting 7 restarts its timer label and removes its relist button.
		Assert.Equal(7, Fixture.Sent(TEOperationCode.AuctionsAction, (int)TEAuctionsParamCode.Auctions_ReOnSell).Single().Parameters[13]);
		Assert.NotNull(Fixture.Label(Auctions + "Sells/Items/0/Time"));
		Assert.Null(Program.Find(Auctions + "Sells/Items/0/BtnReSell"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AuctionHousePaysOutASaleAndHearsOfTheNextOne()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f7");
		Assert.Equal(("Alice", "120"), (Fixture.Label(Auctions + "Reports/Items/0/Buyer"), Fixture.Label(Auctions + "Reports/Items/0/Price")));
		Fixture.Click(Auctions + "Reports/Items/0/BtnGet");
		Fixture.Wait(0.5f);
		Assert.Equal(9, Fixture.Sent(TEOperationCode.AuctionsAction, (int)TEAuctionsParamCode.Auctions_GetReport).Single().Parameters[13]);
		// Collecting the 120 from a finished sale takes fwb from 500 to 620 and clears the report
		// row.
		Assert.Equal(620, Fwb);
		Assert.Null(Fixture.Label(Auctions + "Reports/Items/0/Buyer"));

		// The event is pushed straight to GameServerStandIn; the Wait below gives the client
		// frames to handle it.
		GameServerStandIn.Push((byte)TEEventCode.AuctionAction, new System.Collections.Generic.Dictionary<byte, object>
		{
			{ 12, 26 }, { 13, 7 }, { 0, "[10,10001,20003,\"Bob\",\"皮甲\",300,1735690000]" }
		});
		Fixture.Wait(0.5f);
		// The event removes the sold listing, adds a report for Bob at 300 and flies a notice.
		Assert.Null(Fixture.Label(Auctions + "Sells/Items/0/Name"));
		Assert.Equal(("Bob", "300"), (Fixture.Label(Auctions + "Reports/Items/0/Buyer"), Fixture.Label(Auctions + "Reports/Items/0/Price")));
		Assert.Contains("FlyWord: Bob买下了你的皮甲", Fixture.Show());
		Assert.Empty(EngineLoop.Exceptions);
	}

	const string FactionShop = "Faction_FactionShop/Camera/root/";

	[Fact]
	public void GuildShopExchangesFlagsForGoodsAndAHero()
	{
		Fixture.StartAndLogin();
		Fixture.Click("Main_UI/MainUI/Down/BtnFactionShop");
		Fixture.Wait(0.5f);
		// The player starts with 350 flags.
		Assert.Equal("350", Fixture.Label(FactionShop + "Attention/Label"));
		Assert.Equal(("[ffffff]铁盔", "50"), (Fixture.Label(FactionShop + "EquipList/UIGrid/0/Name"), Fixture.Label(FactionShop + "EquipList/UIGrid/0/Buy/Need")));
		Assert.Equal(("[3c8cff]法师", "300"), (Fixture.Label(FactionShop + "EquipList/UIGrid/1/Name"), Fixture.Label(FactionShop + "EquipList/UIGrid/1/Buy/Need")));
		Fixture.Click(FactionShop + "EquipList/UIGrid/1");
		Fixture.Wait(0.5f);
		// Exchanging the hero sends its id 902. Hero 103 is unlocked, and the slot shows Statue
		// instead of a buy button.
		Assert.Equal(902, Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_ExchangeEquip).Single().Parameters[15]);
		Assert.False(JalralinConfig.shared.GetHeroInfoWithGMID(103).IsLock);
		Assert.Null(Program.Find(FactionShop + "EquipList/UIGrid/1/Buy"));
		Assert.NotNull(Program.Find(FactionShop + "EquipList/UIGrid/1/Statue"));

		Fixture.Click(FactionShop + "EquipList/UIGrid/0");
		Fixture.Wait(0.5f);
		Assert.Equal(901, Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_ExchangeEquip).Last().Parameters[15]);
		// The 300 for the hero and then the 50 for the helm use all 350 flags. The helm arrives
		// with GMID 51.
		Assert.Equal("0", Fixture.Label(FactionShop + "Attention/Label"));
		Assert.Equal(51, BagInfo.Manage().FindGoodsListByID(1, 2001).Last().GMID);

		Fixture.Click(FactionShop + "EquipList/UIGrid/0");
		Fixture.Wait(0.5f);
		// With 0 flags the third exchange is refused on the client, so only two requests exist.
		Assert.Contains("FlyWord: 联盟旗帜不足", Fixture.Show());
		Assert.Equal(2, Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_ExchangeEquip).Length);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GuildHallShopTabExchangesFlags()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("n3");
		Fixture.Click("Faction_FChatRoom/Camera/Tabs/BtnShop");
		Fixture.Wait(0.1f);
		const string item = "Faction_FChatRoom/Camera/Shop/Wrap/0/";
		Assert.Equal(("[ffffff]铁盔", "50"), (Fixture.Label(item + "Name"), Fixture.Label(item + "Need")));
		Fixture.Click("Faction_FChatRoom/Camera/Shop/Wrap/0");
		Fixture.Wait(0.5f);
		Assert.Equal(901, Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_ExchangeEquip).Single().Parameters[15]);
		// The same exchange from the guild hall tab spends 50 of the 350 flags, leaving 300. The
		// helm stays listed after the purchase.
		Assert.Equal("300", Fixture.Label("Faction_FChatRoom/Camera/Info/Flag"));
		Assert.Equal(51, BagInfo.Manage().FindGoodsListByID(1, 2001).Last().GMID);
		Assert.Equal("[ffffff]铁盔", Fixture.Label(item + "Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void VipWindowLeadsToTheVipCardsAndShowsThePaidDays()
	{
		// Confirms the VIP card purchase with a 300 credit and a receipt for pay code 0010.
		Fixture.StartAndLogin(() => Fixture.Reply(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_FWB, 1,
			(3, 300), (14, 10001), (17, "success;googlePay;0010;30;5f0c;成功")));
		Fixture.Click("Main_UI/MainUI/Top/BtnVip");
		Fixture.Wait(0.5f);
		Assert.Equal("您还不是VIP", Fixture.Label("VIP_VIPUINew/Camera/Layer1/VipData/Label_NotVip"));
		Assert.Equal("每日赠送符石\n稀有掉落\n扫荡\n好友上限\n掠夺加成\n产量加成\n体力上限\n掠夺刷新\n购买体力\n魔晶兑换次数\n免费改名\n", Fixture.Label("VIP_VIPUINew/Camera/VipList/Items/1/Labels/left_lbl"));
		Assert.Equal("20符石\n\n\n+10\n+5%\n+10%\n+20\n2次\n2次\n+2\n1次\n", Fixture.Label("VIP_VIPUINew/Camera/VipList/Items/1/Labels/right_lbl"));
		Fixture.Click("VIP_VIPUINew/Camera/Button_right");
		Fixture.Click("VIP_VIPUINew/Camera/Button_right");
		Fixture.Click("VIP_VIPUINew/Camera/Button_left");
		// Two steps right and one back leave the level sprite at num2.
		Assert.Equal("num2", Fixture.Sprite("VIP_VIPUINew/Camera/Layer1/VipData/Sprite_VipLevedown/Sprite_left"));
		// The buy button leaves the VIP window for the activity window's VIP cards.
		Fixture.Click("VIP_VIPUINew/Camera/Layer1/VipData/VipExp/BuyVip_btn");
		Fixture.Wait(0.5f);
		Assert.Null(Fixture.Label("VIP_VIPUINew/Camera/Layer1/VipData/Label_NotVip"));
		Assert.Equal("$4.99", Fixture.Label("Activity_ActivityUI/Camera/Kinds/8/0010/Price"));

		Paying(() => Fixture.Click("Activity_ActivityUI/Camera/Kinds/8/0010"));
		Fixture.Wait(0.5f);
		Assert.StartsWith("Pay 一个月VIP 价值30符石 1-30-0010-10001", Sdk.Records.Last(r => r.StartsWith("Pay")));
		Assert.StartsWith("success;googlePay;0010;30;", (string)Fixture.Sent(TEOperationCode.DealSystemAction, (int)TEDealSystemParamCode.DealSystem_SystemBuy_FWB).Single().Parameters[17]);
		// 500 plus 300 gives 800.
		Assert.Equal(800, Fwb);
		// The VIP end time is the base time 1735660800 plus 30 days of 86400 seconds, which is
		// 2592000 seconds later.
		Assert.Equal(1735660800 + 30 * 86400, JalralinAccount.Manager().MyInfo.VipEndTime);

		Fixture.Click("Main_UI/MainUI/Top/BtnVip");
		Fixture.Wait(0.5f);
		// Reopening the VIP window shows 30 days left, and the buy button's label is gone.
		Assert.Equal("VIP剩余30天", Fixture.Label("VIP_VIPUINew/Camera/Layer1/VipData/VipExp/Time-lbl"));
		Assert.Equal("再获得2000经验可升到VIP2", Fixture.Label("VIP_VIPUINew/Camera/Layer1/VipData/VipExp/Attention_lbl"));
		Assert.Null(Fixture.Label("VIP_VIPUINew/Camera/Layer1/VipData/VipExp/BuyVip_btn/Label"));
		Assert.Empty(EngineLoop.Exceptions);
	}
}
