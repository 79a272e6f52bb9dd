/*
 * Sends client error reports through the remote throwException call on the Util service.
 * ThrowException builds a property map from the message, stack trace, device data and version
 * data. When available it also adds the last request and response from DebugPanel, then prepares
 * and queues the call. Any exception inside is swallowed, so reporting never throws to its caller.
 */
namespace GalsaNia.Quatatia.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using GalsaNia.Core.WebServices;
    using GalsaNia.Quatatia.WebServices;

    using UnityEngine;

    /// <summary>
    /// <see cref="ErrorLoggerService"/> class.
    /// </summary>
    public class ErrorLoggerService : BaseService
    {
        private readonly UpJsonCall<object> throwException;
        
        public ErrorLoggerService(IRemoteServices remoting)
            : base(remoting, "Util")
        {
            // Created once per service and reused for every report.
            this.throwException = new UpJsonCall<object>(this, "throwException");
        }

        public void ThrowException(LogType type, string error, string stacktrace, int logCount = 0)
        {
            try
            {
                var message = this.RemoteServices.CreateMessage();
                var properties = new Dictionary<string, string>();

                // Add all exception data
                properties.Add("FullMessage", stacktrace);
                properties.Add("Message", error); 
                properties.Add("DeviceType", SystemInfo.deviceModel);
                properties.Add("OSVersion", SystemInfo.operatingSystem);
                properties.Add("ClientVersion", Bootstrap.GameVersion.ToString());
                properties.Add("IsEditor", Application.isEditor ? "1" : "0");
                // A logCount above 1 flags the report as following an earlier error.
                properties.Add("IsConsequentialError", logCount > 1 ? "1" : "0");

                // try get last request and result data from debug panel
                try
                {
                    // Wrapped separately so a missing DebugPanel only drops this field and the
                    // rest of the report still goes out.
                    properties.Add("LastRequest", DebugPanel.Instance.GetLastRequest().Request);
                }
                catch (Exception)
                {
                    // do nothing
                }

                try
                {
                    // LastResponse may be null; Dictionary accepts null values.
                    properties.Add("LastResponse", DebugPanel.Instance.LastResponse);
                }
                catch (Exception)
                {
                    // do nothing
                }

                // send message to server
                this.throwException.PrepareMessage(message, type, properties);
                // PrepareMessage fills the message with the log type and properties before it's
                // handed to QueueMessage.
                this.RemoteServices.QueueMessage(this.throwException, message);
            }
            catch (Exception)
            {
                // do nothing
            }
        }
    }
}
