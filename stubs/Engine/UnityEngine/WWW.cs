// Stand-in for UnityEngine.WWW and WWWForm: real HTTP (GET, or POST with a body) over HttpClient, asynchronous;
// a coroutine yielding it resumes when it is done. Textures and asset bundles come back blank.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		internal static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		volatile bool _done;
		byte[] _bytes = new byte[0];
		string _error;
		Texture2D _texture;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(() => Fetch(url, postData, headers));
		}

		async Task Fetch(string address, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (var pair in headers)
					{
						if (!request.Headers.TryAddWithoutValidation(pair.Key, pair.Value) && request.Content != null)
						{
							request.Content.Headers.Remove(pair.Key);
							request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
						}
					}
				}
				using HttpResponseMessage response = await Client.SendAsync(request);
				_bytes = await response.Content.ReadAsByteArrayAsync();
				Dictionary<string, string> received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (var h in response.Headers) received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				foreach (var h in response.Content.Headers) received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				responseHeaders = received;
				if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				_error = e.InnerException?.Message ?? e.Message;
			}
			_done = true;
		}

		public override bool keepWaiting => !_done;

		public string url { get; }
		public bool isDone => _done;
		/// <summary>
		/// Jumps from 0 to 1 when the request ends, unlike Unity, which reports partial progress.
		/// </summary>
		public float progress => _done ? 1f : 0f;
		public float uploadProgress => _done ? 1f : 0f;
		public string error => _done ? _error : null;
		public byte[] bytes => _done ? _bytes : new byte[0];
		public int bytesDownloaded => bytes.Length;
		public string text => Encoding.UTF8.GetString(bytes);
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		public Texture2D texture
		{
			get
			{
				if (_texture == null)
				{
					_texture = new Texture2D(2, 2) { name = url };
					_texture.LoadImage(bytes);
				}
				return _texture;
			}
		}

		public AssetBundle assetBundle => _done && _error == null ? new AssetBundle { name = url } : null;

		/// <summary>
		/// Gives a new empty clip on every read, even before the request ends, unlike Unity, which
		/// decodes the downloaded audio.
		/// </summary>
		public AudioClip audioClip => new AudioClip { name = url };

		public AudioClip GetAudioClip(bool threeD) => audioClip;

		/// <summary>
		/// Version and crc are ignored and nothing is cached, unlike Unity.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);

		/// <summary>
		/// Spaces become %20 and UnEscapeURL leaves '+' as it is, unlike Unity, which uses '+' for
		/// a space both ways.
		/// </summary>
		public static string EscapeURL(string s) => Uri.EscapeDataString(s);

		public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);

		public void Dispose()
		{
		}
	}

	public class WWWForm
	{
		readonly List<string> _fields = new List<string>();

		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", _fields));

		public void AddField(string fieldName, string value) => _fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));

		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}
}
