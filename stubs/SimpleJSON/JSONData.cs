// Replacement for SimpleJSON's JSONData (third-party library, not in the repository): a value node. Like
// SimpleJSON it keeps its value as text; a number, true, false or null from the parsed text is written back
// bare, any other text as a quoted string.
using System.Globalization;
using System.IO;

namespace SimpleJSON
{
	public class JSONData : JSONNode
	{
		string m_Data;
		bool m_Literal;

		internal JSONData(string aData, bool aLiteral)
		{
			m_Data = aData ?? "";
			m_Literal = aLiteral;
		}

		public override string Value
		{
			get { return m_Data; }
			set
			{
				m_Data = value ?? "";
				m_Literal = false;
			}
		}

		public override string ToString()
		{
			return m_Literal ? m_Data : Quote(m_Data);
		}

		public override string ToString(string aPrefix)
		{
			return ToString();
		}

		public override string ToJSON(int prefix)
		{
			return ToString();
		}

		// A tag byte, then the value in its narrowest exact form: a bool, a 32-bit integer, a float, a double, or
		// else the text.
		public override void Serialize(BinaryWriter aWriter)
		{
			if (m_Literal)
			{
				int integer;
				double number;
				if (m_Data == "true" || m_Data == "false")
				{
					aWriter.Write((byte)JSONBinaryTag.BoolValue);
					aWriter.Write(m_Data == "true");
					return;
				}
				if (int.TryParse(m_Data, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
				{
					aWriter.Write((byte)JSONBinaryTag.IntValue);
					aWriter.Write(integer);
					return;
				}
				if (double.TryParse(m_Data, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					if ((double)(float)number == number)
					{
						aWriter.Write((byte)JSONBinaryTag.FloatValue);
						aWriter.Write((float)number);
					}
					else
					{
						aWriter.Write((byte)JSONBinaryTag.DoubleValue);
						aWriter.Write(number);
					}
					return;
				}
			}
			aWriter.Write((byte)JSONBinaryTag.Value);
			aWriter.Write(m_Data);
		}
	}
}
