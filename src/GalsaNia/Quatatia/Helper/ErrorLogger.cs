namespace GalsaNia.Quatatia.Helper
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using GalsaNia.Core.WebServices;
    using GalsaNia.Quatatia.WebServices;

    using UnityEngine;

    /// <summary>
    /// <see cref="ErrorLogger"/> class.
    /// </summary>
    public class ErrorLogger
    {
        private readonly ErrorLoggerService _service;

        private int _loggedErrors;

        public ErrorLogger(ErrorLoggerService service)
        {
            this._service = service;
            this._loggedErrors = 0;
        }

        /// <summary>
        /// Log the passed error to the server.
        /// </summary>
        /// <param name="type"><see cref="LogType"/> the type of error.</param>
        /// <param name="log">the new error.</param>
        /// <param name="stacktrace">the stacktrace.</param>
        public void LogError(LogType type, string log, string stacktrace = "")
        {
            // Only errors and exceptions raise the count; warnings and plain logs are sent but do
            // not count toward the limit.
            if (type == LogType.Error || type == LogType.Exception)
            {
                this._loggedErrors++;
            }

            // max 4 consecutive logs
            if (this._loggedErrors < 4)
            {
                this._service.ThrowException(type, log, stacktrace, this._loggedErrors);
            }
        }

        public void ResetErrorCount()
        {
            this._loggedErrors = 0;
        }

        public void LogAssetLoadingError(string resourceName)
        {
            // Asset failures skip the counter; the resource name travels in the stacktrace field.
            this._service.ThrowException(LogType.Log, "failed to load asset: ", resourceName);
        }
    }
}
