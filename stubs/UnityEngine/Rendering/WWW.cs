// Stand-in for the Unity engine: WWW's URL escaping (Unity's form encoding: a space becomes "+", other
// reserved and non-ASCII bytes of the UTF-8 text become %xx in lower-case hex).
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
		const string HexDigits = "0123456789abcdef";

		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null)
				return null;
			if (s == "")
				return "";
			if (e == null)
				e = Encoding.UTF8;
			StringBuilder result = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				if (b == 32)
					result.Append('+');
				else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0)
					result.Append('%').Append(HexDigits[b >> 4]).Append(HexDigits[b & 15]);
				else
					result.Append((char)b);
			}
			return result.ToString();
		}
	}
}
