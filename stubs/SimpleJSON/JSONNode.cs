// Stand-in for the SimpleJSON library: a small JSON tree with a parser and writer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A plain JSONNode holds nothing; Parse builds objects, arrays and values. Reading a missing key
	/// of an object gives a node that joins the tree once something is assigned into it.
	/// </summary>
	public class JSONNode
	{
		public virtual JSONNode this[string key]
		{
			get { return null; }
			set { }
		}

		public virtual JSONNode this[int index]
		{
			get { return null; }
			set { }
		}

		public virtual string Value
		{
			get { return string.Empty; }
			set { }
		}

		public static implicit operator JSONNode(string value)
		{
			return new JSONData(value, true);
		}

		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			Write(text, null, string.Empty);
			return text.ToString();
		}

		/// <summary>
		/// Indented over several lines; every line starts with prefix.
		/// </summary>
		public virtual string ToString(string prefix)
		{
			StringBuilder text = new StringBuilder();
			Write(text, prefix ?? string.Empty, prefix ?? string.Empty);
			return text.ToString();
		}

		/// <summary>
		/// indent is null for one-line output.
		/// </summary>
		internal virtual void Write(StringBuilder text, string indent, string prefix)
		{
			text.Append("null");
		}

		public static JSONNode Parse(string json)
		{
			int position = 0;
			JSONNode node = ParseValue(json, ref position);
			SkipSpace(json, ref position);
			if(position != json.Length)
			{
				throw new FormatException("JSON: unexpected text at " + position);
			}
			return node;
		}

		static JSONNode ParseValue(string json, ref int position)
		{
			SkipSpace(json, ref position);
			if(position >= json.Length)
			{
				throw new FormatException("JSON: unexpected end");
			}
			char c = json[position];
			if(c == '{')
			{
				JSONClass obj = new JSONClass();
				position++;
				SkipSpace(json, ref position);
				if(Peek(json, position) == '}')
				{
					position++;
					return obj;
				}
				while(true)
				{
					SkipSpace(json, ref position);
					if(Peek(json, position) != '"')
					{
						throw new FormatException("JSON: key expected at " + position);
					}
					string key = ParseString(json, ref position);
					SkipSpace(json, ref position);
					Expect(json, ref position, ':');
					obj[key] = ParseValue(json, ref position);
					SkipSpace(json, ref position);
					if(Peek(json, position) == ',')
					{
						position++;
						continue;
					}
					Expect(json, ref position, '}');
					return obj;
				}
			}
			if(c == '[')
			{
				JSONArray array = new JSONArray();
				position++;
				SkipSpace(json, ref position);
				if(Peek(json, position) == ']')
				{
					position++;
					return array;
				}
				while(true)
				{
					array.Add(ParseValue(json, ref position));
					SkipSpace(json, ref position);
					if(Peek(json, position) == ',')
					{
						position++;
						continue;
					}
					Expect(json, ref position, ']');
					return array;
				}
			}
			if(c == '"')
			{
				return new JSONData(ParseString(json, ref position), true);
			}
			int start = position;
			while(position < json.Length && ",}] \t\r\n".IndexOf(json[position]) < 0)
			{
				position++;
			}
			string token = json.Substring(start, position - start);
			double number;
			if(token == "true" || token == "false" || token == "null" || double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return new JSONData(token, false);
			}
			throw new FormatException("JSON: unexpected token '" + token + "' at " + start);
		}

		static string ParseString(string json, ref int position)
		{
			StringBuilder text = new StringBuilder();
			position++;
			while(position < json.Length)
			{
				char c = json[position++];
				if(c == '"')
				{
					return text.ToString();
				}
				if(c != '\\')
				{
					text.Append(c);
					continue;
				}
				if(position >= json.Length)
				{
					break;
				}
				char escaped = json[position++];
				switch(escaped)
				{
				case 'b': text.Append('\b'); break;
				case 'f': text.Append('\f'); break;
				case 'n': text.Append('\n'); break;
				case 'r': text.Append('\r'); break;
				case 't': text.Append('\t'); break;
				case 'u':
					text.Append((char)int.Parse(json.Substring(position, 4), NumberStyles.HexNumber));
					position += 4;
					break;
				default: text.Append(escaped); break;
				}
			}
			throw new FormatException("JSON: unterminated string");
		}

		static void SkipSpace(string json, ref int position)
		{
			while(position < json.Length && char.IsWhiteSpace(json[position]))
			{
				position++;
			}
		}

		static char Peek(string json, int position)
		{
			return position < json.Length ? json[position] : '\0';
		}

		static void Expect(string json, ref int position, char wanted)
		{
			if(Peek(json, position) != wanted)
			{
				throw new FormatException("JSON: '" + wanted + "' expected at " + position);
			}
			position++;
		}

		internal static void WriteString(StringBuilder text, string value)
		{
			text.Append('"');
			foreach(char c in value)
			{
				switch(c)
				{
				case '"': text.Append("\\\""); break;
				case '\\': text.Append("\\\\"); break;
				case '\n': text.Append("\\n"); break;
				case '\r': text.Append("\\r"); break;
				case '\t': text.Append("\\t"); break;
				case '\b': text.Append("\\b"); break;
				case '\f': text.Append("\\f"); break;
				default:
					if(c < ' ')
					{
						text.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						text.Append(c);
					}
					break;
				}
			}
			text.Append('"');
		}
	}

	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string key]
		{
			get
			{
				int index = members.FindIndex(m => m.Key == key);
				return index >= 0 ? members[index].Value : new JSONLazyCreator(this, key);
			}
			set
			{
				int index = members.FindIndex(m => m.Key == key);
				if(index >= 0)
				{
					members[index] = new KeyValuePair<string, JSONNode>(key, value);
				}
				else
				{
					members.Add(new KeyValuePair<string, JSONNode>(key, value));
				}
			}
		}

		internal override void Write(StringBuilder text, string indent, string prefix)
		{
			text.Append('{');
			for(int i = 0; i < members.Count; i++)
			{
				if(i > 0)
				{
					text.Append(',');
				}
				if(indent != null)
				{
					text.Append('\n').Append(prefix).Append("   ");
				}
				WriteString(text, members[i].Key);
				text.Append(indent != null ? " : " : ":");
				WriteNode(text, members[i].Value, indent, prefix + "   ");
			}
			if(indent != null && members.Count > 0)
			{
				text.Append('\n').Append(prefix);
			}
			text.Append('}');
		}

		internal static void WriteNode(StringBuilder text, JSONNode node, string indent, string prefix)
		{
			if(node == null)
			{
				text.Append("null");
			}
			else
			{
				node.Write(text, indent, prefix);
			}
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		/// <summary>
		/// Reading past the end gives a node that is appended once something is assigned into it;
		/// assigning past the end appends.
		/// </summary>
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : new JSONLazyCreator(this, index); }
			set
			{
				if(index >= 0 && index < items.Count)
				{
					items[index] = value;
				}
				else
				{
					items.Add(value);
				}
			}
		}

		public void Add(JSONNode item)
		{
			items.Add(item);
		}

		internal override void Write(StringBuilder text, string indent, string prefix)
		{
			text.Append('[');
			for(int i = 0; i < items.Count; i++)
			{
				if(i > 0)
				{
					text.Append(',');
				}
				if(indent != null)
				{
					text.Append('\n').Append(prefix).Append("   ");
				}
				JSONClass.WriteNode(text, items[i], indent, prefix + "   ");
			}
			if(indent != null && items.Count > 0)
			{
				text.Append('\n').Append(prefix);
			}
			text.Append(']');
		}
	}

	/// <summary>
	/// A string, number, true, false or null.
	/// </summary>
	public class JSONData : JSONNode
	{
		string value;
		readonly bool quoted;

		public JSONData(string value, bool quoted)
		{
			this.value = value ?? string.Empty;
			this.quoted = quoted;
		}

		public override string Value
		{
			get { return value; }
			set { this.value = value ?? string.Empty; }
		}

		internal override void Write(StringBuilder text, string indent, string prefix)
		{
			if(quoted)
			{
				WriteString(text, value);
			}
			else
			{
				text.Append(value);
			}
		}
	}

	/// <summary>
	/// The node read from a missing key or index: it becomes an object or array in its parent when
	/// something is assigned into it.
	/// </summary>
	internal class JSONLazyCreator : JSONNode
	{
		readonly JSONNode parent;
		readonly string key;
		readonly int index;
		JSONNode created;

		public JSONLazyCreator(JSONNode parent, string key)
		{
			this.parent = parent;
			this.key = key;
		}

		public JSONLazyCreator(JSONNode parent, int index)
		{
			this.parent = parent;
			this.index = index;
		}

		JSONNode Attach(JSONNode node)
		{
			if(created == null)
			{
				created = node;
				if(key != null)
				{
					parent[key] = node;
				}
				else
				{
					parent[index] = node;
				}
			}
			return created;
		}

		public override JSONNode this[string key]
		{
			get { return created != null ? created[key] : new JSONLazyCreator(this, key); }
			set { Attach(new JSONClass())[key] = value; }
		}

		public override JSONNode this[int index]
		{
			get { return created != null ? created[index] : new JSONLazyCreator(this, index); }
			set { Attach(new JSONArray())[index] = value; }
		}
	}
}
