// Replacement for SimpleJSON's JSON (third-party library, not in the repository): the parser. Objects become
// JSONClass, arrays JSONArray, strings JSONData; as in SimpleJSON, numbers, true, false and null are kept as
// value nodes holding their text.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		// The tree of the text; null for an empty text. Malformed text throws a FormatException.
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null)
				return null;
			int i = 0;
			SkipWhitespace(aJSON, ref i);
			if (i == aJSON.Length)
				return null;
			JSONNode node = ParseValue(aJSON, ref i);
			SkipWhitespace(aJSON, ref i);
			if (i < aJSON.Length)
				throw Error("unexpected '" + aJSON[i] + "' after the value", i);
			return node;
		}

		static JSONNode ParseValue(string text, ref int i)
		{
			SkipWhitespace(text, ref i);
			if (i == text.Length)
				throw Error("a value is missing", i);
			switch (text[i])
			{
				case '{':
					return ParseObject(text, ref i);
				case '[':
					return ParseArray(text, ref i);
				case '"':
					return new JSONData(ParseString(text, ref i), false);
				default:
					return ParseLiteral(text, ref i);
			}
		}

		static JSONNode ParseObject(string text, ref int i)
		{
			JSONClass node = new JSONClass();
			i++;
			SkipWhitespace(text, ref i);
			if (i < text.Length && text[i] == '}')
			{
				i++;
				return node;
			}
			while (true)
			{
				SkipWhitespace(text, ref i);
				if (i == text.Length || text[i] != '"')
					throw Error("a quoted key is expected", i);
				string key = ParseString(text, ref i);
				SkipWhitespace(text, ref i);
				if (i == text.Length || text[i] != ':')
					throw Error("':' is expected after the key \"" + key + "\"", i);
				i++;
				node[key] = ParseValue(text, ref i);
				SkipWhitespace(text, ref i);
				if (i < text.Length && text[i] == ',')
				{
					i++;
					continue;
				}
				if (i < text.Length && text[i] == '}')
				{
					i++;
					return node;
				}
				throw Error("',' or '}' is expected", i);
			}
		}

		static JSONNode ParseArray(string text, ref int i)
		{
			JSONArray node = new JSONArray();
			i++;
			SkipWhitespace(text, ref i);
			if (i < text.Length && text[i] == ']')
			{
				i++;
				return node;
			}
			while (true)
			{
				node.Add(null, ParseValue(text, ref i));
				SkipWhitespace(text, ref i);
				if (i < text.Length && text[i] == ',')
				{
					i++;
					continue;
				}
				if (i < text.Length && text[i] == ']')
				{
					i++;
					return node;
				}
				throw Error("',' or ']' is expected", i);
			}
		}

		// From the opening quote to past the closing one.
		static string ParseString(string text, ref int i)
		{
			int start = i;
			StringBuilder result = new StringBuilder();
			i++;
			while (i < text.Length)
			{
				char c = text[i++];
				if (c == '"')
					return result.ToString();
				if (c != '\\')
				{
					result.Append(c);
					continue;
				}
				if (i == text.Length)
					break;
				char escaped = text[i++];
				switch (escaped)
				{
					case 'b':
						result.Append('\b');
						break;
					case 'f':
						result.Append('\f');
						break;
					case 'n':
						result.Append('\n');
						break;
					case 'r':
						result.Append('\r');
						break;
					case 't':
						result.Append('\t');
						break;
					case 'u':
						int code;
						if (i + 4 > text.Length || !int.TryParse(text.AsSpan(i, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
							throw Error("\\u needs four hexadecimal digits", i);
						result.Append((char)code);
						i += 4;
						break;
					default:
						// \" \\ \/ and any other escaped character stand for themselves.
						result.Append(escaped);
						break;
				}
			}
			throw Error("the string has no closing quote", start);
		}

		// A bare token: a number, true, false or null, kept as its text.
		static JSONNode ParseLiteral(string text, ref int i)
		{
			int start = i;
			while (i < text.Length && !char.IsWhiteSpace(text[i]) && ",:]}[{\"".IndexOf(text[i]) < 0)
				i++;
			string token = text.Substring(start, i - start);
			double number;
			if (token.Length == 0)
				throw Error("unexpected '" + text[start] + "'", start);
			// Any bare token other than true, false, null or an invariant-culture number throws
			// here, so {"a": yes} fails to parse. SimpleJSON's own parser does not check such a
			// token and keeps it as a string value.
			if (token != "true" && token != "false" && token != "null"
				&& !double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				throw Error("'" + token + "' is not a value", start);
			return new JSONData(token, true);
		}

		static void SkipWhitespace(string text, ref int i)
		{
			while (i < text.Length && char.IsWhiteSpace(text[i]))
				i++;
		}

		static Exception Error(string message, int position)
		{
			// Every malformed input ends here as a FormatException that gives the character
			// position. SimpleJSON checks far less and throws a plain Exception, chiefly when the
			// quotation marks do not balance.
			return new FormatException("JSON Parse: " + message + " at character " + position + ".");
		}
	}
}
