using System.Globalization;
using System.Text;

namespace Game.Utils {
/// <summary>
/// The XML writing helpers the savers keep private copies of: an element on one line, indented
/// by spaces; and the number reading the loaders share.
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

	/// <summary>
	/// Reads a number written in the invariant culture, falling back to the current culture for
	/// files written with a locale-specific decimal separator.
	/// </summary>
	public static float ParseFloat(string text) {
		float value;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			return value;
		return float.Parse(text, CultureInfo.CurrentCulture);
	}
}
}
