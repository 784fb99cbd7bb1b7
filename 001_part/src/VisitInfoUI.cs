/*
 * Fills the card of another player from a JSON record. Each field is read under the key that
 * TEServerKey builds from a base code with TEPublicParamCode.List, so every key read must be
 * present and of the type it is cast to. The faction label uses GetPlayerDesc(3, "") unless the
 * faction id is above 0, in which case it uses the record's faction name. The icon loads from a
 * path built from the icon id; id 7 gives "icon/PlayerIcon/Player_Icon_7.png". The Operate row
 * shows only when isShowOperate is true.
 */
using UnityEngine;
using LitJson;
using TEProtocol;

//Desc/VisitInfoUI: 其他玩家的名片
public class VisitInfoUI : JalralinUICtrl
{
	//data: 该玩家的基础记录(TEBasePParamCode); isShowOperate时显示对他操作的按钮
	public void SetParam(string data, JalralinUICtrl parent, bool isShowOperate)
	{
		JsonData info = JsonMapper.ToObject(data);
		int iconID = (int)info[JalralinConfig.TEServerKey(TEBasePParamCode.IconID, TEPublicParamCode.List)];
		int factionID = (int)info[JalralinConfig.TEServerKey(TEBasePParamCode.FactionGMID, TEPublicParamCode.List)];
		string faction = TEPublicFunc.GetPlayerDesc(3, string.Empty);
		if (factionID > 0)
		{
			faction = (string)info[JalralinConfig.TEServerKey(TEBasePParamCode.Faction, TEPublicParamCode.List)];
		}
		TEPublicFunc.FillLabel(transform, "Camera/Root/Name", (string)info[JalralinConfig.TEServerKey(TEBasePParamCode.NameValue, TEPublicParamCode.List)]);
		TEPublicFunc.FillLabel(transform, "Camera/Root/Level", ((int)info[JalralinConfig.TEServerKey(TEBasePParamCode.LevelValue, TEPublicParamCode.List)]).ToString());
		TEPublicFunc.FillLabel(transform, "Camera/Root/Power", ((int)info[JalralinConfig.TEServerKey(TEBasePParamCode.Power, TEPublicParamCode.List)]).ToString());
		TEPublicFunc.FillLabel(transform, "Camera/Root/Vip", ((int)info[JalralinConfig.TEServerKey(TEBasePParamCode.VIPLevel, TEPublicParamCode.List)]).ToString());
		TEPublicFunc.FillLabel(transform, "Camera/Root/Faction", faction);
		MiniIconManager.Manager().LoadSpriteByName("icon/PlayerIcon/Player_Icon_" + iconID + ".png", transform.Find("Camera/Root/Icon").gameObject, false);
		transform.Find("Camera/Root/Operate").gameObject.SetActive(isShowOperate);
	}

	public void BtnClose()
	{
		TEPublicFunc.CloseWindow(gameObject);
	}
}
