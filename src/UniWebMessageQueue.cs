/*
 * Sends web messages as JSON over HTTP from coroutines and queues each finished message, carrying
 * its result or its error, for the caller to poll through HasNewMessages and Receive. Init must
 * run first to fetch the message bus and subscribe to deinitialization, which clears cookies,
 * running sends, queued replies and the session. Cookies from responses are sent with later
 * requests, and a PHPSESSID cookie also sets the static session id that is appended to URLs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using UnityEngine;
using GalsaNia.Quatatia.Helper;

public class UniWebMessageQueue : MonoBehaviour, IWebMessageQueue
{
  private const int MaxResends = 3;

  private IInitializer _initializer;

  private IMessageBus _messageBus;

  private readonly Queue<WebMessage> messageQueue = new Queue<WebMessage>();

  public static string sessionId;

  private Dictionary<string, string> cookieData;


  #region IWebMessageQueue

  public bool HasNewMessages()
  {
    return messageQueue.Count > 0;
  }

  public void Init()
  {
    _initializer = ServiceLocator.Instance.GetService<IInitializer>();
    _messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
      
      _messageBus.Subscribe<DeInitializeApplicationMessage>(OnDeInitialize);
  }

  /// <summary>
  /// Queue.Dequeue throws when the queue is empty, so callers check HasNewMessages first.
  /// </summary>
  public WebMessage Receive()
  {
    return messageQueue.Dequeue();
  }

  public void Reset()
  {
      
  }

  public void Send(WebMessage msg)
  {
    if (msg == null)
      return;
    StartCoroutine(SendRoutine(msg));
  }

   
  #endregion

    private void OnDeInitialize(DeInitializeApplicationMessage message)
    {
        HTTP.Request.cookies = new CookieContainer();
        StopAllCoroutines();
        messageQueue.Clear();
        sessionId = string.Empty;
        cookieData = null;
    }

    private void Resend(WebMessage msg)
  {
    // Flags the payload as a resend and rebuilds it before counting the try, then starts a fresh
    // send coroutine.
    msg.currentPostData.resend = true;
    msg.BuildPostData();
    msg.tries++;
    Send(msg);
  }

  private IEnumerator SendRoutine (WebMessage msg)
  {
    // A message with empty post data is neither sent nor queued, so no reply for it ever reaches
    // Receive.
    if (!string.IsNullOrEmpty(msg.postData))
    {
      string uri=msg.url;
      if(!string.IsNullOrEmpty(sessionId))
      {
        uri+="?PHPSESSID="+sessionId;
      }
      
      if (!Application.isMobilePlatform && !Application.isEditor && cookieData != null)
      {
        cookieData["XDEBUG_SESSION"] = "PHPSTORM";
      }

      var data = Encoding.UTF8.GetBytes(msg.postData);
      var r = new WebRequest(uri, data);
      r.RequestHeaders.Add("Content-Type", "application/json");
      r.Gzip = true;
      r.BuildCookie(cookieData);

      yield return r.Send();


      // error handling
      if(!string.IsNullOrEmpty(r.Error))
      {
        // If tries starts at 0, a message that keeps failing is sent four times (tries 0, 1, 2, 3)
        // before the error is queued with RequestCanceled status.
        if(msg.tries < MaxResends)
        {
          Resend(msg);
        }else{
        ProcessIncomingError(msg, r.Error, WebExceptionStatus.RequestCanceled);
        }
      }else{
        if(r.ResponseHeaders.ContainsKey("SET-COOKIE")){
          if(cookieData == null){
            cookieData = new Dictionary<string, string>();
          }
          // Each "name=value" piece of the header is stored; pieces without "=", such as
          // "HttpOnly", are skipped, and for "a=b=c" only "b" is kept as the value.
          string[] split= r.ResponseHeaders["SET-COOKIE"].Split(';');
          for(int i=0;i<split.Length;i++){
            string[] splitInner = split[i].Split('=');
            if(splitInner.Length < 2){
              continue;
            }
            cookieData[splitInner[0]] = splitInner[1];
            // Set sessiondata when  found
            if(splitInner[0] == "PHPSESSID"){
              sessionId = splitInner[1];
            }
          }
        }


        ProcessIncoming(msg, r.Result);
      }
    }
    yield return 0;
  }

  private void ProcessIncoming(WebMessage msg, string result)
  {
    msg.result = result;
    msg.status = WebExceptionStatus.Success;
    messageQueue.Enqueue(msg);
  }

  private void ProcessIncomingError(WebMessage msg, string error, WebExceptionStatus webExceptionStatus)
  {
    msg.error = error;
    msg.status = webExceptionStatus;
    messageQueue.Enqueue(msg);
  }
}
