// Stand-in for UnityEngine.Networking (UnityWebRequest, DownloadHandler, DownloadHandlerTexture): real HTTP over
// HttpClient; Send() gives an AsyncOperation a coroutine yields; a texture download gives a blank Texture2D.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";

		readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
		byte[] _body;
		UnityWebRequestAsyncOperation _operation;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public bool isDone => _operation != null && _operation.isDone;
		public bool isError { get; private set; }
		public bool isNetworkError => isError && responseCode == 0;
		public bool isHttpError => responseCode >= 400;
		public string error { get; private set; }
		public long responseCode { get; private set; }
		/// <summary>
		/// Reads only 0 before the request is done and 1 after, unlike Unity, which reports the
		/// fraction received so far.
		/// </summary>
		public float downloadProgress => isDone ? 1f : 0f;
		public Dictionary<string, string> ResponseHeaders { get; } = new Dictionary<string, string>();

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };

		public static UnityWebRequest Post(string uri, string postData) => new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer(), _body = Encoding.UTF8.GetBytes(postData ?? "") };

		public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);

		public static UnityWebRequest GetTexture(string uri, bool nonReadable) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerTexture(!nonReadable) };

		public void SetRequestHeader(string name, string value) => _headers[name] = value;

		public string GetResponseHeader(string name) => ResponseHeaders.TryGetValue(name, out string v) ? v : null;

		public AsyncOperation Send()
		{
			if (_operation != null) return _operation;
			_operation = new UnityWebRequestAsyncOperation();
			Task.Run(Fetch);
			return _operation;
		}

		public AsyncOperation SendWebRequest() => Send();

		async Task Fetch()
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
				if (_body != null) request.Content = new ByteArrayContent(_body);
				foreach (var pair in _headers)
				{
					if (!request.Headers.TryAddWithoutValidation(pair.Key, pair.Value)) request.Content?.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
				}
				using HttpResponseMessage response = await WWW.Client.SendAsync(request);
				byte[] data = await response.Content.ReadAsByteArrayAsync();
				responseCode = (int)response.StatusCode;
				foreach (var h in response.Headers) ResponseHeaders[h.Key] = string.Join(", ", h.Value);
				if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
				downloadHandler?.Receive(data);
			}
			catch (Exception e)
			{
				isError = true;
				error = e.InnerException?.Message ?? e.Message;
			}
			_operation.isDone = true;
		}

		/// <summary>
		/// Does nothing in this stub, so the background fetch keeps running; Unity's Abort stops a
		/// request in progress.
		/// </summary>
		public void Abort()
		{
		}

		public void Dispose()
		{
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public abstract class DownloadHandler : IDisposable
	{
		public byte[] data { get; private set; }
		public string text => data == null ? null : Encoding.UTF8.GetString(data);
		public bool isDone => data != null;

		internal virtual void Receive(byte[] bytes) => data = bytes;

		public void Dispose()
		{
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		Texture2D _texture;

		/// <summary>
		/// The readable flag is ignored here; in Unity it decides whether the downloaded texture's
		/// pixels stay readable from script.
		/// </summary>
		public DownloadHandlerTexture(bool readable)
		{
		}

		internal override void Receive(byte[] bytes)
		{
			base.Receive(bytes);
			Texture2D tex = new Texture2D(2, 2);
			tex.LoadImage(bytes);
			_texture = tex;
		}

		public Texture2D texture => _texture;
	}
}
