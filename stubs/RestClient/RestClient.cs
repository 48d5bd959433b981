// Stand-in for the RESTClient for Unity (namespace RESTClient): RestRequest, its Method, and
// IRestResponse<T>. A request goes to the base address in the environment variable GAME_BASE_URL (the
// path and query of the code's URL kept, its host dropped); with that unset or nothing answering, the
// response is an error (IsError, StatusCode 0). Send is a coroutine: it waits frame by frame for the answer
// and calls back on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace RESTClient
{
	public enum Method
	{
		GET,
		POST,
		PUT,
		DELETE,
		PATCH
	}

	public interface IRestResponse<T>
	{
		bool IsError { get; }
		string ErrorMessage { get; }
		long StatusCode { get; }
		string Url { get; }
		string Content { get; }
		T Data { get; }
		Dictionary<string, string> Headers { get; }
	}

	public class RestResponse<T> : IRestResponse<T>
	{
		public bool IsError { get; internal set; }
		public string ErrorMessage { get; internal set; }
		public long StatusCode { get; internal set; }
		public string Url { get; internal set; }
		public string Content { get; internal set; }
		public T Data { get; internal set; }
		public Dictionary<string, string> Headers { get; internal set; }
	}

	public class RestRequest
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

		readonly string url;
		readonly Method method;
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		byte[] body;
		string contentType = "application/json";

		public RestRequest(string url, Method method)
		{
			this.url = url;
			this.method = method;
		}

		public void AddBody(string text, string contentType = "application/json")
		{
			body = Encoding.UTF8.GetBytes(text ?? "");
			this.contentType = contentType;
		}

		public void AddBody(byte[] bytes, string contentType)
		{
			body = bytes;
			this.contentType = contentType;
		}

		/// <summary>Sends the request and, once answered, calls back with the text response.</summary>
		public IEnumerator Send(Action<IRestResponse<string>> callback)
		{
			Task<RestResponse<string>> task = Run();
			while (!task.IsCompleted)
			{
				yield return null;
			}
			RestResponse<string> response = task.Result;
			response.Data = response.Content;
			if (callback != null)
			{
				callback(response);
			}
		}

		/// <summary>The code's URL on the local base address, or null when no base address is set.</summary>
		string LocalUrl()
		{
			string baseUrl = Environment.GetEnvironmentVariable("GAME_BASE_URL");
			if (string.IsNullOrEmpty(baseUrl))
			{
				return null;
			}
			string pathAndQuery = url;
			Uri u;
			if (Uri.TryCreate(url, UriKind.Absolute, out u))
			{
				pathAndQuery = u.PathAndQuery;
			}
			return baseUrl.TrimEnd('/') + "/" + pathAndQuery.TrimStart('/');
		}

		async Task<RestResponse<string>> Run()
		{
			RestResponse<string> response = new RestResponse<string> { Url = url, Headers = new Dictionary<string, string>(), Content = "" };
			string target = LocalUrl();
			if (target == null)
			{
				response.IsError = true;
				response.ErrorMessage = "Cannot resolve destination host";
				return response;
			}
			try
			{
				using (HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method.ToString()), target))
				{
					if (body != null)
					{
						msg.Content = new ByteArrayContent(body);
						msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					}
					foreach (KeyValuePair<string, string> kv in headers)
					{
						if (!msg.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && msg.Content != null)
						{
							msg.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
					}
					using (HttpResponseMessage res = await client.SendAsync(msg).ConfigureAwait(false))
					{
						response.StatusCode = (long)res.StatusCode;
						response.Content = await res.Content.ReadAsStringAsync().ConfigureAwait(false);
						foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers)
						{
							response.Headers[h.Key] = string.Join(",", h.Value);
						}
						response.IsError = !res.IsSuccessStatusCode;
						if (response.IsError)
						{
							response.ErrorMessage = "HTTP/1.1 " + response.StatusCode + " " + res.ReasonPhrase;
						}
					}
				}
			}
			catch (Exception e)
			{
				response.IsError = true;
				response.StatusCode = 0;
				response.ErrorMessage = e.Message;
			}
			return response;
		}
	}
}
