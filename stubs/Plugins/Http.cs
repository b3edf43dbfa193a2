// Stand-in for the UnityHTTP plug-in (HTTP.Request): a real HTTP request sent with HttpClient.
// A request that cannot reach its server ends done with a null response.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace HTTP
{
	public class Response
	{
		public int status { get; internal set; }
		public string Text { get; internal set; }
	}

	public class Request
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		readonly byte[] bytes;
		Task task;

		public string method { get; private set; }
		public string uri { get; private set; }
		public Response response { get; private set; }
		public Exception exception { get; private set; }
		public bool isDone { get { return task != null && task.IsCompleted; } }

		public Request(string method, string uri) : this(method, uri, null) { }

		public Request(string method, string uri, byte[] bytes)
		{
			this.method = method;
			this.uri = uri;
			this.bytes = bytes;
		}

		public void AddHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }

		public void Send() { task = Run(); }

		async Task Run()
		{
			try
			{
				HttpRequestMessage m = new HttpRequestMessage(new HttpMethod(method), uri);
				if (bytes != null)
					m.Content = new ByteArrayContent(bytes);
				foreach (KeyValuePair<string, string> h in headers)
					if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						// A Content-Type without a body is dropped here; UnityHTTP writes every
						// added header.
						if (m.Content != null)
							m.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else
						m.Headers.TryAddWithoutValidation(h.Key, h.Value);
				HttpResponseMessage r = await client.SendAsync(m).ConfigureAwait(false);
				response = new Response { status = (int)r.StatusCode, Text = await r.Content.ReadAsStringAsync().ConfigureAwait(false) };
			}
			catch (Exception e)
			{
				exception = e;
			}
		}
	}
}
