// Stand-in for the global WebRequest wrapper over UniWeb's HTTP.Request (used by UniWebMessageQueue):
// a real HTTP POST (GET when data is null) with HttpClient, gzip on request, cookies in HTTP.Request.cookies;
// requests go out one after the other, in the order they were sent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

public class WebRequest
{
	static readonly HttpClient Client = new HttpClient(new HttpClientHandler
	{
		UseCookies = false,
		AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
	});

	static Task _last = Task.CompletedTask;

	readonly string _uri;
	readonly byte[] _data;
	Dictionary<string, string> _cookies;

	public WebRequest(string uri, byte[] data)
	{
		_uri = uri;
		_data = data;
	}

	public Dictionary<string, string> RequestHeaders { get; } = new Dictionary<string, string>();

	/// <summary>Gzip the request body (Content-Encoding: gzip).</summary>
	public bool Gzip { get; set; }

	/// <summary>Null on success, else the failure text.</summary>
	public string Error { get; private set; }

	/// <summary>Answer headers with upper-case names; repeated headers joined by "; ".</summary>
	public Dictionary<string, string> ResponseHeaders { get; } = new Dictionary<string, string>();

	public string Result { get; private set; }

	/// <summary>Adds these name=value pairs to the Cookie header, after the cookies of HTTP.Request.cookies
	/// (a name the jar already sends is not repeated).</summary>
	public void BuildCookie(Dictionary<string, string> cookies)
	{
		_cookies = cookies == null ? null : new Dictionary<string, string>(cookies);
	}

	/// <summary>Starts the request once the one sent before it is answered; yield the result from a
	/// coroutine: it ends when the answer is in.</summary>
	public IEnumerator Send()
	{
		Task task = _last = SendAfter(_last);
		return Wait(task);
	}

	async Task SendAfter(Task earlier)
	{
		await earlier.ConfigureAwait(false);
		await SendAsync().ConfigureAwait(false);
	}

	static IEnumerator Wait(Task task)
	{
		while (!task.IsCompleted)
			yield return null;
	}

	async Task SendAsync()
	{
		try
		{
			var uri = new Uri(_uri);
			var message = new HttpRequestMessage(_data == null ? HttpMethod.Get : HttpMethod.Post, uri);
			if (_data != null)
			{
				byte[] body = _data;
				if (Gzip)
				{
					var ms = new MemoryStream();
					using (var gz = new GZipStream(ms, CompressionLevel.Optimal, true))
						gz.Write(_data, 0, _data.Length);
					body = ms.ToArray();
				}
				message.Content = new ByteArrayContent(body);
				if (Gzip)
					message.Content.Headers.ContentEncoding.Add("gzip");
			}
			foreach (var h in RequestHeaders)
				if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value))
					message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
			var jar = HTTP.Request.cookies.GetCookies(uri);
			var pairs = jar.Select(c => c.Name + "=" + c.Value).ToList();
			if (_cookies != null)
				pairs.AddRange(_cookies.Where(c => jar[c.Key.Trim()] == null).Select(c => c.Key.Trim() + "=" + c.Value));
			if (pairs.Count > 0)
				message.Headers.TryAddWithoutValidation("Cookie", string.Join("; ", pairs));

			using (var response = await Client.SendAsync(message).ConfigureAwait(false))
			{
				foreach (var h in response.Headers.Concat(response.Content.Headers))
					ResponseHeaders[h.Key.ToUpperInvariant()] = string.Join("; ", h.Value);
				if (response.Headers.TryGetValues("Set-Cookie", out var setCookies))
					foreach (var c in setCookies)
					{
						try { HTTP.Request.cookies.SetCookies(uri, c); }
						catch (CookieException) { }
					}
				Result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode)
					Error = "HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase;
			}
		}
		catch (Exception e)
		{
			Error = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
		}
	}
}
