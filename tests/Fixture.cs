using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using EldaTix;
using ExitGames.Client.Photon;
using PhpServer;
using TEProtocol;
using UnityEngine;
using Xunit;

//The shared start of the tests: a fresh program (engine, the client's statics, the stand-ins, the player's folder),
//started as the host starts it, logged in until the city's main window is open; the helpers go through the host's commands.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Fixture
{
	public static readonly string Root = FindRoot();
	public static readonly string HostReplies = Path.Combine(Root, "stubs/Photon/replies.json");
	static bool phpStarted;

	static string FindRoot([CallerFilePath] string file = "")
	{
		return Path.GetDirectoryName(Path.GetDirectoryName(file));
	}

	//the client's statics as they are when the program starts (taken before any test runs)
	static readonly List<(FieldInfo field, object value, object[] items)> pristine = new List<(FieldInfo, object, object[])>();

	[ModuleInitializer]
	internal static void TakePristine()
	{
		foreach (Type type in typeof(JalralinDirector).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
		{
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral))
			{
				object v = f.GetValue(null);
				object[] items = v is IDictionary d ? d.Cast<object>().ToArray() : v is IList l && !(v is Array) ? l.Cast<object>().ToArray() : null;
				pristine.Add((f, v, items));
			}
		}
	}

	//no objects, the client's statics as when the program starts, the stand-ins empty, an empty player folder
	public static void Reset()
	{
		while (Loom.Running > 0) System.Threading.Thread.Sleep(1);
		EngineLoop.Reset();
		foreach (var (f, v, items) in pristine)
		{
			if (f.IsInitOnly)
			{
				if (items != null) Refill(v, items);
				continue;
			}
			object fresh = v == null || v is string || v.GetType().IsValueType ? v : Activator.CreateInstance(v.GetType(), true);
			if (items != null) Refill(fresh, items);
			f.SetValue(null, fresh);
		}
		GameServerStandIn.Drop();
		GameServerStandIn.Clear();
		PhpServerStandIn.Clear();
		if (!phpStarted) phpStarted = PhpServerStandIn.Start();
		EngineLoop.BasePath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	static void Refill(object collection, object[] items)
	{
		if (collection is IDictionary d)
		{
			d.Clear();
			foreach (DictionaryEntry e in items) d.Add(e.Key, e.Value);
			return;
		}
		IList l = (IList)collection;
		l.Clear();
		foreach (object o in items) l.Add(o);
	}

	//a fresh program started as the host starts it, with the replies of before (taken first) and of the replies file,
	//run until the login window is open
	public static void Start(Action before = null, string replies = null)
	{
		Reset();
		before?.Invoke();
		GameServerStandIn.LoadReplies(replies ?? HostReplies);
		Program.StartScene();
		RunUntil(() => LoginUI.m_Instance != null);
	}

	//logs in with the account name as the player does, until the city's main window is open and the loading closed
	public static void Login(string account = "bob")
	{
		Type("Camera/Root/Account", account);
		Click("Camera/Root/BtnLogin");
		RunUntil(() => TEWindowManager.isOpen(WindowModel.Main_UI) != null && TEWindowManager.isOpen(WindowModel.Loding_UI) == null);
	}

	public static void StartAndLogin(Action before = null)
	{
		Start(before);
		Login();
	}

	//frames until done holds (at most seconds of game time)
	public static void RunUntil(Func<bool> done, float seconds = 30)
	{
		for (float t = 0; !done(); t += EngineLoop.FrameTime)
		{
			if (t > seconds) throw new TimeoutException("not reached in " + seconds + " s; exceptions: " + string.Join("\n", EngineLoop.Exceptions));
			Program.Wait(EngineLoop.FrameTime);
		}
	}

	//one command line of the host; returns what it printed
	public static string Command(string line)
	{
		StringWriter output = new StringWriter();
		Program.Run(new StringReader(line), output);
		return output.ToString();
	}

	public static void Click(string path)
	{
		Quiet(Command("click " + path));
	}

	public static void Type(string path, string text)
	{
		Quiet(Command("type " + path + " " + text));
	}

	public static void Key(string key)
	{
		Quiet(Command("key " + key));
	}

	public static string Show(string path = "")
	{
		return Command("show " + path);
	}

	public static void Wait(float seconds)
	{
		Command(FormattableString.Invariant($"wait {seconds}"));
	}

	public static string Label(string path)
	{
		return Program.Label(path);
	}

	//the sprite's name of the object at path
	public static string Sprite(string path)
	{
		return Program.Find(path).GetComponent<UISprite>().spriteName;
	}

	//the fight's unit at path
	public static JalralinBtLogicCharactor Unit(string path)
	{
		return Program.Find(path).GetComponent<JalralinBtLogicCharactor>();
	}

	public static bool Shown(string path)
	{
		return Program.Find(path) != null;
	}

	//the login JSON of the host's login reply
	public static JsonNode HostLogin()
	{
		JsonNode reply = JsonNode.Parse(File.ReadAllText(HostReplies))["replies"][0];
		return JsonNode.Parse((string)reply["params"]["0"]);
	}

	//logs in with the host's login JSON changed by change, after the replies of before (they win over the file's)
	public static void LoginWith(Action<JsonNode> change, Action before = null)
	{
		JsonNode login = HostLogin();
		change(login);
		StartAndLogin(() =>
		{
			before?.Invoke();
			GameServerStandIn.AddReply(new GameServerStandIn.Reply { Op = (byte)TEOperationCode.UserLogin, Code = 1, Params = { { (byte)TEPublicParamCode.ObjectData, login.ToJsonString() } } });
		});
	}

	//a reply of the game server stand-in to op with the sub-action (added in a before of Start, it wins over the file's)
	public static GameServerStandIn.Reply Reply(TEOperationCode op, int action, short code, params (byte key, object value)[] values)
	{
		GameServerStandIn.Reply reply = new GameServerStandIn.Reply { Op = (byte)op, Code = code, When = { { (byte)TEPublicParamCode.Action, action } } };
		foreach (var (key, value) in values) reply.Params[key] = value;
		GameServerStandIn.AddReply(reply);
		return reply;
	}

	//the requests of op with the sub-action sent so far
	public static GameServerStandIn.Request[] Sent(TEOperationCode op, int action)
	{
		return GameServerStandIn.Requests.Where(r => r.Code == (byte)op && (int)r.Parameters[(byte)TEPublicParamCode.Action] == action).ToArray();
	}

	//an event of the game server, then a few frames
	public static void Push(TEEventCode code, Dictionary<byte, object> data)
	{
		Assert.True(GameServerStandIn.Push((byte)code, data));
		Wait(0.2f);
	}

	//an event of the game server with the sub-action and its values (the sender as (14, id)), then a few frames
	public static void PushAction(TEEventCode code, int action, params (byte key, object value)[] values)
	{
		Dictionary<byte, object> data = new Dictionary<byte, object> { { (byte)TEPublicParamCode.Action, action } };
		foreach (var (key, value) in values) data[key] = value;
		Push(code, data);
	}

	//frames until done, giving the PHP stand-in's thread time to answer
	public static void UntilPhpAnswers(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			Wait(EngineLoop.FrameTime);
			System.Threading.Thread.Sleep(10);
		}
		Assert.True(done(), PhpServerStandIn.Error);
	}

	//the fight hub of the main window, then one of its buttons
	public static void OpenFromHub(string view)
	{
		Click("Main_UI/MainUI/Down/DownLeft/root/btnPve");
		Click("FightEnter_ui/Camera/Wins/" + view);
		Wait(0.5f);
	}

	//taps a building of the city and its ring's Enter
	public static void Enter(string building)
	{
		Click(building);
		Wait(1);
		Click("Main_UI/BuildOp/BtnEnter");
		Wait(0.5f);
	}

	//the guild hall entered, until its members are listed
	public static void EnterGuildHall()
	{
		Enter("n3");
		RunUntil(() => Label("Faction_FChatRoom/Camera/Members/Grid/0/Name") != null);
	}

	//the first island's stage list from the fight hub, the stage at index picked
	public static void OpenStage(int index)
	{
		const string stage = "CheckpointUI_CheckpointUI/3dCamera/parent/SecondLayer/";
		OpenFromHub("CheckpointUI/CheckpointUI");
		Click("CheckpointUI_CheckpointUI/Camera/PanelScrollView/Items/0");
		Click(stage + "left_content/Move/Normal/NormalView/Items/" + index);
		Wait(1.5f);
	}

	//the login's bag filled to its limit with copies of its first item (their GMIDs from 1)
	public static void FillBag(JsonNode login)
	{
		JsonArray goods = new JsonArray();
		for (int i = 1; i <= JalralinConfig.shared.MaxBagCount; i++)
		{
			JsonNode item = login["1"][0].DeepClone();
			item[0] = i;
			goods.Add(item);
		}
		login["1"] = goods;
	}

	//the texts flying on the screen now
	public static string[] FlyTexts()
	{
		return UnityEngine.Object.FindObjectsOfType<TEPublicFunc.FlyWord>().Select(f => f.GetComponent<UILabel>().text).ToArray();
	}

	//a text of the sheet's key (filled with args) flies on the screen
	public static void AssertFly(string sheet, string key, params object[] args)
	{
		Assert.Contains("FlyWord: " + string.Format(TELocalization.Localize(sheet, key), args) + "\n", Show());
	}

	//body run with the device's clock in the time zone (as TZ names it), then back in its own
	public static void InZone(string zone, Action body)
	{
		string own = Environment.GetEnvironmentVariable("TZ");
		Environment.SetEnvironmentVariable("TZ", zone);
		TimeZoneInfo.ClearCachedData();
		try
		{
			body();
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", own);
			TimeZoneInfo.ClearCachedData();
		}
	}

	static void Quiet(string output)
	{
		if (output.Length > 0) throw new InvalidOperationException(output);
	}
}
