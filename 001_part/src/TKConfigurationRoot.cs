/*
 * Reads the client settings once, on first access to Shared, from the TKConfiguration text asset
 * as JSON: server mode, version zone, version string, counter id, language, and the server list
 * handed to TEPhotonClient. Loading then creates and initializes the statistics counter. If the
 * asset is missing, an error is logged and the field defaults stay.
 */
using System;
using UnityEngine;
using LitJson;
using EldaTix;

//客户端设置: 服务器模式, 版本区, 版本, 渠道, 语言与游戏服务器列表,
//从文本资源Resources/TKConfiguration读取
public class TKConfigurationRoot
{
	public enum VersionZOne
	{
		VersionZOne_Home = 0
	}

	static TKConfigurationRoot s_Shared = null;

	public TEPhotonClient.ServerMode serverMode = TEPhotonClient.ServerMode.WD;
	public GameVerZone _verZone = 0;
	public string vension = string.Empty;
	public int g_counterID = 0;
	public GLanguage _language = GLanguage.CN;
	//统计计数器, 在主场景前随设置启动
	public TECounterData _teCounter = null;

	public static TKConfigurationRoot Shared
	{
		get
		{
			if (s_Shared == null)
			{
				s_Shared = new TKConfigurationRoot();
				s_Shared.LoadConfiguration();
			}
			return s_Shared;
		}
	}

	public static GLanguage Language
	{
		get { return Shared._language; }
	}

	void LoadConfiguration()
	{
		TextAsset asset = Resources.Load<TextAsset>("TKConfiguration");
		if (asset == null)
		{
			Debug.LogError("TKConfiguration is missing");
			return;
		}

		JsonData data = JsonMapper.ToObject(asset.text);
		// Enum names must match exactly; an unknown name makes Enum.Parse throw after s_Shared has
		// already been stored.
		serverMode = (TEPhotonClient.ServerMode)Enum.Parse(typeof(TEPhotonClient.ServerMode), (string)data["serverMode"]);
		_verZone = (GameVerZone)(int)data["verZone"];
		vension = (string)data["vension"];
		g_counterID = (int)data["counterID"];
		_language = (GLanguage)Enum.Parse(typeof(GLanguage), (string)data["language"]);
		TEPhotonClient.LoadServerList(data["serverList"]);
		_teCounter = new TECounterData();
		_teCounter.Init();
	}
}
