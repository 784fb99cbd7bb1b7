// Stand-in for LitJson: JsonMapper, parsing with System.Text.Json, and JsonWriter, writing JSON text (its strings escaped by System.Text.Json).
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
	public static class JsonMapper
	{
		static readonly JsonDocumentOptions docOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		public static JsonData ToObject(string json)
		{
			if (string.IsNullOrWhiteSpace(json)) return null;
			try { using (var doc = JsonDocument.Parse(json, docOptions)) return Read(doc.RootElement); }
			catch (System.Text.Json.JsonException e) { throw new JsonException("Invalid JSON: " + e.Message, e); }
		}

		static JsonData Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var o = new JsonData();
					o.SetJsonType(JsonType.Object);
					foreach (var p in e.EnumerateObject()) o[p.Name] = Read(p.Value);
					return o;
				case JsonValueKind.Array:
					var a = new JsonData();
					a.SetJsonType(JsonType.Array);
					foreach (var x in e.EnumerateArray()) a.Add(Read(x));
					return a;
				case JsonValueKind.String: return new JsonData(e.GetString());
				case JsonValueKind.True: return new JsonData(true);
				case JsonValueKind.False: return new JsonData(false);
				case JsonValueKind.Number:
					if (e.TryGetInt32(out var i)) return new JsonData(i);
					if (e.TryGetInt64(out var l)) return new JsonData(l);
					return new JsonData(e.GetDouble());
				default: return null;
			}
		}

		internal static string Write(JsonData d)
		{
			var w = new JsonWriter();
			Write(w, d);
			return w.ToString();
		}
		static void Write(JsonWriter w, JsonData d)
		{
			if (d == null) { w.WriteRaw("null"); return; }
			if (d.IsObject) { w.WriteObjectStart(); foreach (var p in d.Pairs) { w.WritePropertyName(p.Key); Write(w, p.Value); } w.WriteObjectEnd(); }
			else if (d.IsArray) { w.WriteArrayStart(); foreach (var x in d.Items) Write(w, x); w.WriteArrayEnd(); }
			else switch (d.Scalar)
				{
					case string s: w.Write(s); break;
					case bool b: w.Write(b); break;
					case double x: w.Write(x); break;
					case long l: w.Write(l); break;
					default: w.WriteRaw("null"); break;
				}
		}
	}

	/// <summary>
	/// No checks on call order are made here, where LitJson's JsonWriter throws on a property name
	/// outside an object or on a mismatched end; output is never pretty printed.
	/// </summary>
	public class JsonWriter
	{
		readonly StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
		bool needComma;

		internal void WriteRaw(string json) { Value(); writer.Write(json); }
		void Value() { if (needComma) writer.Write(','); needComma = true; }
		public void WriteObjectStart() { Value(); writer.Write('{'); needComma = false; }
		public void WriteObjectEnd() { writer.Write('}'); needComma = true; }
		public void WriteArrayStart() { Value(); writer.Write('['); needComma = false; }
		public void WriteArrayEnd() { writer.Write(']'); needComma = true; }
		public void WritePropertyName(string name) { Value(); writer.Write(Quote(name) + ":"); needComma = false; }
		public void Write(string s) { WriteRaw(s == null ? "null" : Quote(s)); }
		public void Write(bool b) { WriteRaw(b ? "true" : "false"); }
		public void Write(int i) { WriteRaw(i.ToString(CultureInfo.InvariantCulture)); }
		public void Write(long l) { WriteRaw(l.ToString(CultureInfo.InvariantCulture)); }
		public void Write(double d)
		{
			var s = d.ToString("R", CultureInfo.InvariantCulture);
			WriteRaw(s.IndexOfAny(new[] { '.', 'E' }) < 0 ? s + ".0" : s);
		}
		public override string ToString() { return writer.ToString(); }
		static string Quote(string s) { return "\"" + JsonEncodedText.Encode(s, JavaScriptEncoder.UnsafeRelaxedJsonEscaping).ToString() + "\""; }
	}
}
