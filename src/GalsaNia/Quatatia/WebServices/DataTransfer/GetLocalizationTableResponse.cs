/*
 * Wraps the localization table in a single Loca property typed as AnnoyingIosHashtable. The class
 * adds no logic of its own.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
    using System;
    using GalsaNia.Core.WebServices;
    using GalsaNia.Core.WebServices.JsonRPC;
    using GalsaNia.Quatatia.Services;
    using Logger = GalsaNia.Core.Utils.Logger;
    using LogLevel = GalsaNia.Core.Utils.LogLevel;
    using Newtonsoft.Json;

    [JsonObject]
    [Serializable]
    public class GetLocalizationTableResponse
    {
        public GetLocalizationTableResponse()
        {
        }

        public AnnoyingIosHashtable Loca { get; set; }
    }
}
