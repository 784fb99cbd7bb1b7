// Stand-in for the Unity engine: WWW and WWWForm, real HTTP through HttpClient (and files for file:// and jar: URLs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) { files.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream")); }
		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			var m = new MultipartFormDataContent();
			foreach (var f in fields) m.Add(new StringContent(f.Value), f.Key);
			foreach (var f in files) m.Add(new ByteArrayContent(f.data), f.name, f.file);
			return m;
		}
		public byte[] data { get { return Content().ReadAsByteArrayAsync().Result; } }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] result = new byte[0];
		string err;

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, form.Content()) { }
		WWW(string url, HttpContent post)
		{
			this.url = url;
			string file = url.StartsWith("jar:file://") ? Path.Combine(Application.streamingAssetsPath, url.Substring(url.IndexOf("!/assets/") + 9))
				: url.StartsWith("file://") ? url.Substring(7) : null;
			if (file != null)
			{
				if (File.Exists(file)) result = File.ReadAllBytes(file); else err = "Couldn't open file " + file;
				task = Task.CompletedTask;
			}
			else task = Fetch(post);
		}

		async Task Fetch(HttpContent post)
		{
			try
			{
				using var resp = post == null ? await client.GetAsync(url) : await client.PostAsync(url, post);
				result = await resp.Content.ReadAsByteArrayAsync();
				if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
		}

		public string url { get; }
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? err : null; } }
		public string text { get { return isDone ? new UTF8Encoding(false).GetString(result).TrimStart('\uFEFF') : ""; } }
		/// <summary>
		/// This Dispose does nothing. In Unity, disposing a WWW aborts a download still in progress
		/// and frees its resources.
		/// </summary>
		public void Dispose() { }
	}
}
