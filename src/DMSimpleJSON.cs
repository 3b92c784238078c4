/*
 * A small JSON model and parser. JSONNode is the base type; JSONData holds a scalar as text,
 * JSONClass an insertion-ordered object, JSONArray a list, and JSONLazyCreator stands in for a
 * missing key or index, so chained reads don't throw. Parse walks the text recursively through
 * ParseValue and ParseString and renames keys through JSON.ReplaceDic when that is set. ToString
 * writes the tree back through the internal Write methods, and unquoted scalars keep their source
 * text because they are flagged as literals. The typed accessors read from Value and write through
 * SetLiteral.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DMSimpleJSON
{
	public abstract class JSONNode
	{
		/// <summary>
		/// On the base type the indexers read null and ignore writes, so indexing into a JSONData
		/// gives null rather than an error.
		/// </summary>
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }

		public virtual void Add(JSONNode aItem) { }
		public virtual JSONNode Remove(string aKey) { return null; }
		public virtual JSONNode Remove(int aIndex) { return null; }

		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

		/// <summary>
		/// JSONData and JSONLazyCreator override this so that numbers and bools set through As...
		/// are written unquoted.
		/// </summary>
		protected virtual void SetLiteral(string aText) { Value = aText; }

		public int AsInt
		{
			// Text that fails to parse reads as 0; "12" gives 12, but "1.5" gives 0 because the
			// Integer style rejects a decimal point.
			get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
			set { SetLiteral(value.ToString(CultureInfo.InvariantCulture)); }
		}

		public long AsLong
		{
			get { long v; return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
			set { SetLiteral(value.ToString(CultureInfo.InvariantCulture)); }
		}

		public float AsFloat
		{
			// The Float style allows a sign, a point and an exponent but no group separator, so
			// "1,5" reads as 0.
			get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0f; }
			set { SetLiteral(value.ToString(CultureInfo.InvariantCulture)); }
		}

		public bool AsBool
		{
			// "true" and "false" parse in any case; any other non-empty text counts as true, so
			// "0" is true and "" is false.
			get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
			set { SetLiteral(value ? "true" : "false"); }
		}

		public JSONArray AsArray { get { return this as JSONArray; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		/// <summary>
		/// Builds a non-literal node, so an assigned string is written quoted.
		/// </summary>
		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}

		public static implicit operator string(JSONNode d)
		{
			// A lazy creator converts to its Value, which is "" until something is written to it.
			return (d == null) ? null : d.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			// A missing key or index returns a JSONLazyCreator, and this makes it compare equal to
			// null; otherwise the comparison is by reference, so two nodes with equal text are not
			// ==.
			if (b == null && a is JSONLazyCreator)
				return true;
			return object.ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		internal abstract void Write(StringBuilder sb);

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		/// <summary>
		/// Writes null for a null child slot instead of calling into it.
		/// </summary>
		internal static void Write(StringBuilder sb, JSONNode node)
		{
			if (object.ReferenceEquals(node, null))
				sb.Append("null");
			else
				node.Write(sb);
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default:
					if (c < ' ')
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					else
						sb.Append(c);
					break;
				}
			}
			sb.Append('"');
		}

		/// <summary>
		/// Null or whitespace-only text returns null; text left after the first value throws with
		/// its position, so "{} x" fails at 3.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null)
				return null;
			int pos = 0;
			SkipSpace(aJSON, ref pos);
			if (pos == aJSON.Length)
				return null;
			JSONNode node = ParseValue(aJSON, ref pos);
			SkipSpace(aJSON, ref pos);
			if (pos != aJSON.Length)
				throw new System.Exception("JSON Parse: unexpected '" + aJSON[pos] + "' at " + pos);
			return node;
		}

		static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && char.IsWhiteSpace(s[pos]))
				pos++;
		}

		/// <summary>
		/// Skips whitespace first, so "a" : 1 is accepted.
		/// </summary>
		static void Expect(string s, ref int pos, char c)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length || s[pos] != c)
				throw new System.Exception("JSON Parse: expected '" + c + "' at " + pos);
			pos++;
		}

		static JSONNode ParseValue(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length)
				throw new System.Exception("JSON Parse: unexpected end");
			char c = s[pos];
			if (c == '{')
			{
				JSONClass obj = new JSONClass();
				pos++;
				SkipSpace(s, ref pos);
				// An object with only whitespace between its braces is returned empty.
				if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
				while (true)
				{
					SkipSpace(s, ref pos);
					if (pos >= s.Length || s[pos] != '"')
						throw new System.Exception("JSON Parse: expected a key at " + pos);
					string key = ParseString(s, ref pos);
					string replaced;
					// Keys are renamed before they are stored, so lookups must use the replaced
					// name.
					if (JSON.ReplaceDic != null && JSON.ReplaceDic.TryGetValue(key, out replaced))
						key = replaced;
					Expect(s, ref pos, ':');
					obj[key] = ParseValue(s, ref pos);
					SkipSpace(s, ref pos);
					// After a comma the loop requires another key, so a trailing comma before '}'
					// throws.
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					Expect(s, ref pos, '}');
					return obj;
				}
			}
			if (c == '[')
			{
				JSONArray arr = new JSONArray();
				pos++;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
				while (true)
				{
					arr.Add(ParseValue(s, ref pos));
					SkipSpace(s, ref pos);
					// A trailing comma before ']' makes ParseValue meet ']' and throw.
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					Expect(s, ref pos, ']');
					return arr;
				}
			}
			if (c == '"')
				return new JSONData(ParseString(s, ref pos));
			// Any run of letters, digits, '-', '+' and '.' is kept as unchecked literal text, so
			// true, 12e3 and even abc are accepted; null becomes a literal node whose Value is
			// "null", not a null node.
			int start = pos;
			while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '-' || s[pos] == '+' || s[pos] == '.'))
				pos++;
			if (pos == start)
				throw new System.Exception("JSON Parse: unexpected '" + c + "' at " + pos);
			return new JSONData(s.Substring(start, pos - start), true);
		}

		/// <summary>
		/// Entered with pos on the opening quote and leaves pos just past the closing quote.
		/// </summary>
		static string ParseString(string s, ref int pos)
		{
			StringBuilder sb = new StringBuilder();
			pos++;
			while (true)
			{
				if (pos >= s.Length)
					throw new System.Exception("JSON Parse: unterminated string");
				char c = s[pos++];
				if (c == '"')
					return sb.ToString();
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (pos >= s.Length)
					throw new System.Exception("JSON Parse: unterminated string");
				c = s[pos++];
				switch (c)
				{
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					// Exactly four hex digits must follow; non-hex text makes int.Parse throw, and
					// a surrogate pair arrives as two separate escapes.
					if (pos + 4 > s.Length)
						throw new System.Exception("JSON Parse: bad \\u escape");
					sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					pos += 4;
					break;
				// An unknown escape keeps its character, so \/ gives / and \q gives q.
				default: sb.Append(c); break;
				}
			}
		}
	}

	public class JSONData : JSONNode
	{
		private string m_Data;
		/// <summary>
		/// When true, Write emits m_Data raw instead of quoting it.
		/// </summary>
		private bool m_Literal;

		public JSONData(string aData)
		{
			m_Data = aData;
		}

		internal JSONData(string aData, bool aLiteral)
		{
			m_Data = aData;
			m_Literal = aLiteral;
		}

		public override string Value
		{
			get { return m_Data; }
			// Setting Value clears the literal flag, so a number set this way is later written as
			// a quoted string.
			set { m_Data = value; m_Literal = false; }
		}

		protected override void SetLiteral(string aText)
		{
			m_Data = aText;
			m_Literal = true;
		}

		internal override void Write(StringBuilder sb)
		{
			if (m_Data == null)
				sb.Append("null");
			else if (m_Literal)
				sb.Append(m_Data);
			else
				WriteString(sb, m_Data);
		}
	}

	public class JSONClass : JSONNode
	{
		/// <summary>
		/// Keeps insertion order, so output and index access follow the order keys were parsed or
		/// added.
		/// </summary>
		private OrderedDictionary<string, JSONNode> m_Dict = new OrderedDictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				if (m_Dict.TryGetValue(aKey, out node))
					return node;
				// Nothing is stored on a read; the lazy creator adds the key only when it is
				// written.
				return new JSONLazyCreator(this, aKey);
			}
			set { m_Dict[aKey] = value; }
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				// An index out of range reads as plain null rather than a lazy creator, and the
				// setter ignores it.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.GetAt(aIndex).Value;
			}
			set
			{
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				m_Dict.SetAt(aIndex, value);
			}
		}

		public override int Count { get { return m_Dict.Count; } }

		/// <summary>
		/// Returns a copy, so changes to the returned dictionary don't reach the node.
		/// </summary>
		public Dictionary<string, JSONNode> Dict { get { return new Dictionary<string, JSONNode>(m_Dict); } }

		public bool ContainsKey(string aKey)
		{
			return m_Dict.ContainsKey(aKey);
		}

		public string GetKey(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return string.Empty;
			return m_Dict.GetAt(aIndex).Key;
		}

		public bool RemoveKey(string aKey)
		{
			return m_Dict.Remove(aKey);
		}

		public override JSONNode Remove(string aKey)
		{
			JSONNode node;
			m_Dict.Remove(aKey, out node);
			return node;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			JSONNode node = m_Dict.GetAt(aIndex).Value;
			m_Dict.RemoveAt(aIndex);
			return node;
		}

		/// <summary>
		/// Returns a snapshot list, so children can be removed while iterating it.
		/// </summary>
		public override IEnumerable<JSONNode> Childs { get { return new List<JSONNode>(m_Dict.Values); } }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONNode> item in m_Dict)
			{
				if (!first)
					sb.Append(',');
				first = false;
				WriteString(sb, item.Key);
				sb.Append(':');
				Write(sb, item.Value);
			}
			sb.Append('}');
		}
	}

	public class JSONArray : JSONNode
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get
			{
				// A read past the end returns a lazy creator with no key, which appends to the
				// array when written: arr[10].Value = "x" on a two-item array puts "x" at index 2.
				if (aIndex < 0 || aIndex >= m_List.Count)
					return new JSONLazyCreator(this, null);
				return m_List[aIndex];
			}
			set
			{
				// A write out of range appends instead of padding, so the index given is not kept.
				if (aIndex < 0 || aIndex >= m_List.Count)
					m_List.Add(value);
				else
					m_List[aIndex] = value;
			}
		}

		public override JSONNode this[string aKey]
		{
			// A string key on an array is ignored: reads give an appending lazy creator, and
			// writes append.
			get { return new JSONLazyCreator(this, null); }
			set { m_List.Add(value); }
		}

		public override int Count { get { return m_List.Count; } }

		public override void Add(JSONNode aItem)
		{
			m_List.Add(aItem);
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count)
				return null;
			JSONNode node = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return node;
		}

		public int FindString(string aValue)
		{
			// Skips null slots and returns the first index whose Value matches, or -1.
			for (int i = 0; i < m_List.Count; i++)
				if (!object.ReferenceEquals(m_List[i], null) && m_List[i].Value == aValue)
					return i;
			return -1;
		}

		public override IEnumerable<JSONNode> Childs { get { return new List<JSONNode>(m_List); } }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < m_List.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				Write(sb, m_List[i]);
			}
			sb.Append(']');
		}
	}

	// A missing key or index: equals null and reads as empty until something is written to it,
	// then the written node is created in its parent.
	internal class JSONLazyCreator : JSONNode
	{
		/// <summary>
		/// The parent that the node is added to once something is written.
		/// </summary>
		private JSONNode m_Node;
		/// <summary>
		/// A null key means the node is appended to an array instead of being stored under a key.
		/// </summary>
		private string m_Key;
		/// <summary>
		/// The node created by the first write; later reads and writes go through it.
		/// </summary>
		private JSONNode m_Made;

		public JSONLazyCreator(JSONNode aNode, string aKey)
		{
			m_Node = aNode;
			m_Key = aKey;
		}

		/// <summary>
		/// If the parent is itself an unwritten lazy creator, the parent's string setter creates
		/// the parent first, so root["a"]["b"].Value = "x" creates a and then b.
		/// </summary>
		private void Set(JSONNode aVal)
		{
			if (m_Key == null)
				m_Node.Add(aVal);
			else
				m_Node[m_Key] = aVal;
			m_Made = aVal;
		}

		/// <summary>
		/// Reuses the node already made if it has the right type; otherwise a new container is
		/// attached, which under a key replaces the earlier node.
		/// </summary>
		private T Container<T>() where T : JSONNode, new()
		{
			T made = m_Made as T;
			if (made == null)
			{
				made = new T();
				Set(made);
			}
			return made;
		}

		public override JSONNode this[string aKey]
		{
			// Before any write, a read gives a further lazy creator, so missing paths can be
			// chained to any depth.
			get { return m_Made != null ? m_Made[aKey] : new JSONLazyCreator(this, aKey); }
			set { Container<JSONClass>()[aKey] = value; }
		}

		public override JSONNode this[int aIndex]
		{
			get { return m_Made != null ? m_Made[aIndex] : new JSONLazyCreator(this, null); }
			// The index is ignored and the value is appended to the created array.
			set { Container<JSONArray>().Add(value); }
		}

		public override void Add(JSONNode aItem)
		{
			Container<JSONArray>().Add(aItem);
		}

		public override string Value
		{
			get { return m_Made != null ? m_Made.Value : ""; }
			set { Set(new JSONData(value)); }
		}

		protected override void SetLiteral(string aText)
		{
			Set(new JSONData(aText, true));
		}

		/// <summary>
		/// Writes null while nothing has been made.
		/// </summary>
		internal override void Write(StringBuilder sb)
		{
			if (m_Made != null)
				Write(sb, m_Made);
			else
				sb.Append("null");
		}
	}

	public static class JSON
	{
		/// <summary>
		/// A global, optional map of keys to rename; while it is non-null, every Parse applies it.
		/// </summary>
		public static Dictionary<string, string> ReplaceDic { get; set; }

		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
