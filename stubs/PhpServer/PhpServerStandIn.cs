// Stands in for the server behind the game's PHP scripts: an HttpListener on localhost/127.0.0.1 that logs each request's
// fields and answers from a table of replies by script name.
// API (all static, namespace PhpServer):
//   Start(port = 8080)       starts listening; false when the port is busy (Error says why, also written to stderr)
//   Stop()                   stops listening
//   SetReply(script, text)   the body answered to "<script>" (e.g. "gameAccountLogin.php"); others get an empty body
//   LoadReplies(path)        the replies of a JSON file: {"replies":{"game_award_clientSimple.php":"success"}}
//   Requests                 the requests received (script name + form and query fields), oldest first
//   Clear()                  forgets the replies and the requests
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace PhpServer
{
	public static class PhpServerStandIn
	{
		public class Request
		{
			public string Script;
			public Dictionary<string, string> Fields = new Dictionary<string, string>();
		}

		static readonly object gate = new object();
		static readonly Dictionary<string, string> replies = new Dictionary<string, string>();
		static readonly List<Request> requests = new List<Request>();
		static HttpListener listener;

		public static string Error { get; private set; }

		public static IReadOnlyList<Request> Requests
		{
			get { lock (gate) return requests.ToList(); }
		}

		public static bool Start(int port = 8080)
		{
			Stop();
			HttpListener l = new HttpListener();
			l.Prefixes.Add("http://localhost:" + port + "/");
			l.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try
			{
				l.Start();
			}
			catch (Exception e)
			{
				Error = "PHP server stand-in cannot listen on port " + port + ": " + e.Message;
				Console.Error.WriteLine(Error);
				return false;
			}
			Error = null;
			listener = l;
			Task.Run(() => Serve(l));
			return true;
		}

		public static void Stop()
		{
			HttpListener l = listener;
			listener = null;
			if (l != null) l.Close();
		}

		public static void SetReply(string script, string text)
		{
			lock (gate) replies[script] = text;
		}

		public static void LoadReplies(string path)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty p in doc.RootElement.GetProperty("replies").EnumerateObject()) SetReply(p.Name, p.Value.GetString());
			}
		}

		public static void Clear()
		{
			lock (gate)
			{
				replies.Clear();
				requests.Clear();
			}
		}

		static async Task Serve(HttpListener l)
		{
			while (l.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await l.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Request request = new Request { Script = context.Request.Url.Segments.Last() };
					Read(context.Request.Url.Query.TrimStart('?'), request.Fields);
					byte[] body;
					using (MemoryStream ms = new MemoryStream())
					{
						context.Request.InputStream.CopyTo(ms);
						body = ms.ToArray();
					}
					string type = context.Request.ContentType ?? string.Empty;
					if (type.StartsWith("multipart/form-data")) ReadMultipart(body, type.Substring(type.IndexOf("boundary=") + 9).Trim('"'), request.Fields);
					else Read(Encoding.UTF8.GetString(body), request.Fields);
					string reply;
					lock (gate)
					{
						requests.Add(request);
						replies.TryGetValue(request.Script, out reply);
					}
					byte[] answer = Encoding.UTF8.GetBytes(reply ?? string.Empty);
					context.Response.ContentType = "text/plain; charset=utf-8";
					context.Response.ContentLength64 = answer.Length;
					context.Response.OutputStream.Write(answer, 0, answer.Length);
					context.Response.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		static void Read(string form, Dictionary<string, string> fields)
		{
			foreach (string pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq);
				fields[WebUtility.UrlDecode(key)] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}

		static void ReadMultipart(byte[] body, string boundary, Dictionary<string, string> fields)
		{
			string text = Encoding.Latin1.GetString(body);
			foreach (string part in text.Split("--" + boundary))
			{
				int split = part.IndexOf("\r\n\r\n");
				string disposition = split < 0 ? null : part.Substring(0, split).Split("\r\n").FirstOrDefault(h => h.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase));
				if (disposition == null) continue;
				ContentDispositionHeaderValue cd = ContentDispositionHeaderValue.Parse(disposition.Substring(20).Trim());
				string value = part.Substring(split + 4);
				if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
				fields[cd.Name.Trim('"')] = cd.FileName != null ? cd.FileName.Trim('"') : Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(value));
			}
		}
	}
}
