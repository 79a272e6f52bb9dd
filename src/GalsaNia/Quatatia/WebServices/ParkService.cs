/*
 * ParkService exposes the park endpoints as UpJsonCall fields, one per remote method. Each of its
 * public methods creates a message, lets the matching call fill it in, and queues it on
 * RemoteServices. On a reply, UpJsonCall logs the text, runs PrehandleResult, deserializes a
 * JsonRpcResponse<T>, and fires either the result or an error. Every error fired through its
 * FireError also publishes a TerminateGameMessage. SetResult stores one value that the next
 * PrepareMessage replays instead of building a request.
 */
namespace GalsaNia.Quatatia.WebServices
{
    using Galsania.Quatatia.WebServices.Batches;
    using GalsaNia.Quatatia.WebServices.DataTransfer;
    using GalsaNia.Core.WebServices;
    using GalsaNia.Core.WebServices.JsonRPC;
    using Logger = GalsaNia.Core.Utils.Logger;
    using LogLevel = GalsaNia.Core.Utils.LogLevel;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalsaNia.Quatatia.Modules.Error;
    using GalsaNia.Core.Service;
    using GalsaNia.Core.Messages;
    using GalsaNia.Quatatia.Modules.Notifications.Messages;
    using GalsaNia.Quatatia.Services;

    /// <summary>
    /// The service is registered under the name "park". That name becomes the source field of every
    /// post body built by its calls.
    /// </summary>
    public class ParkService : BaseService
    {
        public UpJsonCall<ExecuteBatchResponse> executeBatch;
        public UpJsonCall<GetCompleteParkOfUserResponse> getCompleteParkOfUser;
        public UpJsonCall<GetGamePrototypesResponse> getGamePrototypes;
        public UpJsonCall<GetParkSimulationResponse> getParkSimulation;
        public UpJsonCall<GetForeignParkStateResponse> getParkState;
        public UpJsonCall<JToken> rechargeLandmark;

        public ParkService(IRemoteServices remoting)
            : base(remoting, "park")
        {
            // Each call is bound to this service and to a remote method name. Note that
            // getParkState targets the remote method getForeignParkState.
            getCompleteParkOfUser = new UpJsonCall<GetCompleteParkOfUserResponse>(this, "getCompleteParkOfUser");
            getGamePrototypes = new UpJsonCall<GetGamePrototypesResponse>(this, "getGamePrototypes");
            executeBatch = new UpJsonCall<ExecuteBatchResponse>(this, "executeBatch");
            getParkSimulation = new UpJsonCall<GetParkSimulationResponse>(this, "getParkSimulation");
            getParkState = new UpJsonCall<GetForeignParkStateResponse>(this, "getForeignParkState");
            rechargeLandmark = new UpJsonCall<JToken>(this, "rechargeLandmark");
        }

        /// <summary>
        /// Every public method follows the same three steps: create a message, let the call fill in
        /// its URL and body from the parameters, then queue it. The response comes back later
        /// through that call's FireResult or FireError.
        /// </summary>
        public void GetCompleteParkOfUser(int userId)
        {
            var message = RemoteServices.CreateMessage();
            getCompleteParkOfUser.PrepareMessage(message, userId);
            RemoteServices.QueueMessage(getCompleteParkOfUser, message);
        }

        public void GetGamePrototypes(string checkSum = null)
        {
            checkSum = string.Empty;
            var message = RemoteServices.CreateMessage();
            getGamePrototypes.PrepareMessage(message, checkSum);
            RemoteServices.QueueMessage(getGamePrototypes, message);
        }

        public void ExecuteBatch(List<Dictionary<string, object>> batchData, string id)
        {
            var message = RemoteServices.CreateMessage();
            // Positional parameters go out in the order: batch list, a constant 0, then the batch
            // id string.
            executeBatch.PrepareMessage(message, batchData, 0, id); 
            RemoteServices.QueueMessage(executeBatch, message);
        }

        public void GetParkSimulation()
        {
            var message = RemoteServices.CreateMessage();
            getParkSimulation.PrepareMessage(message);
            RemoteServices.QueueMessage(getParkSimulation, message);
        }

        public void GetParkState(int parkId)
        {
            var message = RemoteServices.CreateMessage();
            getParkState.PrepareMessage(message, parkId);
            RemoteServices.QueueMessage(getParkState, message);
        }

        public void RechargeLandmark(int landmarkId)
        {
            var message = RemoteServices.CreateMessage();
            rechargeLandmark.PrepareMessage(message, landmarkId);
            RemoteServices.QueueMessage(rechargeLandmark, message);
        }
    }


    /// <summary>
    /// A JSON-RPC style call: it builds the post body on the way out and parses a
    /// JsonRpcResponse&lt;T&gt; on the way back.
    /// </summary>
    public class UpJsonCall<T> : AsyncCall<T>
    {
        /// <summary>
        /// Method is the remote method name written into each post body. cachedResult and
        /// resultCached hold one value from SetResult until the next PrepareMessage.
        /// </summary>
        private string Method;
        private T cachedResult;
        private bool resultCached;
        

        public UpJsonCall(BaseService service, string method)
            : base(service, string.Empty)
        {
            // The base URL argument is an empty string, and the content type is fixed to JSON in
            // UTF-8.
            ContentType = "application/json; charset=utf-8";
            Method = method;
        }

        /// <summary>
        /// A parse failure is logged and then reported to the error listeners.
        /// </summary>
        public override void HandleResult(string resultText)
        {
            try
            {
                // Any exception from the debug panel is swallowed, so it cannot stop response
                // handling.
                DebugPanel.Instance.LastResponse = resultText;
            }
            catch (Exception)
            {
                // ignore
            }
            // Logs at most the first 1000 characters. For example, a 5000-character reply logs
            // characters 0 to 999.
            Logger.Log("[Response]" + resultText.Substring(0, Math.Min(resultText.Length, 1000)), LogLevel.log);
            Logger.ResetTime();
            try
            {
                // PrehandleResult may publish an error or a terminate message before normal
                // parsing. Exceptions it throws land in the outer catch.
                this.PrehandleResult(resultText);

                JsonRpcResponse<T> json;
                try
                {
                    json = RemoteServices.Converter.DeserializeObject<JsonRpcResponse<T>>(resultText);
                }
                catch (Exception)
                {
                    // A parse failure leaves json null, and the branch below reports that as an
                    // error. The full text is logged here without truncation.
                    Logger.Log("[JSON Parsing Error] " + typeof(T) + " | " + resultText, LogLevel.log);
                    json = null;
                }

                try
                {
                    // json.id is parsed as an int. If json is null or the id is not numeric, the
                    // exception is swallowed.
                    DebugPanel.Instance.AddResponse(int.Parse(json.id), resultText, UnityEngine.Time.realtimeSinceStartup);
                }
                catch (Exception)
                {
                    // ignore
                }

                // Exactly one outcome is fired, checked in this order: an empty response, then a
                // JSON-RPC error object, then the result.
                if (json == null)
                {
                    this.FireError(new WebError { message = "the response is empty, not deserializeable and/or wrong formatted:" + resultText});
                }
                else if (json.error != null)
                {
                    this.FireError(this.JsonRpcErrorToWebError(json.error));
                }
                else
                {

                    FireResult(json.result);
                }
            }
            catch (Exception ex)
            {
                // A NullReferenceException is rethrown to the caller instead of being turned into
                // a WebError. Any other exception fires an error, which also terminates via
                // FireServerFault, and is logged with its stack trace.
                if (ex is NullReferenceException)
                {
                    throw;
                }

                FireError(new WebError{ message = ex.GetFormatted() });
                Logger.Log("[Error]Error while trying to handle result (" + typeof(T) + "):" + ex.Message + "\r\n" + ex.StackTrace + "\r\n", LogLevel.error);
            }
            Logger.TimeLog("HandleResult for " + typeof(T));
        }

        /// <summary>
        /// Fires the result to listeners right away and also keeps it for exactly one later
        /// PrepareMessage.
        /// </summary>
        public void SetResult(T result)
        {
            resultCached = true;
            cachedResult = result;
            this.FireResult(result);
        }

        public override void PrepareMessage(WebMessage message, params object[] parameters)
        {
            // The cached value is served once: it is fired, the flag is cleared, and the method
            // returns with the message's URL, content type and body left unset.
            if (resultCached)
            {
                FireResult(cachedResult);
                resultCached = false;
                return;
            }
            message.contentType = ContentType;
            message.url = this.Service.BuildUrl(this.Url);
            message.originalParameters = parameters;
            // The body carries the method name, the request id, the service name as source, and
            // the positional parameters. BuildPostData runs after this, and the debug entry below
            // reads message.postData afterwards.
            message.currentPostData = buildPostData(message.requestId, parameters);

            message.BuildPostData();

            // DEBUG STUFF
            try
            {
                DebugPanel.Instance.AddRequest(message.requestId, message.postData);
            }
            catch (Exception)
            {
                // ignore
            }
        }

        protected override void FireError(WebError error)
        {
            // Every error first publishes a TerminateGameMessage with CriticalCommunicationFault
            // and is then passed to the base listeners.
            this.FireServerFault(error);
            base.FireError(error);
        }

        protected void FireServerFault(WebError error = null)
        {
            UnityEngine.Debug.Log("FireServerFault");
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new TerminateGameMessage(this, TerminateError.CriticalCommunicationFault, error));
        }

        /// <summary>
        /// Copies the message, data and code of the JSON-RPC error into a WebError, casting data to
        /// an object array.
        /// </summary>
        protected WebError JsonRpcErrorToWebError(JsonRpcError jsonRpcError)
        {
            return new WebError
            {
                message = jsonRpcError.message,
                data = (Object[]) jsonRpcError.data,
                code = jsonRpcError.code,
            };
        }

        /// <summary>
        /// Allows a per-message handling of all responses of this AsyncCall
        /// </summary>
        /// <returns>returns false  if the result should NOT be passed on, e.g. because the Service calls errorhandler itself </returns>
        /// <param name="resultText">the response of the server, </param>
        protected virtual bool PrehandleResult(string resultText)
        {
            // A cheap substring test comes first: only replies whose text contains "exception"
            // anywhere are parsed a second time, as JsonRpcResponse<JToken>.
            if (resultText.Contains("exception"))
            {
                JsonRpcResponse<JToken> jsonpartial = RemoteServices.Converter.DeserializeObject<JsonRpcResponse<JToken>>(resultText);
                if (jsonpartial.result != null)
                {
                    if (jsonpartial.result["exception"] != null)
                    {
                        var ex = jsonpartial.result["exception"];
                        // If forceRestart is true, a server fault is fired with the exception's
                        // message and the method returns false. Otherwise a ShowErrorMessage with
                        // the localized global error text and the exception JSON is published, and
                        // the method returns true. When result has no exception key, the method
                        // also returns true.
                        if (ex["forceRestart"] != null && ex["forceRestart"].Value<bool>())
                        {
                            this.FireServerFault(new WebError { message = ex["message"].ToString() });
                        }
                        else
                        {
                            // Error handling is done by message
                            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowErrorMessage(this, Loca.Get("error_main_global_error_text") + ":\n" + ex.ToString(), null));
                            return true;
                        }
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Assembles the post body from the remote method name, the request id, this service's name
        /// and the raw parameters.
        /// </summary>
        private WebMessagePostData buildPostData(int requestId, params object[] parameters)
        {
            return new WebMessagePostData
            {
                method = Method,
                id = requestId,
                source = this.Service.Name,
                @params = parameters
            };
        }
    }
}
