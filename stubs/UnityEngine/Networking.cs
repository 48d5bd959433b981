// Stands in for Unity's web requests: WWW, WWWForm, AsyncOperation, UnityEngine.Networking.UnityWebRequest with its handlers. Requests go to the base address in env var GAME_BASE_URL (the code's path and query kept, its host dropped), sent with HttpClient on a background task; with no base address or nothing answering, the request ends with an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>The HTTP exchange behind WWW and UnityWebRequest.</summary>
	internal sealed class HttpExchange
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(30) };

		// Written by the worker before m_Done is raised; read by the game only after it sees m_Done.
		volatile bool m_Done;
		public byte[] Body = new byte[0];
		public string Error;
		public long ResponseCode;
		public Dictionary<string, string> ResponseHeaders = new Dictionary<string, string>();
		public string TargetUrl;

		public bool Done { get { return m_Done; } }

		/// <summary>The address a URL of the code is sent to: GAME_BASE_URL with the URL's path and query; null without a base or a URL.</summary>
		public static string MapUrl(string url)
		{
			string baseUrl = Environment.GetEnvironmentVariable("GAME_BASE_URL");
			// An empty URL names no host, as in Unity: the request ends in an error.
			if (string.IsNullOrEmpty(baseUrl) || string.IsNullOrEmpty(url)) return null;
			string pathAndQuery;
			Uri u;
			if (Uri.TryCreate(url, UriKind.Absolute, out u) && (u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps))
				pathAndQuery = u.PathAndQuery;
			else
			{
				pathAndQuery = url ?? "";
				if (!pathAndQuery.StartsWith("/")) pathAndQuery = "/" + pathAndQuery;
			}
			return baseUrl.TrimEnd('/') + pathAndQuery;
		}

		public void Start(string method, string url, byte[] body, Dictionary<string, string> headers, int timeoutSeconds)
		{
			TargetUrl = MapUrl(url);
			if (TargetUrl == null)
			{
				Error = "Cannot resolve destination host";
				m_Done = true;
				return;
			}
			Task.Run(() => Run(method, body, headers, timeoutSeconds));
		}

		void Run(string method, byte[] body, Dictionary<string, string> headers, int timeoutSeconds)
		{
			try
			{
				using (HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), TargetUrl))
				{
					string contentType = null;
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = h.Value; continue; }
							req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					if (body != null)
					{
						req.Content = new ByteArrayContent(body);
						if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					}
					// A timeout of 0 becomes 30 seconds here, and the shared client's 30-second
					// limit also cuts off any longer timeout with "Request timeout". In Unity, a
					// timeout of 0 means no limit.
					using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds > 0 ? timeoutSeconds : 30)))
					using (HttpResponseMessage resp = s_Client.SendAsync(req, cts.Token).GetAwaiter().GetResult())
					{
						Body = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult() ?? new byte[0];
						ResponseCode = (long)resp.StatusCode;
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) ResponseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) ResponseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						if (ResponseCode >= 400) Error = ResponseCode + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (OperationCanceledException)
			{
				Body = new byte[0];
				Error = "Request timeout";
			}
			catch (Exception e)
			{
				Body = new byte[0];
				Error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
			}
			m_Done = true;
		}

		public string Text { get { return Body.Length == 0 ? "" : Encoding.UTF8.GetString(Body); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		bool m_Finished;
		Action<AsyncOperation> m_Completed;

		public int priority;

		internal virtual bool Finished { get { return m_Finished; } }

		/// <summary>For operations that end at a point of their own (scene loads): marks it done and tells the listeners.</summary>
		internal void Finish()
		{
			m_Finished = true;
			RaiseCompleted();
		}

		internal void RaiseCompleted()
		{
			Action<AsyncOperation> c = m_Completed;
			m_Completed = null;
			if (c != null) c(this);
		}

		public bool isDone { get { return Finished; } }
		/// <summary>
		/// This stub only ever reports 0 or 1. Unity's operations also report values in between
		/// while they run.
		/// </summary>
		public virtual float progress { get { return Finished ? 1f : 0f; } }

		public event Action<AsyncOperation> completed
		{
			add { if (Finished) value(this); else m_Completed += value; }
			remove { m_Completed -= value; }
		}

		internal override bool HasOwnWait { get { return true; } }
		internal override bool KeepWaiting { get { return !Finished; } }
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> m_FileNames = new List<string>();
		readonly List<string> m_Types = new List<string>();
		bool m_Multipart;
		readonly string m_Boundary = "----stand-in-" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

		public void AddField(string fieldName, string value, Encoding e)
		{
			m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
			m_FileNames.Add(null);
			m_Types.Add("text/plain; charset=\"utf-8\"");
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
			m_FileNames.Add(fileName ?? fieldName + ".dat");
			m_Types.Add(mimeType ?? "application/octet-stream");
		}

		/// <summary>Stand-in only: the text fields added, in order.</summary>
		public IList<KeyValuePair<string, string>> Fields
		{
			get
			{
				List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
				for (int i = 0; i < m_Fields.Count; i++)
					if (m_FileNames[i] == null) list.Add(new KeyValuePair<string, string>(m_Fields[i].Key, Encoding.UTF8.GetString(m_Fields[i].Value)));
				return list;
			}
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				if (!m_Multipart)
				{
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < m_Fields.Count; i++)
					{
						if (i > 0) sb.Append('&');
						sb.Append(WebUtility.UrlEncode(m_Fields[i].Key)).Append('=').Append(WebUtility.UrlEncode(Encoding.UTF8.GetString(m_Fields[i].Value)));
					}
					return Encoding.UTF8.GetBytes(sb.ToString());
				}
				using (MemoryStream ms = new MemoryStream())
				{
					for (int i = 0; i < m_Fields.Count; i++)
					{
						StringBuilder head = new StringBuilder();
						head.Append("--").Append(m_Boundary).Append("\r\n");
						head.Append("Content-Disposition: form-data; name=\"").Append(m_Fields[i].Key).Append('"');
						if (m_FileNames[i] != null) head.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
						head.Append("\r\nContent-Type: ").Append(m_Types[i]).Append("\r\n\r\n");
						byte[] hb = Encoding.UTF8.GetBytes(head.ToString());
						ms.Write(hb, 0, hb.Length);
						ms.Write(m_Fields[i].Value, 0, m_Fields[i].Value.Length);
						ms.Write(new byte[] { 13, 10 }, 0, 2);
					}
					byte[] end = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n");
					ms.Write(end, 0, end.Length);
					return ms.ToArray();
				}
			}
		}
	}

	/// <summary>A GET (or a POST with a form or data), done when the answer or the error is in.
	/// text and bytes are empty until then and after a failed connection.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpExchange m_Exchange = new HttpExchange();
		readonly string m_Url;
		Texture2D m_Texture;

		public WWW(string url) { m_Url = url; m_Exchange.Start("GET", url, null, null, 0); }

		public WWW(string url, WWWForm form)
		{
			m_Url = url;
			if (form == null) m_Exchange.Start("GET", url, null, null, 0);
			else m_Exchange.Start("POST", url, form.data, form.headers, 0);
		}

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			m_Exchange.Start(postData != null ? "POST" : "GET", url, postData, headers, 0);
		}

		public override bool keepWaiting { get { return !m_Exchange.Done; } }

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Exchange.Done; } }
		public float progress { get { return m_Exchange.Done ? 1f : 0f; } }
		public float uploadProgress { get { return m_Exchange.Done ? 1f : 0f; } }
		public string error { get { return m_Exchange.Done ? m_Exchange.Error : null; } }
		public string text { get { return m_Exchange.Done ? m_Exchange.Text : ""; } }
		public byte[] bytes { get { return m_Exchange.Done ? m_Exchange.Body : new byte[0]; } }

		/// <summary>A texture sized from the image data received (8x8 when there is none), no pixels kept.</summary>
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					m_Texture.LoadImage(bytes);
				}
				return m_Texture;
			}
		}

		public static string EscapeURL(string s) { return s == null ? null : WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }

		public void Dispose() { }
	}
}

namespace UnityEngine.Networking
{
	public abstract class DownloadHandler : IDisposable
	{
		internal byte[] m_Data = new byte[0];
		internal bool m_Done;

		public byte[] data { get { return m_Data; } }
		public string text { get { return m_Data.Length == 0 ? "" : Encoding.UTF8.GetString(m_Data); } }
		public bool isDone { get { return m_Done; } }
		internal virtual void Received(byte[] body) { m_Data = body; m_Done = true; }
		public void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		public static string GetContent(UnityWebRequest www) { return www.downloadHandler != null ? www.downloadHandler.text : ""; }
	}

	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		Texture2D m_Texture;

		public DownloadHandlerTexture() { }
		public DownloadHandlerTexture(bool readable) { }

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(m_Data); }
				return m_Texture;
			}
		}

		internal override void Received(byte[] body) { base.Received(body); m_Texture = null; }

		public static Texture2D GetContent(UnityWebRequest www)
		{
			DownloadHandlerTexture h = www.downloadHandler as DownloadHandlerTexture;
			return h != null ? h.texture : null;
		}
	}

	public abstract class UploadHandler : IDisposable
	{
		internal byte[] m_Data;
		public byte[] data { get { return m_Data; } }
		public string contentType;
		public void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_Data = data; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequest m_Request;

		internal override bool Finished { get { return m_Request.isDone; } }
	}

	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";
		public const string kHttpVerbPUT = "PUT";
		public const string kHttpVerbDELETE = "DELETE";

		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		HttpExchange m_Exchange;
		bool m_Delivered;

		public string url;
		public string method = "GET";
		public int timeout;
		public DownloadHandler downloadHandler;
		public UploadHandler uploadHandler;
		public bool disposeDownloadHandlerOnDispose = true;
		public bool disposeUploadHandlerOnDispose = true;

		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
		public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData != null ? formData.data : null));
			if (formData != null)
				foreach (KeyValuePair<string, string> h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
			return r;
		}

		public static UnityWebRequest Post(string uri, string postData)
		{
			UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? "").Replace("%20", "+"))));
			r.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
			return r;
		}

		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			WWWForm f = new WWWForm();
			foreach (KeyValuePair<string, string> kv in formFields) f.AddField(kv.Key, kv.Value);
			return Post(uri, f);
		}

		public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }
		public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }

		public static string EscapeURL(string s) { return s == null ? null : WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }

		public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// A second call reuses the first exchange and returns a new operation over it. Unity
			// instead throws when a request is sent a second time.
			if (m_Exchange == null)
			{
				m_Exchange = new HttpExchange();
				Dictionary<string, string> headers = new Dictionary<string, string>(m_Headers);
				if (uploadHandler != null && uploadHandler.contentType != null && !headers.ContainsKey("Content-Type")) headers["Content-Type"] = uploadHandler.contentType;
				m_Exchange.Start(method, url, uploadHandler != null ? uploadHandler.data : null, headers, timeout);
			}
			UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
			op.m_Request = this;
			return op;
		}

		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

		public bool isDone
		{
			get
			{
				if (m_Exchange == null || !m_Exchange.Done) return false;
				// The body reaches the download handler only when isDone, result or error is first
				// read after the exchange ends, so downloadHandler.data stays empty until then.
				// Unity fills the handler itself as data arrives.
				if (!m_Delivered)
				{
					m_Delivered = true;
					if (downloadHandler != null) downloadHandler.Received(m_Exchange.Body);
				}
				return true;
			}
		}

		public Result result
		{
			get
			{
				if (!isDone) return Result.InProgress;
				if (m_Exchange.ResponseCode == 0) return Result.ConnectionError;
				return m_Exchange.ResponseCode >= 400 ? Result.ProtocolError : Result.Success;
			}
		}

		public string error { get { return isDone ? m_Exchange.Error : null; } }
		public float uploadProgress { get { return isDone ? 1f : (m_Exchange != null ? 0f : -1f); } }

		public void Dispose()
		{
			if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
			if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
		}
	}
}
