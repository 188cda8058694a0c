// Stand-in for the SimpleJSON library (not served by any registry): the members this game calls, on top of System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	// A plain node is an object (empty when new); a missing key or index reads as a new empty node.
	public class JSONNode
	{
		static readonly JsonSerializerOptions quoteOpts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		Dictionary<string, JSONNode> dict;
		Dictionary<string, JSONNode> Dict { get { return dict ?? (dict = new Dictionary<string, JSONNode>()); } }

		public virtual JSONNode this[string key]
		{
			get { JSONNode n; return key != null && dict != null && dict.TryGetValue(key, out n) ? n : new JSONNode(); }
			set { Add(key, value); }
		}

		public virtual JSONNode this[int i]
		{
			get { return i >= 0 && i < Count ? dict.Values.ElementAt(i) : new JSONNode(); }
			set { if (i >= 0 && i < Count) dict[dict.Keys.ElementAt(i)] = value ?? new JSONNull(); else Add(value); }
		}

		public virtual int Count { get { return dict == null ? 0 : dict.Count; } }
		public bool HasKey(string key) { return dict != null && key != null && dict.ContainsKey(key); }
		public IEnumerable<string> Keys { get { return dict == null ? Enumerable.Empty<string>() : dict.Keys.ToArray(); } }
		public virtual IEnumerable<JSONNode> Children { get { return dict == null ? Enumerable.Empty<JSONNode>() : dict.Values; } }
		public virtual void Add(string key, JSONNode item) { Dict[key ?? System.Guid.NewGuid().ToString()] = item ?? new JSONNull(); }
		public void Add(JSONNode item) { Add(null, item); }

		public virtual string Value { get { return ""; } set { } }
		public int AsInt { get { return (int)AsDouble; } }
		public float AsFloat { get { return (float)AsDouble; } }
		public bool AsBool { get { bool b; return bool.TryParse(Value, out b) ? b : !string.IsNullOrEmpty(Value); } }
		public JSONArray AsArray { get { return this as JSONArray; } }
		double AsDouble { get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; } }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal virtual void Write(StringBuilder sb)
		{
			sb.Append('{');
			if (dict != null)
			{
				int i = 0;
				foreach (KeyValuePair<string, JSONNode> kv in dict)
				{
					if (i++ > 0) sb.Append(',');
					sb.Append(Quote(kv.Key)).Append(':');
					kv.Value.Write(sb);
				}
			}
			sb.Append('}');
		}

		internal static string Quote(string s) { return JsonSerializer.Serialize(s ?? "", quoteOpts); }

		// Text that is not JSON gives an empty node, so callers see a level without a board.
		public static JSONNode Parse(string json)
		{
			// Malformed or empty text (null becomes empty text) is caught here and gives an empty
			// plain node. The SimpleJSON library instead throws on malformed text, such as too
			// many closing brackets.
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json ?? "", new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
					return From(doc.RootElement);
			}
			catch (JsonException) { return new JSONNode(); }
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONObject o = new JSONObject();
					foreach (JsonProperty p in e.EnumerateObject()) o.Add(p.Name, From(p.Value));
					return o;
				case JsonValueKind.Array:
					JSONArray a = new JSONArray();
					foreach (JsonElement x in e.EnumerateArray()) a.Add(From(x));
					return a;
				case JsonValueKind.String: return new JSONString(e.GetString());
				case JsonValueKind.Number: return new JSONNumber(e.GetRawText());
				case JsonValueKind.True: return new JSONBool(true);
				case JsonValueKind.False: return new JSONBool(false);
				default: return new JSONNull();
			}
		}

		public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)new JSONNull() : new JSONString(s); }
		public static implicit operator JSONNode(int n) { return new JSONNumber(n.ToString(CultureInfo.InvariantCulture)); }
		public static implicit operator JSONNode(float n) { return new JSONNumber(n.ToString("R", CultureInfo.InvariantCulture)); }
		public static implicit operator JSONNode(bool b) { return new JSONBool(b); }
		public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }
		public static implicit operator int(JSONNode n) { return n == null ? 0 : n.AsInt; }
	}

	public class JSONObject : JSONNode { }

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[string key] { get { return new JSONNode(); } set { Add(value); } }
		public override JSONNode this[int i]
		{
			get { return i >= 0 && i < list.Count ? list[i] : new JSONNode(); }
			set { if (i >= 0 && i < list.Count) list[i] = value ?? new JSONNull(); else Add(value); }
		}
		public override int Count { get { return list.Count; } }
		public override IEnumerable<JSONNode> Children { get { return list; } }
		public override void Add(string key, JSONNode item) { list.Add(item ?? new JSONNull()); }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0) sb.Append(',');
				list[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONString : JSONNode
	{
		string v;
		public JSONString(string s) { v = s ?? ""; }
		public override string Value { get { return v; } set { v = value ?? ""; } }
		internal override void Write(StringBuilder sb) { sb.Append(Quote(v)); }
	}

	public class JSONNumber : JSONNode
	{
		string v;
		public JSONNumber(string text) { v = text; }
		public override string Value { get { return v; } set { v = value; } }
		internal override void Write(StringBuilder sb) { sb.Append(v); }
	}

	public class JSONBool : JSONNode
	{
		bool v;
		public JSONBool(bool b) { v = b; }
		public override string Value { get { return v ? "true" : "false"; } set { bool.TryParse(value, out v); } }
		internal override void Write(StringBuilder sb) { sb.Append(Value); }
	}

	public class JSONNull : JSONNode
	{
		/// <summary>
		/// A null node's Value is the empty string inherited from JSONNode, and only Write outputs
		/// null. SimpleJSON's JSONNull answers "null" as its Value.
		/// </summary>
		internal override void Write(StringBuilder sb) { sb.Append("null"); }
	}
}
