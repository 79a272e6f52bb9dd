/*
 * Runs RemoteServices against a local HttpListener. The constructor finds a free loopback port,
 * and CreateRemoteServices builds a ServiceManager from an XML config aimed at that port,
 * registering a UniWebMessageQueue and a Newtonsoft-based converter. RunUntil drives the locator's
 * IUpdater on each frame. One test reads the request on a background task and answers it; the
 * other answers every request with status 500 and counts the attempts.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Core.WebServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A remote call goes out through RemoteServices and UniWebMessageQueue as a JSON-RPC envelope
/// over HTTP, and the answer comes back to the call on the game's update.
/// </summary>
public class RemoteCallTests : IDisposable
{
	private readonly HttpListener _listener = new HttpListener();
	private readonly string _url;
	private IUpdater _updater;

	public RemoteCallTests()
	{
		// Port 0 lets the OS pick a free port; the socket is stopped at once so that HttpListener
		// can bind the same port.
		var socket = new TcpListener(IPAddress.Loopback, 0);
		socket.Start();
		int port = ((IPEndPoint)socket.LocalEndpoint).Port;
		socket.Stop();
		_url = "http://127.0.0.1:" + port + "/";
		_listener.Prefixes.Add(_url);
		_listener.Start();
		Player.Reset();
	}

	public void Dispose()
	{
		_listener.Close();
		Player.Reset();
	}

	private IRemoteServices CreateRemoteServices()
	{
		var config = new ServiceConfig();
		config.LoadConfig("<config><remote><endpoint>" + _url + "jsonrpc.php</endpoint></remote></config>");
		var locator = new ServiceManager();
		ServiceLocator.Instance = locator;
		// Each activated IUpdatable service is given the locator's IUpdater, so its work advances
		// only when that updater is driven.
		locator.Activated += service =>
		{
			(service as IUpdatable)?.SetUpdater(locator.GetService<IUpdater>());
		};
		config.ConfigureServiceLocator(locator);
		locator.RegisterInstance<IWebMessageQueue>("WebMessageQueue", new GameObject("Bootstrap").AddComponent<UniWebMessageQueue>());
		locator.RegisterInstance<IJsonConverter>(null, new NewtonsoftConverter());
		_updater = locator.GetService<IUpdater>();
		return locator.GetService<IRemoteServices>();
	}

	/// <summary>
	/// Runs frames, driving the updater as Bootstrap.Update does, until the condition holds.
	/// </summary>
	private bool RunUntil(Func<bool> condition)
	{
		return Player.RunUntil(() =>
		{
			// Each frame first advances the updater by the frame's delta and then tests the
			// condition, giving up after 10 seconds.
			_updater.Update(Time.deltaTime);
			return condition();
		}, 10f);
	}

	[Fact]
	public async Task CallReachesEndpointAsEnvelopeAndAnswerComesBackOnUpdate()
	{
		var remoting = CreateRemoteServices();
		// The call goes through a service whose source is util, the name passed to BaseService.
		var call = new AsyncCall<JToken>(new UtilLikeService(remoting), "getLastRecacheDate");
		JToken received = null;
		call.OnComplete += result => received = result;

		Task<JObject> served = Task.Run(() =>
		{
			HttpListenerContext context = _listener.GetContext();
			Stream body = context.Request.InputStream;
			// The body is gzip-decompressed only when the request says so, so the parse works
			// either way.
			if (context.Request.Headers["Content-Encoding"] == "gzip")
			{
				body = new GZipStream(body, CompressionMode.Decompress);
			}
			JObject envelope = JObject.Parse(new StreamReader(body).ReadToEnd());
			// The raw body 1234567 is the whole answer, and the client must read it as the call's
			// result.
			byte[] answer = Encoding.UTF8.GetBytes("1234567");
			context.Response.OutputStream.Write(answer, 0, answer.Length);
			context.Response.Close();
			return envelope;
		});

		WebMessage message = remoting.CreateMessage();
		call.PrepareMessage(message);
		remoting.QueueMessage(call, message);

		// received is set only from OnComplete, so this waits for the answer's round trip.
		Assert.True(RunUntil(() => received != null));
		Assert.Equal(1234567, received.Value<int>());
		JObject sent = await served;
		Assert.Equal("util", (string)sent["source"]);
		Assert.Equal("getLastRecacheDate", (string)sent["method"]);
		// The envelope carries the message's requestId, an empty params array and resend false.
		Assert.Equal(message.requestId, (int)sent["id"]);
		Assert.Empty((JArray)sent["params"]);
		Assert.False((bool)sent["resend"]);
	}

	[Fact]
	public void FailedTransportIsRetriedThenReachesOnErrorAndTheCallback()
	{
		var remoting = CreateRemoteServices();
		var call = new AsyncCall<JToken>(new UtilLikeService(remoting), "getLastRecacheDate");
		WebError heard = null;
		WebError calledBack = null;
		call.OnError += error => heard = error;
		int requests = 0;
		// Answers every request with status 500 and counts it; GetContext blocks until the
		// listener is closed in Dispose.
		Task.Run(() =>
		{
			while (true)
			{
				HttpListenerContext context = _listener.GetContext();
				requests++;
				context.Response.StatusCode = 500;
				context.Response.Close();
			}
		});

		call.Call(result => { }, error => calledBack = error);

		Assert.True(RunUntil(() => heard != null));
		Assert.Same(heard, calledBack);
		// Four requests are the first send plus three retries; then the same error object reaches
		// OnError and the error callback, with 500 in its message.
		Assert.Equal(4, requests);
		Assert.Contains("500", heard.message);
	}

	private class UtilLikeService : BaseService
	{
		public UtilLikeService(IRemoteServices remoting) : base(remoting, "util")
		{
		}
	}

	private class NewtonsoftConverter : IJsonConverter
	{
		public T DeserializeObject<T>(string text) => JsonConvert.DeserializeObject<T>(text);

		public string SerializeObject(object value) => JsonConvert.SerializeObject(value);

		public void PopulateObject(object data, string value, bool replaceValues = false) => JsonConvert.PopulateObject(value, data);
	}
}
