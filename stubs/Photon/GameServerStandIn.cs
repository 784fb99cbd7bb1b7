// Stands in for the game's server behind Photon: logs each request and answers it from a table of replies.
// API (all static, namespace ExitGames.Client.Photon):
//   LoadReplies(path), AddReplies(json)  add the replies of a JSON file / text; AddReply(reply) adds one by code
//   Requests                             the requests received (op code + parameters), oldest first
//   Clear()                              forgets the replies, requests, held events and attempts; reachable again
//   Push(code, parameters)               an event to the connected client (OnEvent at its next Service()); false if none
//   Drop()                               drops the connection: StatusCode.Disconnect at the client's next Service()
//   Reachable                            false: connects fail (Disconnect at the next Service()), as when the server is down
//   Connects                             the connection attempts made (reached or not)
//   Connected, Address                   whether a client is connected, and the address it named
// A request is answered at the client's next Service() by the first reply whose "op" is its code and whose "when"
// parameters all equal the request's (compared as text); by return code 0 and no parameters when none matches.
// File: {"replies":[{"op":5,"when":{"4":2},"code":0,"debug":"","params":{"0":"text","1":3},
//         "events":[{"code":7,"params":{"0":"x"}},{"code":8,"after":2.5}]}]}   keys are byte codes; "events" are pushed
//         after the reply; one with "after" is held for that many seconds of game time (Time.realtimeSinceStartup), then
//         pushed at the connected client's next Service().
// Values: a whole number arrives as int (long if too big), other numbers as double, text as string, true/false as bool;
//         {"long":5} {"short":2} {"byte":3} {"float":1.5} {"double":1.5} ask for that type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	public static class GameServerStandIn
	{
		public class Reply
		{
			public byte Op;
			public Dictionary<byte, object> When = new Dictionary<byte, object>();
			public short Code;
			public string Debug;
			public Dictionary<byte, object> Params = new Dictionary<byte, object>();
			public List<(float after, EventData ev)> Events = new List<(float, EventData)>();
		}

		public class Request
		{
			public byte Code;
			public Dictionary<byte, object> Parameters;
		}

		static readonly object gate = new object();
		static readonly List<Reply> replies = new List<Reply>();
		static readonly List<Request> requests = new List<Request>();
		static readonly List<(float at, EventData ev)> held = new List<(float, EventData)>();
		static PhotonPeer client;

		public static string Address { get; private set; }

		public static bool Reachable = true;

		public static int Connects { get; private set; }

		public static bool Connected
		{
			get { lock (gate) return client != null; }
		}

		public static IReadOnlyList<Request> Requests
		{
			get { lock (gate) return requests.ToList(); }
		}

		public static void Clear()
		{
			lock (gate)
			{
				replies.Clear();
				requests.Clear();
				held.Clear();
				Connects = 0;
				Reachable = true;
			}
		}

		public static void AddReply(Reply reply)
		{
			lock (gate) replies.Add(reply);
		}

		public static void LoadReplies(string path)
		{
			AddReplies(File.ReadAllText(path));
		}

		public static void AddReplies(string json)
		{
			JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument doc = JsonDocument.Parse(json, options))
			{
				foreach (JsonElement r in doc.RootElement.GetProperty("replies").EnumerateArray())
				{
					JsonElement e, after;
					Reply reply = new Reply { Op = r.GetProperty("op").GetByte(), When = Table(r, "when"), Params = Table(r, "params") };
					if (r.TryGetProperty("code", out e)) reply.Code = e.GetInt16();
					if (r.TryGetProperty("debug", out e)) reply.Debug = e.GetString();
					if (r.TryGetProperty("events", out e))
					{
						foreach (JsonElement ev in e.EnumerateArray())
						{
							reply.Events.Add((ev.TryGetProperty("after", out after) ? after.GetSingle() : 0, new EventData { Code = ev.GetProperty("code").GetByte(), Parameters = Table(ev, "params") }));
						}
					}
					AddReply(reply);
				}
			}
		}

		public static bool Push(byte eventCode, Dictionary<byte, object> parameters)
		{
			lock (gate)
			{
				if (client == null) return false;
				Send(client, new EventData { Code = eventCode, Parameters = parameters ?? new Dictionary<byte, object>() });
				return true;
			}
		}

		public static void Drop()
		{
			lock (gate)
			{
				PhotonPeer peer = client;
				if (peer == null) return;
				Detach(peer);
				peer.Deliver(l => l.OnStatusChanged(StatusCode.Disconnect));
			}
		}

		internal static bool Attach(PhotonPeer peer, string address)
		{
			lock (gate)
			{
				Connects++;
				if (!Reachable) return false;
				client = peer;
				peer.connected = true;
				Address = address;
				return true;
			}
		}

		internal static void Detach(PhotonPeer peer)
		{
			lock (gate)
			{
				peer.connected = false;
				if (client == peer) client = null;
			}
		}

		internal static void Receive(PhotonPeer peer, byte code, Dictionary<byte, object> parameters)
		{
			lock (gate)
			{
				parameters = new Dictionary<byte, object>(parameters ?? new Dictionary<byte, object>());
				requests.Add(new Request { Code = code, Parameters = parameters });
				Reply reply = replies.FirstOrDefault(r => r.Op == code && r.When.All(w => parameters.ContainsKey(w.Key) && Text(parameters[w.Key]) == Text(w.Value)));
				OperationResponse response = new OperationResponse { OperationCode = code, Parameters = new Dictionary<byte, object>() };
				if (reply != null)
				{
					response.ReturnCode = reply.Code;
					response.DebugMessage = reply.Debug;
					response.Parameters = new Dictionary<byte, object>(reply.Params);
				}
				peer.Deliver(l => l.OnOperationResponse(response));
				if (reply == null) return;
				foreach (var (after, ev) in reply.Events)
				{
					EventData copy = new EventData { Code = ev.Code, Parameters = new Dictionary<byte, object>(ev.Parameters) };
					if (after > 0) held.Add((Time.realtimeSinceStartup + after, copy));
					else Send(peer, copy);
				}
			}
		}

		//the held events whose time has come, to the connected client
		internal static void Release(PhotonPeer peer)
		{
			lock (gate)
			{
				if (client != peer) return;
				float now = Time.realtimeSinceStartup;
				foreach (var (at, ev) in held.Where(h => h.at <= now)) Send(peer, ev);
				held.RemoveAll(h => h.at <= now);
			}
		}

		static void Send(PhotonPeer peer, EventData ev)
		{
			peer.Deliver(l => l.OnEvent(ev));
		}

		static string Text(object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		static Dictionary<byte, object> Table(JsonElement owner, string name)
		{
			Dictionary<byte, object> table = new Dictionary<byte, object>();
			JsonElement obj;
			if (owner.TryGetProperty(name, out obj))
			{
				foreach (JsonProperty p in obj.EnumerateObject()) table[byte.Parse(p.Name, CultureInfo.InvariantCulture)] = Value(p.Value);
			}
			return table;
		}

		static object Value(JsonElement e)
		{
			int i;
			long l;
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Null: return null;
				case JsonValueKind.Number:
					if (e.TryGetInt32(out i)) return i;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.Object:
					JsonProperty p = e.EnumerateObject().First();
					switch (p.Name)
					{
						case "long": return p.Value.GetInt64();
						case "short": return p.Value.GetInt16();
						case "byte": return p.Value.GetByte();
						case "float": return p.Value.GetSingle();
						case "double": return p.Value.GetDouble();
					}
					break;
			}
			throw new FormatException("unsupported reply value: " + e.GetRawText());
		}
	}
}
