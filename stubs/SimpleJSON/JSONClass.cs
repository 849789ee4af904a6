// Replacement for SimpleJSON's JSONClass (third-party library, not in the repository): an object node, its
// members kept in the order they were added.
using System;
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON
{
	public class JSONClass : JSONNode
	{
		readonly OrderedDictionary<string, JSONNode> m_Dict = new OrderedDictionary<string, JSONNode>();

		// A missing key gives a placeholder; assigning into it adds the key.
		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				if (m_Dict.TryGetValue(aKey, out node))
					return node;
				return new JSONLazyCreator(this, aKey);
			}
			set { m_Dict[aKey] = value; }
		}

		// The member at that position; null past either end, where a write does nothing.
		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.GetAt(aIndex).Value;
			}
			set
			{
				if (aIndex >= 0 && aIndex < m_Dict.Count)
					m_Dict.SetAt(aIndex, value);
			}
		}

		public override int Count
		{
			get { return m_Dict.Count; }
		}

		// An existing key is replaced; a null or empty key gets a made-up unique one.
		public override void Add(string aKey, JSONNode aItem)
		{
			if (string.IsNullOrEmpty(aKey))
				aKey = Guid.NewGuid().ToString();
			m_Dict[aKey] = aItem;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			JSONNode node = m_Dict.GetAt(aIndex).Value;
			m_Dict.RemoveAt(aIndex);
			return node;
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			for (int i = 0; i < m_Dict.Count; i++)
			{
				if (m_Dict.GetAt(i).Value == aNode)
				{
					m_Dict.RemoveAt(i);
					return aNode;
				}
			}
			return null;
		}

		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
					yield return pair.Value;
			}
		}

		public override string ToString()
		{
			string tmp = "{ ";
			foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
			{
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += Quote(pair.Key) + " : " + pair.Value.ToString();
			}
			tmp += " }";
			return tmp;
		}

		public override string ToString(string aPrefix)
		{
			string tmp = "{ ";
			foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
			{
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix + "   ";
				tmp += Quote(pair.Key) + " : " + pair.Value.ToString(aPrefix + "   ");
			}
			tmp += "\n" + aPrefix + "}";
			return tmp;
		}

		public override string ToJSON(int prefix)
		{
			string s = new string(' ', (prefix + 1) * 2);
			string tmp = "{ ";
			foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
			{
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + s;
				tmp += Quote(pair.Key) + ": " + pair.Value.ToJSON(prefix + 1);
			}
			tmp += "\n" + s + "}";
			return tmp;
		}

		// A tag byte, the member count as a 32-bit integer, then each key (a length-prefixed string) and its node.
		public override void Serialize(BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Class);
			aWriter.Write(m_Dict.Count);
			foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
			{
				aWriter.Write(pair.Key);
				pair.Value.Serialize(aWriter);
			}
		}
	}
}
