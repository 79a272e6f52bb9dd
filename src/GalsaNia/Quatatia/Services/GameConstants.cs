/*
 * Holds the game's numeric constants as a string-to-float table loaded once per initialization.
 * InitializeSelf subscribes to the util service's constants request. If the DBCache version check
 * passes and a cached copy exists, the cached copy is used; otherwise the table is requested from
 * the server. A server reply is written to the cache and then handed to Process. Process fills the
 * table and sets IsInitializedSelf; DeInitializeSelf discards the table and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Services
{
    public class GameConstants : InitializableService, IGameConstants
    {
        readonly UtilService utilService;
        Dictionary<string, float> _gameConstants;

        public GameConstants(UtilService utilService, IMessageBus bus) : base(bus)
        {
            this.utilService = utilService;
        }

        public override InitPriority Priority
        {
            get { return InitPriority.Medium; }
        }

        /// <summary>
        /// Throws both for an unknown key and before the table has been loaded; HasConstant can be
        /// checked first to avoid that.
        /// </summary>
        public float GetNumber(string key)
        {
            if (_gameConstants != null && _gameConstants.ContainsKey(key))
            {
                return _gameConstants[key];
            }
            throw new Exception("Game Constant not found " + key);
        }

        public bool HasConstant(string key)
        {
            return _gameConstants != null && _gameConstants.ContainsKey(key);
        }

        protected override void InitializeSelf()
        {
            // Returning early keeps the event handlers from being subscribed twice on a repeated
            // initialization.
            if (IsInitialized)
            {
                return;
            }

            utilService.getGameConstantsTable.OnComplete += getGameConstantsTable_OnComplete;
            utilService.getGameConstantsTable.OnError += getGameConstantsTable_OnError;

            if (DBCache.Instance.CheckVersion())
            {
                bool cached;
                List<GetGameConstantsTableResponse> cachedValues =
                    DBCache.Instance.Fetch<GetGameConstantsTableResponse>(DBCache.Table.GameContants, out cached);
                if (cached)
                {
                    // Only the first cached response is used, since the whole table arrives as one
                    // response.
                    Process(cachedValues.First());
                }
                else
                {
                    utilService.GetGameConstantsTable();
                }
            }
            else
            {
                utilService.GetGameConstantsTable();
            }
        }

        protected override void DeInitializeSelf()
        {
            _gameConstants = null;
            utilService.getGameConstantsTable.OnComplete -= getGameConstantsTable_OnComplete;
            utilService.getGameConstantsTable.OnError -= getGameConstantsTable_OnError;
            IsInitializedSelf = false;
        }

        void getGameConstantsTable_OnError(WebError error)
        {
            // A failed request is only logged: IsInitializedSelf stays false and the table stays
            // null.
            Logger.Log(error);
        }

        void getGameConstantsTable_OnComplete(GetGameConstantsTableResponse response)
        {
            DBCache.Instance.Insert(DBCache.Table.GameContants, response);
            Process(response);
        }

        /// <summary>
        /// Builds a new table from the first element of each key's value. Integers arrive as long,
        /// decimals as double, and text as string; "1.5" is parsed with the invariant culture into
        /// 1.5f. Any other type is stored as 0.
        /// </summary>
        void Process(GetGameConstantsTableResponse response)
        {
            _gameConstants = new Dictionary<string, float>();
            foreach (string key in response.Keys)
            {
                float value = 0;
                var azimuth = response[key][0];
                if (azimuth is long)
                {
                    value = (long) azimuth;
                }
                else if (azimuth is double)
                {
                    value = (float) (double) azimuth;
                }
                else if (azimuth is string)
                {
                    value = float.Parse((string) azimuth, CultureInfo.InvariantCulture);
                }
                _gameConstants[key] = value;
            }
            // Initialization is marked complete only here, after the table is filled, whether it
            // came from the cache or from the server.
            IsInitializedSelf = true;
        }
    }
}
