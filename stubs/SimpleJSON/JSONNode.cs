// Replacement for SimpleJSON's JSONNode (third-party library, not in the repository): the base of the JSON
// tree, with the members that src/SimpleJSON/JSONArray.cs overrides and the readers the game calls.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		// Containers override these; a value node has no children, so reads give null and writes do nothing.
		public virtual JSONNode this[int aIndex]
		{
			get { return null; }
			set { }
		}

		public virtual JSONNode this[string aKey]
		{
			get { return null; }
			set { }
		}

		// The text of a value node; "" for a container.
		public virtual string Value
		{
			get { return ""; }
			set { }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual void Add(string aKey, JSONNode aItem)
		{
		}

		public virtual JSONNode Remove(int aIndex)
		{
			return null;
		}

		public virtual JSONNode Remove(JSONNode aNode)
		{
			return aNode;
		}

		public virtual IEnumerable<JSONNode> Children
		{
			get { yield break; }
		}

		// Indented over several lines, each level three spaces deeper than aPrefix.
		public virtual string ToString(string aPrefix)
		{
			return ToString();
		}

		// Indented over several lines, two spaces per level.
		public virtual string ToJSON(int prefix)
		{
			return ToString();
		}

		public virtual void Serialize(BinaryWriter aWriter)
		{
		}

		// Value read as a number (0 when it is not one).
		public float AsFloat
		{
			get
			{
				float result;
				if (float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
					return result;
				return 0f;
			}
		}

		// This node as an array, or null when it is something else.
		public JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		// The text as a JSON string literal, with its quotes.
		internal static string Quote(string aText)
		{
			StringBuilder result = new StringBuilder(aText.Length + 2);
			result.Append('"');
			foreach (char c in aText)
			{
				switch (c)
				{
					case '"':
						result.Append("\\\"");
						break;
					case '\\':
						result.Append("\\\\");
						break;
					case '\n':
						result.Append("\\n");
						break;
					case '\r':
						result.Append("\\r");
						break;
					case '\t':
						result.Append("\\t");
						break;
					case '\b':
						result.Append("\\b");
						break;
					case '\f':
						result.Append("\\f");
						break;
					default:
						if (c < ' ')
							result.Append("\\u").Append(((int)c).ToString("x4"));
						else
							result.Append(c);
						break;
				}
			}
			result.Append('"');
			return result.ToString();
		}
	}
}
