// Stand-in for the SimpleJSON library: the JSON tree the game builds for its push requests, and its writer.
using System;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A plain JSONNode holds nothing. Reading a missing key of an object gives a node that joins the
	/// tree once something is assigned into it (jj["data"]["alert"] = text).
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
			set { }
		}

		public static implicit operator JSONNode(string value)
		{
			return new JSONData(value);
		}

		/// <summary>
		/// Indented over several lines; every line starts with prefix.
		/// </summary>
		public virtual string ToString(string prefix)
		{
			StringBuilder text = new StringBuilder();
			Write(text, prefix ?? string.Empty);
			return text.ToString();
		}

		internal virtual void Write(StringBuilder text, string prefix)
		{
			text.Append("null");
		}

		/// <summary>
		/// The game parses only "{}", to start a request, so only an empty object is read.
		/// </summary>
		public static JSONNode Parse(string json)
		{
			if(json.Trim() != "{}")
			{
				throw new NotSupportedException("JSON: only an empty object is parsed here");
			}
			return new JSONClass();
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

		internal override void Write(StringBuilder text, string prefix)
		{
			text.Append('{');
			for(int i = 0; i < members.Count; i++)
			{
				if(i > 0)
				{
					text.Append(',');
				}
				text.Append('\n').Append(prefix).Append("   ");
				JSONData.WriteString(text, members[i].Key);
				text.Append(" : ");
				members[i].Value.Write(text, prefix + "   ");
			}
			if(members.Count > 0)
			{
				text.Append('\n').Append(prefix);
			}
			text.Append('}');
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		/// <summary>
		/// Assigning past the end appends.
		/// </summary>
		public override JSONNode this[int index]
		{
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

		internal override void Write(StringBuilder text, string prefix)
		{
			text.Append('[');
			for(int i = 0; i < items.Count; i++)
			{
				if(i > 0)
				{
					text.Append(',');
				}
				text.Append('\n').Append(prefix).Append("   ");
				items[i].Write(text, prefix + "   ");
			}
			if(items.Count > 0)
			{
				text.Append('\n').Append(prefix);
			}
			text.Append(']');
		}
	}

	/// <summary>
	/// A string value.
	/// </summary>
	public class JSONData : JSONNode
	{
		readonly string value;

		public JSONData(string value)
		{
			this.value = value ?? string.Empty;
		}

		internal override void Write(StringBuilder text, string prefix)
		{
			WriteString(text, value);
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

	/// <summary>
	/// The node read from a missing key: it becomes an object or array in its parent when something
	/// is assigned into it.
	/// </summary>
	internal class JSONLazyCreator : JSONNode
	{
		readonly JSONNode parent;
		readonly string key;
		JSONNode created;

		public JSONLazyCreator(JSONNode parent, string key)
		{
			this.parent = parent;
			this.key = key;
		}

		JSONNode Attach(JSONNode node)
		{
			if(created == null)
			{
				created = node;
				parent[key] = node;
			}
			return created;
		}

		public override JSONNode this[string key]
		{
			set { Attach(new JSONClass())[key] = value; }
		}

		public override JSONNode this[int index]
		{
			set { Attach(new JSONArray())[index] = value; }
		}
	}
}
