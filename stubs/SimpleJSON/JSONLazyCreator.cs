// Replacement for SimpleJSON's JSONLazyCreator (third-party library, not in the repository): the placeholder
// read for a missing key or index. It reads as empty; assigning into it creates the object (or array, or
// value) and adds it to its parent under the missing key, parents that are placeholders themselves included.
namespace SimpleJSON
{
	public class JSONLazyCreator : JSONNode
	{
		readonly JSONNode m_Node;
		readonly string m_Key;
		JSONNode m_Created;

		// A placeholder without a key: what is created is appended to the parent (an array).
		public JSONLazyCreator(JSONNode aNode)
		{
			m_Node = aNode;
		}

		public JSONLazyCreator(JSONNode aNode, string aKey)
		{
			m_Node = aNode;
			m_Key = aKey;
		}

		void Set(JSONNode aNode)
		{
			m_Created = aNode;
			m_Node.Add(m_Key, aNode);
		}

		public override JSONNode this[int aIndex]
		{
			get { return m_Created != null ? m_Created[aIndex] : new JSONLazyCreator(this); }
			set
			{
				if (m_Created == null)
					Set(new JSONArray());
				m_Created[aIndex] = value;
			}
		}

		public override JSONNode this[string aKey]
		{
			get { return m_Created != null ? m_Created[aKey] : new JSONLazyCreator(this, aKey); }
			set
			{
				if (m_Created == null)
					Set(new JSONClass());
				m_Created[aKey] = value;
			}
		}

		public override string Value
		{
			get { return m_Created != null ? m_Created.Value : ""; }
			set
			{
				if (m_Created == null)
					Set(new JSONData(value, false));
				else
					m_Created.Value = value;
			}
		}

		// A keyless item makes this an array, a keyed one an object.
		public override void Add(string aKey, JSONNode aItem)
		{
			if (m_Created == null)
				Set(aKey == null ? (JSONNode)new JSONArray() : new JSONClass());
			m_Created.Add(aKey, aItem);
		}

		public override string ToString()
		{
			return m_Created != null ? m_Created.ToString() : "";
		}
	}
}
