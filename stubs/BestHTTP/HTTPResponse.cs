// Replacement for BestHTTP's HTTPResponse (third-party library, not in the repository): the status and body
// of a finished request, as HttpClient received them.
using System.Text;

namespace BestHTTP
{
	public class HTTPResponse
	{
		string dataAsText;

		internal HTTPResponse(int statusCode, byte[] data)
		{
			StatusCode = statusCode;
			Data = data ?? new byte[0];
		}

		public int StatusCode { get; private set; }

		public byte[] Data { get; private set; }

		// The body decoded as UTF-8, once; a leading byte order mark is dropped, so that the text parses as XML.
		public string DataAsText
		{
			get
			{
				if (dataAsText == null)
				{
					int start = Data.Length >= 3 && Data[0] == 0xEF && Data[1] == 0xBB && Data[2] == 0xBF ? 3 : 0;
					dataAsText = Encoding.UTF8.GetString(Data, start, Data.Length - start);
				}
				return dataAsText;
			}
		}
	}
}
