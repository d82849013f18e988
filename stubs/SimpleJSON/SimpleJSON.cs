// Stand-in for the SimpleJSON library: a JSON tree whose parsing is handed to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	// A plain JSONNode is what a missing key or index reads as: it equals null, its Value is empty,
	// and indexing it gives another missing node, so node["a"]["b"] == null when "a" is absent.
	public class JSONNode
	{
		/// <summary>
		/// Assigning a key on a missing node throws in this stub, while SimpleJSON's missing node
		/// is a lazy creator that attaches the assigned value to the object it was read from.
		/// </summary>
		public virtual JSONNode this[string key] { get { return new JSONNode(); } set { throw NotContainer(); } }
		public virtual JSONNode this[int index] { get { return new JSONNode(); } }
		public virtual string Value { get { return ""; } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<JSONNode> Childs { get { return Enumerable.Empty<JSONNode>(); } }
		public virtual IEnumerable<string> Keys { get { return Enumerable.Empty<string>(); } }
		public virtual void Add(JSONNode item) { throw NotContainer(); }
		protected virtual bool IsNull { get { return true; } }

		double AsDouble { get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; } }
		public int AsInt { get { int i; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : (int)AsDouble; } }
		public float AsFloat { get { return (float)AsDouble; } }
		public bool AsBool { get { bool b; return bool.TryParse(Value, out b) ? b : AsDouble != 0; } }
		public JSONArray AsArray { get { return this as JSONArray; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		public override string ToString() { return "null"; }

		Exception NotContainer() { return new InvalidOperationException("not a JSON object or array: " + this); }

		internal static string Quote(string s) { return "\"" + JsonEncodedText.Encode(s, JavaScriptEncoder.UnsafeRelaxedJsonEscaping) + "\""; }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator JSONNode(int n) { return new JSONData(n); }
		public static implicit operator JSONNode(bool b) { return new JSONData(b); }
		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

		// Missing nodes and JSON null equal null; a string compares with a value's text.
		public static bool operator ==(JSONNode a, object b)
		{
			if (b is null) return a is null || a.IsNull;
			if (a is null) return b is JSONNode n && n.IsNull;
			if (b is string s) return a is JSONData && a.Value == s;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class JSONData : JSONNode
	{
		readonly string m_Value;
		readonly char m_Kind; // 's' string, 'n' number, 'b' bool, '0' null

		public JSONData(string v) : this(v, v == null ? '0' : 's') { }
		public JSONData(int v) : this(v.ToString(CultureInfo.InvariantCulture), 'n') { }
		public JSONData(double v) : this(v.ToString("R", CultureInfo.InvariantCulture), 'n') { }
		public JSONData(bool v) : this(v ? "true" : "false", 'b') { }
		JSONData(string v, char kind) { m_Value = v; m_Kind = kind; }

		public override string Value { get { return m_Value ?? ""; } }
		protected override bool IsNull { get { return m_Kind == '0'; } }
		public override string ToString() { return m_Kind == 's' ? Quote(m_Value) : m_Kind == '0' ? "null" : m_Value; }
	}

	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, JSONNode> m_Items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get { JSONNode n; return m_Items.TryGetValue(key, out n) ? n : new JSONNode(); }
			set { m_Items[key] = value ?? new JSONData((string)null); }
		}
		public override JSONNode this[int index] { get { return index >= 0 && index < Count ? m_Items.Values.ElementAt(index) : new JSONNode(); } }
		public override int Count { get { return m_Items.Count; } }
		public override IEnumerable<JSONNode> Childs { get { return m_Items.Values; } }
		public override IEnumerable<string> Keys { get { return m_Items.Keys; } }
		public override string Value { get { return ToString(); } }
		protected override bool IsNull { get { return false; } }
		public override string ToString() { return "{" + string.Join(",", m_Items.Select(p => Quote(p.Key) + ":" + p.Value.ToString())) + "}"; }
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int index] { get { return index >= 0 && index < m_List.Count ? m_List[index] : new JSONNode(); } }
		public override int Count { get { return m_List.Count; } }
		public override IEnumerable<JSONNode> Childs { get { return m_List; } }
		public override string Value { get { return ToString(); } }
		public override void Add(JSONNode item) { m_List.Add(item ?? new JSONData((string)null)); }
		protected override bool IsNull { get { return false; } }
		public override string ToString() { return "[" + string.Join(",", m_List.Select(n => n.ToString())) + "]"; }
	}

	public static class JSON
	{
		static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		// Empty text gives null; malformed text throws System.Text.Json's JsonException.
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			using (var doc = JsonDocument.Parse(text, s_Options))
				return From(doc.RootElement);
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var o = new JSONClass();
					foreach (var p in e.EnumerateObject()) o[p.Name] = From(p.Value);
					return o;
				case JsonValueKind.Array:
					var a = new JSONArray();
					foreach (var x in e.EnumerateArray()) a.Add(From(x));
					return a;
				case JsonValueKind.String: return new JSONData(e.GetString());
				case JsonValueKind.Number: return new JSONData(e.GetDouble());
				case JsonValueKind.True: return new JSONData(true);
				case JsonValueKind.False: return new JSONData(false);
				default: return new JSONData((string)null);
			}
		}
	}
}
