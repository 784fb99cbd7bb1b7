// Stand-in for LitJson: JsonData, a JSON value (object, array, string, number, bool) with LitJson's casts and indexers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LitJson
{
	public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

	public class JsonException : ApplicationException
	{
		public JsonException(string message, Exception inner = null) : base(message, inner) { }
	}

	public class JsonData : IDictionary, IList, IEquatable<JsonData>
	{
		JsonType type;
		Dictionary<string, JsonData> obj;
		List<string> order;
		List<JsonData> list;
		string str;
		long num;
		double dbl;
		bool boolean;

		public JsonData() { }
		public JsonData(bool b) { type = JsonType.Boolean; boolean = b; }
		public JsonData(int i) { type = JsonType.Int; num = i; }
		public JsonData(long l) { type = JsonType.Long; num = l; }
		public JsonData(double d) { type = JsonType.Double; dbl = d; }
		public JsonData(string s) { type = JsonType.String; str = s; }
		public JsonData(object o)
		{
			switch (o)
			{
				case bool b: type = JsonType.Boolean; boolean = b; break;
				case int i: type = JsonType.Int; num = i; break;
				case long l: type = JsonType.Long; num = l; break;
				case double d: type = JsonType.Double; dbl = d; break;
				case string s: type = JsonType.String; str = s; break;
				default: throw new ArgumentException("Unable to wrap " + o + " with JsonData");
			}
		}

		public bool IsArray { get { return type == JsonType.Array; } }
		public bool IsObject { get { return type == JsonType.Object; } }
		public void SetJsonType(JsonType t)
		{
			if (type == t) return;
			type = t;
			obj = null; order = null; list = null; str = null; num = 0; dbl = 0; boolean = false;
			if (t == JsonType.Object) { obj = new Dictionary<string, JsonData>(); order = new List<string>(); }
			if (t == JsonType.Array) list = new List<JsonData>();
		}

		Dictionary<string, JsonData> Obj()
		{
			if (type == JsonType.None) SetJsonType(JsonType.Object);
			if (type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
			return obj;
		}
		List<JsonData> Arr()
		{
			if (type == JsonType.None) SetJsonType(JsonType.Array);
			if (type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
			return list;
		}
		ICollection Coll()
		{
			if (type == JsonType.Array) return list;
			if (type == JsonType.Object) return obj;
			throw new InvalidOperationException("The JsonData instance has to be initialized first");
		}

		public JsonData this[string prop]
		{
			get { return Obj()[prop]; }
			set { if (!Obj().ContainsKey(prop)) order.Add(prop); obj[prop] = value; }
		}
		public JsonData this[int index]
		{
			get { if (type == JsonType.Object) return obj[order[index]]; return Arr()[index]; }
			set { if (type == JsonType.Object) obj[order[index]] = value; else Arr()[index] = value; }
		}
		public int Count { get { return Coll().Count; } }
		public ICollection<string> Keys { get { Obj(); return order.ToList(); } }
		public bool ContainsKey(string key) { return Obj().ContainsKey(key); }
		public int Add(object value) { Arr().Add(Wrap(value)); return list.Count - 1; }
		public bool Remove(object item)
		{
			if (type == JsonType.Object) { order.Remove((string)item); return obj.Remove((string)item); }
			return Arr().Remove(Wrap(item));
		}
		public void Clear() { if (type == JsonType.Object) { obj.Clear(); order.Clear(); } else if (type == JsonType.Array) list.Clear(); }
		static JsonData Wrap(object o) { return o == null || o is JsonData ? (JsonData)o : new JsonData(o); }

		static InvalidCastException Cast(string what) { return new InvalidCastException("Instance of JsonData doesn't hold " + what); }
		public static explicit operator int(JsonData d) { if (d.type != JsonType.Int) throw Cast("an int"); return (int)d.num; }
		public static explicit operator double(JsonData d)
		{
			// Int and Long values are also read as doubles here, while LitJson's double cast
			// throws InvalidCastException for anything but a Double.
			if (d.type == JsonType.Int || d.type == JsonType.Long) return d.num;
			if (d.type != JsonType.Double) throw Cast("a double");
			return d.dbl;
		}
		public static explicit operator string(JsonData d)
		{
			// A null JsonData gives a null string in this stub, while LitJson's cast reads the
			// instance's type first, so a null throws NullReferenceException.
			if (d == null) return null;
			if (d.type != JsonType.String) throw Cast("a string");
			return d.str;
		}

		public string ToJson() { return JsonMapper.Write(this); }
		public override string ToString()
		{
			switch (type)
			{
				case JsonType.Array: return "JsonData array";
				case JsonType.Object: return "JsonData object";
				case JsonType.Boolean: return boolean.ToString();
				// Doubles print with the invariant culture here, while LitJson's ToString uses the
				// current culture, so some locales give a comma for the decimal point.
				case JsonType.Double: return dbl.ToString(CultureInfo.InvariantCulture);
				case JsonType.Int:
				case JsonType.Long: return num.ToString(CultureInfo.InvariantCulture);
				case JsonType.String: return str;
				default: return "Uninitialized JsonData";
			}
		}
		public bool Equals(JsonData x)
		{
			if (x == null || x.type != type) return false;
			switch (type)
			{
				case JsonType.String: return str == x.str;
				case JsonType.Int:
				case JsonType.Long: return num == x.num;
				case JsonType.Double: return dbl == x.dbl;
				case JsonType.Boolean: return boolean == x.boolean;
				default: return ReferenceEquals(this, x);
			}
		}
		public override bool Equals(object o) { return Equals(o as JsonData); }
		public override int GetHashCode() { return type == JsonType.String ? str.GetHashCode() : type == JsonType.Double ? dbl.GetHashCode() : num.GetHashCode(); }

		internal object Scalar { get { return type == JsonType.String ? str : type == JsonType.Boolean ? boolean : type == JsonType.Double ? dbl : type == JsonType.None ? null : (object)num; } }
		internal IEnumerable<KeyValuePair<string, JsonData>> Pairs { get { return order.Select(k => new KeyValuePair<string, JsonData>(k, obj[k])); } }
		internal List<JsonData> Items { get { return list; } }

		public IEnumerator GetEnumerator() { return type == JsonType.Object ? ((IDictionary)this).GetEnumerator() : Coll().GetEnumerator(); }
		IDictionaryEnumerator IDictionary.GetEnumerator() { Obj(); return Pairs.ToDictionary(p => p.Key, p => p.Value).GetEnumerator(); }
		object IDictionary.this[object key] { get { return this[(string)key]; } set { this[(string)key] = Wrap(value); } }
		ICollection IDictionary.Keys { get { return (ICollection)Keys; } }
		ICollection IDictionary.Values { get { Obj(); return order.Select(k => obj[k]).ToList(); } }
		bool IDictionary.Contains(object key) { return Obj().ContainsKey((string)key); }
		void IDictionary.Add(object key, object value) { this[(string)key] = Wrap(value); }
		void IDictionary.Remove(object key) { Remove(key); }
		bool IDictionary.IsFixedSize { get { return false; } }
		bool IDictionary.IsReadOnly { get { return false; } }
		object IList.this[int index] { get { return this[index]; } set { this[index] = Wrap(value); } }
		bool IList.Contains(object value) { return Arr().Contains(Wrap(value)); }
		int IList.IndexOf(object value) { return Arr().IndexOf(Wrap(value)); }
		void IList.Insert(int index, object value) { Arr().Insert(index, Wrap(value)); }
		void IList.Remove(object value) { Remove(value); }
		void IList.RemoveAt(int index) { if (type == JsonType.Object) Remove(order[index]); else Arr().RemoveAt(index); }
		bool IList.IsFixedSize { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		void ICollection.CopyTo(Array array, int index) { Coll().CopyTo(array, index); }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
	}
}
