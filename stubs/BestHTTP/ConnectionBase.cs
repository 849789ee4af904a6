// Replacement for BestHTTP's ConnectionBase (third-party library, not in the repository): one request's
// transfer through HttpClient on a worker task; when it ends, the connection is handed back through its
// recycled delegate and the request is finished on the main thread by HTTPManager.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Extensions;

namespace BestHTTP
{
	internal class ConnectionBase
	{
		// BestHTTP's defaults: 20 s to connect, 60 s for the whole request.
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
		{
			UseCookies = false,
			UseProxy = false,
			AllowAutoRedirect = true,
			AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
			ConnectTimeout = TimeSpan.FromSeconds(20)
		})
		{
			Timeout = TimeSpan.FromSeconds(60)
		};

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly HttpMethod method;
		readonly byte[] body;

		// Read by the main thread only after the recycled delegate has run.
		public HTTPResponse Response;
		public Exception Exception;

		public ConnectionBase(HTTPRequest request, HTTPMethods methodType, IList<KeyValuePair<string, string>> fields)
		{
			CurrentRequest = request;
			method = ToHttpMethod(methodType);
			if (methodType != HTTPMethods.Get && methodType != HTTPMethods.Head)
				body = FormUrlEncoding.Encode(fields);
		}

		public HTTPRequest CurrentRequest { get; private set; }

		public volatile HTTPConnectionStates State = HTTPConnectionStates.Initial;

		public HTTPConnectionRecycledDelegate OnConnectionRecycled;

		public void Process()
		{
			State = HTTPConnectionStates.Processing;
			Task.Run(Transfer);
		}

		// Called from the main thread; the worker ends with a cancellation soon after.
		public void Abort()
		{
			State = HTTPConnectionStates.AbortRequested;
			cancel.Cancel();
		}

		async Task Transfer()
		{
			try
			{
				using (HttpRequestMessage message = new HttpRequestMessage(method, CurrentRequest.Uri))
				{
					if (body != null)
					{
						message.Content = new ByteArrayContent(body);
						message.Content.Headers.ContentType = new MediaTypeHeaderValue(FormUrlEncoding.ContentType);
					}
					using (HttpResponseMessage answer = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
					{
						byte[] data = await answer.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
						Response = new HTTPResponse((int)answer.StatusCode, data);
					}
				}
				State = HTTPConnectionStates.Free;
			}
			catch (Exception e)
			{
				Exception = e;
				if (State != HTTPConnectionStates.AbortRequested)
					State = e is OperationCanceledException ? HTTPConnectionStates.TimedOut : HTTPConnectionStates.Closed;
			}
			finally
			{
				OnConnectionRecycled(this);
			}
		}

		static HttpMethod ToHttpMethod(HTTPMethods methodType)
		{
			switch (methodType)
			{
				case HTTPMethods.Get:
					return HttpMethod.Get;
				case HTTPMethods.Head:
					return HttpMethod.Head;
				case HTTPMethods.Put:
					return HttpMethod.Put;
				case HTTPMethods.Delete:
					return HttpMethod.Delete;
				case HTTPMethods.Patch:
					return HttpMethod.Patch;
				default:
					return HttpMethod.Post;
			}
		}
	}
}
