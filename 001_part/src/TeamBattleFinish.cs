/*
 * Shows the team boss result and reward cards; a non-null battleFinishData counts as a win and
 * shows the cards. Flips reported for any player redraw the names on the cards, while two flags
 * remember whether this player took a free or paid card so further clicks of that type are
 * ignored. Closing after a win without a free card requests one automatically.
 */
using System.Collections.Generic;
using UnityEngine;

//TeamBattle/TeamBattleFinish: 组队boss战的结果与奖励卡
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

	//玩家翻开一张卡(cardType 1免费, 2付费), isOther时为其他玩家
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

	//Camera/Root/Cards/1/<i>为免费卡, /2/<i>为付费卡; 已翻的卡显示翻卡人
	private void ShowCards()
	{
		TETeamRoomInfo room = TeamBattleManger.getInstance().TeamRoomInfo;
		ShowTaken(room.battleGetFreeRewardList, transform.Find("Camera/Root/Cards/1"));
		ShowTaken(room.battleGetpurchaseRewardList, transform.Find("Camera/Root/Cards/2"));
	}

	//taken: (玩家名, 卡下标)对
	private void ShowTaken(List<object> taken, Transform cards)
	{
		// Steps through pairs, ignoring a trailing unpaired entry; the second entry names the card
		// child and the first is the player shown on it.
		for (int i = 0; i + 1 < taken.Count; i += 2)
		{
			TEPublicFunc.FillLabel(cards, taken[i + 1] + "/Name", (string)taken[i]);
		}
	}

	//卡Cards/<type>/<index>
	public void BtnChoiceCard()
	{
		// The parent's name is the card type and the button's own name is the card index, so these
		// child names must stay numeric.
		int cardType = int.Parse(UIButton.current.transform.parent.name);
		if (cardType == 1 ? _freeTaken : _payTaken)
		{
			return;
		}
		TeamBattleManger.getInstance().sendTeamBattleChoiceReward(cardType, int.Parse(UIButton.current.name), false);
	}

	//像从战斗结果一样回到主城; 胜利而未翻卡时替玩家翻一张免费卡
	public void BtnClose()
	{
		if (TeamBattleManger.getInstance().TeamRoomInfo.battleFinishData != null && !_freeTaken)
		{
			// Requests free card 0, passing true as the last argument where button picks pass
			// false.
			TeamBattleManger.getInstance().sendTeamBattleChoiceReward(1, 0, true);
		}
		TEPublicFunc.CloseWindow(gameObject, true);
		UIBattle.shared.BtnBackCity();
	}
}
