using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class DevLog : MonoBehaviour
{
    #region constants

    private const string LogUrl = "http://dev.example/jsonrpc.php?PHPSESSID=%%sessioid%%";

    // json template
    private const string jsonString = "{\"source\":\"Time\",\"method\":\"track\",\"params\":[\"%%ident%%\",\"%%content%%\"],\"id\":1,\"resend\":false}";

    private const string LogFile = "";

    #endregion

    #region public properties

    public static DevLog Instance { get; private set; }

    #endregion

    #region methods

    /// <summary>
    ///     Awake class instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    ///     Log track event.
    /// </summary>
    /// <param name="identifier">Event identifier.</param>
    /// <param name="content">Event description.</param>
    public void LogEvent(string identifier, string content)
    {
        StartCoroutine(this.LogEventInternal(identifier, content));
    }

    /// <summary>
    ///     Log event in a coroutine.
    /// </summary>
    /// <param name="identifier">Event identifier.</param>
    /// <param name="content">Event description.</param>
    /// <returns>IEnumerator.</returns>
    private IEnumerator LogEventInternal(string identifier, string content)
    {
        // Identifier and content are inserted into the JSON template without escaping, so quotes
        // or backslashes in them produce invalid JSON.
        string parameterData = jsonString.Replace("%%ident%%", identifier).Replace("%%content%%", content);

        // set post headers
        var postHeader = new Dictionary<string, string>
                             {
                                 { "Content-Type", "application/json" } 
                             };

        // The session id is put into the query string, and the body is sent as UTF-8 JSON through
        // a POST.
        var www = new WWW(LogUrl.Replace("%%sessioid%%", UniWebMessageQueue.sessionId), (new System.Text.UTF8Encoding()).GetBytes(parameterData), postHeader);

        // wait for request to complete
        yield return www;
        // The server reply is only logged; failures are not retried.
        Debug.Log(www.text);
    }

    #endregion
}
