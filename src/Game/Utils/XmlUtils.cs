using System.Text;

namespace Game.Utils {
/// <summary>
/// The XML writing helpers the savers keep private copies of: an element on one line, indented
/// by spaces.
/// </summary>
public static class XmlUtils {

	/// <summary>
	/// Writes &lt;tag&gt;value&lt;/tag&gt; and a newline. The value is not escaped; useCData wraps it
	/// in a CDATA section instead.
	/// </summary>
	public static void GenerateCustomTag(StringBuilder xmlText, string tag, string value, int leadingSpaces, bool useCData = false) {
		GenerateSpaces(xmlText, leadingSpaces);
		xmlText.Append("<");
		xmlText.Append(tag);
		xmlText.Append(">");
		if (useCData)
			xmlText.Append("<![CDATA[");
		xmlText.Append(value);
		if (useCData)
			xmlText.Append("]]>");
		xmlText.Append("</");
		xmlText.Append(tag);
		xmlText.AppendLine(">");
	}

	public static void GenerateSpaces(StringBuilder xmlText, int spacesCount) {
		for (int i = 0; i < spacesCount; i++)
			xmlText.Append(' ');
	}
}
}
