using System;
using UnityEngine;
using LitJson;
using EldaTix;

//the client's settings: server mode, version zone, version, channel, language and the list of game servers,
//read from the text asset Resources/TKConfiguration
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
	//the analytics counter, started with the settings before the main scene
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
