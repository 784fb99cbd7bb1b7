using System.Collections.Generic;
using UnityEngine;

//TeamBattle/TeamBattleFinish: the result of a team boss fight and its reward cards
public class TeamBattleFinish : JalralinUICtrl
{
	private bool _freeTaken = false;
	private bool _payTaken = false;

	public void SetParam()
	{
		bool isWin = TeamBattleManger.getInstance().TeamRoomInfo.battleFinishData != null;
		transform.Find("Camera/Root/Win").gameObject.SetActive(isWin);
		transform.Find("Camera/Root/Lose").gameObject.SetActive(!isWin);
		transform.Find("Camera/Root/Cards").gameObject.SetActive(isWin);
		ShowCards();
	}

	//a card taken (cardType 1 free, 2 paid) by a player, by another one when isOther
	public void setGetRewardView(string name, int cardType, int rewardID, bool isOther)
	{
		if (!isOther && cardType == 1)
		{
			_freeTaken = true;
		}
		else if (!isOther && cardType == 2)
		{
			_payTaken = true;
		}
		ShowCards();
	}

	//Camera/Root/Cards/1/<i> free cards, /2/<i> paid cards; a card taken shows who took it
	private void ShowCards()
	{
		TETeamRoomInfo room = TeamBattleManger.getInstance().TeamRoomInfo;
		ShowTaken(room.battleGetFreeRewardList, transform.Find("Camera/Root/Cards/1"));
		ShowTaken(room.battleGetpurchaseRewardList, transform.Find("Camera/Root/Cards/2"));
	}

	//taken: (player name, card index) pairs
	private void ShowTaken(List<object> taken, Transform cards)
	{
		for (int i = 0; i + 1 < taken.Count; i += 2)
		{
			TEPublicFunc.FillLabel(cards, taken[i + 1] + "/Name", (string)taken[i]);
		}
	}

	//a card Cards/<type>/<index>
	public void BtnChoiceCard()
	{
		int cardType = int.Parse(UIButton.current.transform.parent.name);
		if (cardType == 1 ? _freeTaken : _payTaken)
		{
			return;
		}
		TeamBattleManger.getInstance().sendTeamBattleChoiceReward(cardType, int.Parse(UIButton.current.name), false);
	}

	//back to the city as from the battle's result; a won fight's free card is taken for the player who took none
	public void BtnClose()
	{
		if (TeamBattleManger.getInstance().TeamRoomInfo.battleFinishData != null && !_freeTaken)
		{
			TeamBattleManger.getInstance().sendTeamBattleChoiceReward(1, 0, true);
		}
		TEPublicFunc.CloseWindow(gameObject, true);
		UIBattle.shared.BtnBackCity();
	}
}
