// Replacement for BestHTTP's BestHTTP.Extensions helpers (third-party library, not in the repository): the
// application/x-www-form-urlencoded body of a request's fields.
using System;
using System.Collections.Generic;
using System.Text;

namespace BestHTTP.Extensions
{
	internal static class FormUrlEncoding
	{
		public const string ContentType = "application/x-www-form-urlencoded";

		// name=value pairs joined by '&', each part percent-encoded as UTF-8 (a space becomes %20, which every
		// form decoder reads back as a space); a null name or value is sent empty.
		public static byte[] Encode(IList<KeyValuePair<string, string>> fields)
		{
			StringBuilder body = new StringBuilder();
			foreach (KeyValuePair<string, string> field in fields)
			{
				if (body.Length > 0)
					body.Append('&');
				body.Append(Uri.EscapeDataString(field.Key ?? string.Empty));
				body.Append('=');
				body.Append(Uri.EscapeDataString(field.Value ?? string.Empty));
			}
			return Encoding.ASCII.GetBytes(body.ToString());
		}
	}
}
