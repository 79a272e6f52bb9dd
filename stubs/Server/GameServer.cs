// Stand-in for the game's backend: an HttpListener that answers the client's JSON-RPC calls
// (POST /jsonrpc.php) and serves the CDN files (GET /assets/...). State lives in memory (State.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	/// <summary>A JSON-RPC error answered as {"error":{code,message}}.</summary>
	public class RpcException : Exception
	{
		public int Code { get; }
		public RpcException(int code, string message) : base(message) { Code = code; }
	}

	/// <summary>One incoming call: its positional params and the logged-in user of the session.</summary>
	public class Call
	{
		public string Source, Method, SessionId, BaseUrl;
		public JArray Params = new JArray();
		public User User;

		public JToken Param(int i) => i < Params.Count ? Params[i] : null;
		public int Int(int i, int fallback = 0) => Param(i) == null || Param(i).Type == JTokenType.Null ? fallback : Param(i).Value<int>();
		public string Str(int i) => Param(i) == null || Param(i).Type == JTokenType.Null ? null : Param(i).ToString();
		public User Me => User ?? throw new RpcException(-2, "not logged in");
	}

	/// <summary>
	/// The server. Methods are registered per "source.method" (one handler class per source, see
	/// Handlers*.cs); another service is added by calling Register. Data is read from
	/// DataFolder and files are served from AssetsFolder (both copied beside the program).
	/// </summary>
	public class GameServer
	{
		private static readonly byte[] BlankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

		private readonly Dictionary<string, Func<Call, JToken>> _methods = new Dictionary<string, Func<Call, JToken>>();
		private readonly Dictionary<string, string> _answered = new Dictionary<string, string>();
		private readonly object _lock = new object();
		private HttpListener _listener;
		private Thread _thread;

		public int Port { get; private set; }
		public string DataFolder { get; }
		public string AssetsFolder { get; }
		public State State { get; }

		/// <summary>
		/// While this file exists, every call but an error report is answered with the error it
		/// holds, "CODE MESSAGE" (e.g. "28001 Back at 10:00" for maintenance); null = never.
		/// </summary>
		public string ErrorFile { get; set; }

		public GameServer(int port = 8080, string dataFolder = null, string assetsFolder = null)
		{
			Port = port;
			DataFolder = dataFolder ?? Path.Combine(AppContext.BaseDirectory, "data");
			AssetsFolder = assetsFolder ?? Path.Combine(AppContext.BaseDirectory, "assets");
			State = new State(DataFolder);
			new UserHandler(this).Register();
			new UtilHandler(this).Register();
			new ParkHandler(this).Register();
			new ShopHandler(this).Register();
			new PaymentHandler(this).Register();
			new TradeHandler(this).Register();
			new FriendsHandler(this).Register();
			new EventHandlers(this).Register();
			new BreedingHandlers(this).Register();
			new TasksHandler(this).Register();
		}

		public void Register(string source, string method, Func<Call, JToken> handler) => _methods[source + "." + method] = handler;

		public bool Has(string source, string method) => _methods.ContainsKey(source + "." + method);

		/// <summary>Runs a method as a call of the given session would (no HTTP); used by getStartData and tests.</summary>
		public JToken Invoke(string source, string method, User user, params object[] args)
		{
			var call = new Call { Source = source, Method = method, User = user, BaseUrl = "http://127.0.0.1:" + Port + "/", Params = JArray.FromObject(args) };
			if (!_methods.TryGetValue(source + "." + method, out var handler))
				throw new RpcException(-32601, "Method not found: " + source + "." + method + " (not implemented by the stand-in server)");
			lock (_lock)
			{
				return handler(call);
			}
		}

		/// <summary>Starts listening; port 0 picks a free port (Port tells which).</summary>
		public void Start()
		{
			for (int attempt = 0; ; attempt++)
			{
				int port = Port != 0 ? Port : new Random().Next(20000, 60000);
				_listener = new HttpListener();
				_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try
				{
					_listener.Start();
					Port = port;
					break;
				}
				catch (HttpListenerException) when (Port == 0 && attempt < 20)
				{
				}
			}
			_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			_thread.Start();
		}

		public void Stop()
		{
			_listener?.Close();
			_listener = null;
		}

		private void Loop()
		{
			var listener = _listener;
			while (listener != null && listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { break; }
				ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
			}
		}

		private void Serve(HttpListenerContext ctx)
		{
			try
			{
				string path = ctx.Request.Url.AbsolutePath;
				if (ctx.Request.HttpMethod == "GET" && path.StartsWith("/assets/"))
					ServeAsset(ctx, Uri.UnescapeDataString(path.Substring("/assets/".Length)));
				else if (ctx.Request.HttpMethod == "POST" && path.Contains("jsonrpc.php"))
					ServeRpc(ctx);
				else if (ctx.Request.HttpMethod == "GET" && path.EndsWith("/crosspromo"))
					Reply(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(CrossPromoHandler.Answer(this, path, ctx.Request.QueryString, "http://" + ctx.Request.Url.Authority + "/")));
				else
					Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			}
			catch (Exception e)
			{
				Console.WriteLine("[server] " + e);
				try { ctx.Response.Abort(); } catch (Exception) { }
			}
		}

		private void ServeAsset(HttpListenerContext ctx, string relative)
		{
			string file = Path.GetFullPath(Path.Combine(AssetsFolder, relative));
			bool inside = file.StartsWith(Path.GetFullPath(AssetsFolder) + Path.DirectorySeparatorChar);
			if (inside && File.Exists(file))
				Reply(ctx, 200, file.EndsWith(".xml") ? "text/xml" : "application/octet-stream", File.ReadAllBytes(file));
			else if (relative.EndsWith(".png", StringComparison.OrdinalIgnoreCase) || relative.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase))
				Reply(ctx, 200, "image/png", BlankPng);
			else
				Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found: " + relative));
		}

		private void ServeRpc(HttpListenerContext ctx)
		{
			byte[] body;
			using (var ms = new MemoryStream())
			{
				ctx.Request.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}
			if (body.Length > 1 && body[0] == 0x1f && body[1] == 0x8b || ctx.Request.Headers["Content-Encoding"] == "gzip")
			{
				using var gz = new GZipStream(new MemoryStream(body), CompressionMode.Decompress);
				using var ms = new MemoryStream();
				gz.CopyTo(ms);
				body = ms.ToArray();
			}
			string sid = ctx.Request.QueryString["PHPSESSID"] ?? ctx.Request.Cookies["PHPSESSID"]?.Value;
			var (text, newSession) = Handle(Encoding.UTF8.GetString(body), sid, "http://" + ctx.Request.Url.Authority + "/");
			if (newSession != null)
				ctx.Response.Headers.Add("Set-Cookie", "PHPSESSID=" + newSession + "; path=/");
			Reply(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(text));
		}

		/// <summary>
		/// Answers one JSON-RPC request text. Returns the answer and, for a login, the new session id.
		/// A resent request (resend:true) whose id was answered before gets the same answer again.
		/// </summary>
		public (string text, string session) Handle(string request, string sessionId, string baseUrl)
		{
			JObject env;
			try { env = JObject.Parse(request); }
			catch (JsonException e) { return (Envelope(null, null, -32700, "Parse error: " + e.Message), null); }
			var call = new Call
			{
				Source = (string)env["source"], Method = (string)env["method"], SessionId = sessionId, BaseUrl = baseUrl,
				Params = env["params"] as JArray ?? new JArray(),
			};
			string id = env["id"]?.ToString();
			string key = sessionId + "#" + id;
			if (ErrorFile != null && File.Exists(ErrorFile) && call.Source != "Util")
			{
				string[] error = File.ReadAllText(ErrorFile).Trim().Split(new[] { ' ' }, 2);
				return (Envelope(id, null, int.Parse(error[0]), error.Length > 1 ? error[1] : "error"), null);
			}
			lock (_lock)
			{
				if ((bool?)env["resend"] == true && _answered.TryGetValue(key, out var earlier))
					return (earlier, null);
				call.User = State.UserOfSession(sessionId);
				// One line a call in the log: who called what with which parameters (long ones cut).
				string args = call.Params.ToString(Formatting.None);
				Console.WriteLine("[call] " + (call.User != null ? call.User.Username : "-") + ": " + call.Source + "." + call.Method + " " + (args.Length > 200 ? args.Substring(0, 200) + "..." : args));
				string text, session = null;
				try
				{
					if (!_methods.TryGetValue(call.Source + "." + call.Method, out var handler))
						throw new RpcException(-32601, "Method not found: " + call.Source + "." + call.Method + " (not implemented by the stand-in server)");
					JToken result = handler(call) ?? JValue.CreateNull();
					if (call.SessionId != sessionId)
						session = call.SessionId;
					text = Envelope(id, result, 0, null);
				}
				catch (RpcException e)
				{
					text = Envelope(id, null, e.Code, e.Message);
				}
				catch (Exception e)
				{
					Console.WriteLine("[server] " + call.Source + "." + call.Method + " failed: " + e);
					text = Envelope(id, null, -32603, "Internal error in " + call.Source + "." + call.Method + ": " + e.Message);
				}
				if (_answered.Count > 1000)
					_answered.Clear();
				_answered[key] = text;
				return (text, session);
			}
		}

		private static string Envelope(string id, JToken result, int code, string message)
		{
			var o = new JObject { ["id"] = id };
			if (message == null)
				o["result"] = result;
			else
				o["error"] = new JObject { ["code"] = code, ["message"] = message };
			return o.ToString(Formatting.None);
		}

		private static void Reply(HttpListenerContext ctx, int status, string type, byte[] data)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
			ctx.Response.Close();
		}
	}
}
