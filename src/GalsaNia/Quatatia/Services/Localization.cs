/*
 * Loads the localization table and answers string lookups, with token substitution. The static
 * Loca facade resolves ILocalization from the ServiceLocator on every call. LoadLoca chooses a
 * language and then either fills the table from cached chunks or requests chunks of 1000 entries
 * from the server. Each reply triggers the next request until a short chunk arrives. Completion
 * applies any queued lazy translations, marks the service loaded and asks the user manager to
 * validate the game version. Keys missing after loading are fetched one at a time in the
 * background.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Utils;
using GalsaNia.Core.Service;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Services
{
    public static class Loca
    {
        /// <summary>
        /// Each call looks the service up again, so the facade works only after an ILocalization
        /// has been registered with the ServiceLocator.
        /// </summary>
        public static string Get(string key)
        {
            return ServiceLocator.Instance.GetService<ILocalization>().GetString(key);
        }

        public static string Get(string key, params string[] tokens)
        {
            return ServiceLocator.Instance.GetService<ILocalization>().GetString(key, tokens);
        }

        public static string Get(string key, Dictionary<string, string> tokens)
        {
            return ServiceLocator.Instance.GetService<ILocalization>().GetString(key, tokens);
        }

        public static bool Has(string key)
        {
            return ServiceLocator.Instance.GetService<ILocalization>().HasKey(key);
        }
    }

    public class Localization : InitializableService, ILocalization
    {
        const int LOCA_CHUNK_SIZE = 1000;
        /// <summary>
        /// Static flag set when loading completes; nothing shown here resets it, not even
        /// DeInitializeSelf.
        /// </summary>
        public static bool LocaIsLoaded = false;
        readonly UtilService _utilService;
        /// <summary>
        /// Property writes requested through GetStringLazyInit before loading finished; they are
        /// applied and cleared when the table is complete.
        /// </summary>
        readonly List<ITranslationPropertyReference> translationStack;
        int _entries;
        Dictionary<string, string> _locaTable;
        /// <summary>
        /// Offset of the next chunk to request; it always equals _entries, the total number of
        /// entries received so far.
        /// </summary>
        int _nextChunk;
        string deviceLanguage;

        public Localization(UtilService utilService, IMessageBus bus) : base(bus)
        {
            _utilService = utilService;
            translationStack = new List<ITranslationPropertyReference>();
        }

        public override InitPriority Priority
        {
            get { return InitPriority.Medium; }
        }

        public void LoadLoca(string language = "")
        {
            if (!IsInitialized)
            {
                _utilService.getLocalizationPart.OnComplete += getLocalizationPart_OnComplete;
                _utilService.getLocalizationPart.OnError += OnError;

                _utilService.getLocalization.OnComplete += getLocalization_OnComplete;
                _utilService.getLocalization.OnError += OnError;

                _locaTable = new Dictionary<string, string>();
                _nextChunk = 0;
                _entries = 0;
            }

            // The caller's language is honoured only in the editor or on non-mobile platforms, and
            // only when it is non-blank; otherwise the device's system language name is used.
            deviceLanguage = (UnityEngine.Application.isEditor || !UnityEngine.Application.isMobilePlatform) &&
                             !string.IsNullOrEmpty(language.Trim())
                ? language.Trim()
                : UnityEngine.Application.systemLanguage.ToString();
            // The cache is read only in mobile device builds whose cache version check passes;
            // every other case goes straight to the server.
            if (!UnityEngine.Application.isEditor && UnityEngine.Application.isMobilePlatform &&
                !UnityEngine.Application.isEditor && DBCache.Instance.CheckVersion())
            {
                bool cached;
                List<GetLocalizationTableResponse> cachedValues =
                    DBCache.Instance.Fetch<GetLocalizationTableResponse>(DBCache.Table.LocaParts, out cached);
                if (cached)
                {
                    foreach (GetLocalizationTableResponse r in cachedValues)
                    {
                        ICollection keys = r.Loca.Keys;
                        // "empty_count" is a bookkeeping entry in each chunk and is never stored
                        // as a translation.
                        foreach (var key in keys.Cast<string>().Where(key => key != "empty_count"))
                        {
                            _locaTable[key] = (string) r.Loca[key];
                        }
                    }
                    foreach (ITranslationPropertyReference propRef in translationStack)
                    {
                        propRef.translateProperty(GetString(propRef.getKey(), propRef.getTokens()));
                    }

                    translationStack.Clear();
                    IsInitializedSelf = true;
                    LocaIsLoaded = true;
                    ServiceLocator.Instance.GetService<IUserManager>().ValidateVersion(Bootstrap.GameVersion);
                }
                else
                {
                    LoadTablePart(deviceLanguage);
                }
            }
            else
            {
                LoadTablePart(deviceLanguage);
            }
        }

        public bool HasKey(string key)
        {
            return _locaTable != null && _locaTable.ContainsKey(key);
        }

        /// <summary>
        /// Returns the key itself when no table exists, the key is empty, or the key is unknown. An
        /// unknown key after loading also starts a server request. Its reply is stored by
        /// getLocalization_OnComplete, so a later call can return the translation.
        /// </summary>
        public string GetString(string key)
        {
            if (_locaTable == null || key == string.Empty)
            {
                return key;
            }
            if (_locaTable.ContainsKey(key))
            {
                return _locaTable[key];
            }
            if (IsInitialized)
            {
                Logger.Log("[Loca]Loca-key not cached, yet. Trying to receive it from server.", LogLevel.Info);
                _utilService.GetLocalization(key, deviceLanguage);
                return key;
            }
            return key;
        }

        public string GetString(string key, Dictionary<string, string> tokens)
        {
            string returnString = GetString(key);

            if (tokens != null)
            {
                foreach (var pair in tokens)
                {
                    // Both placeholder forms are replaced: with tokens {count: 3}, "You have
                    // $count coins" and "You have [count] coins" both become "You have 3 coins".
                    returnString = returnString.Replace("$" + pair.Key, pair.Value);
                    returnString = returnString.Replace("[" + pair.Key + "]", pair.Value);
                }
            }

            return returnString;
        }

        /// <summary>
        /// Tokens come as name, value pairs, e.g. GetString(key, "count", "3"); an odd count logs a
        /// warning and returns the text with no replacement.
        /// </summary>
        public string GetString(string key, params string[] parameterTuples)
        {
            string returnString = GetString(key);
            if (parameterTuples != null)
            {
                if (parameterTuples.Length%2 != 0)
                {
                    Logger.Log(
                        "[Localization]Warning! Uneven number of parameters given! Skipped parameter replacement...",
                        LogLevel.Warning);
                    return returnString;
                }

                for (int i = 0; i < parameterTuples.Length; i += 2)
                {
                    returnString = returnString.Replace("$" + parameterTuples[i], parameterTuples[i + 1]);
                    returnString = returnString.Replace("[" + parameterTuples[i] + "]", parameterTuples[i + 1]);
                }
            }
            return returnString;
        }

        public void GetStringLazyInit<T>(T outObj, Expression<Func<T, string>> outExpr, string key,
                                         Dictionary<string, string> tokens = null)
        {
            // The expression must be a plain property access such as o => o.Title; a field or any
            // other expression makes these casts throw.
            MemberExpression member = (MemberExpression) outExpr.Body;
            var prop = (PropertyInfo) member.Member;

            var lazyRef = new TranslationPropertyReference<T>(outObj, prop, key, tokens);

            // After loading, the property is set immediately; before that, the write is queued and
            // done when the last chunk arrives.
            if (IsInitialized)
            {
                lazyRef.translateProperty(GetString(key, tokens));
            }
            else
            {
                translationStack.Add(lazyRef);
            }
        }

        /// <summary>
        /// Prepares empty state and subscriptions but starts no download; loading begins only when
        /// LoadLoca is called.
        /// </summary>
        protected override void InitializeSelf()
        {
            if (IsInitialized)
            {
                return;
            }

            _utilService.getLocalizationPart.OnComplete += getLocalizationPart_OnComplete;
            _utilService.getLocalizationPart.OnError += OnError;

            _utilService.getLocalization.OnComplete += getLocalization_OnComplete;
            _utilService.getLocalization.OnError += OnError;

            _locaTable = new Dictionary<string, string>();
            _nextChunk = 0;
            _entries = 0;
        }

        void LoadTablePart(string language)
        {
            // Requests LOCA_CHUNK_SIZE entries starting at offset _nextChunk.
            _utilService.GetLocalizationPart(LOCA_CHUNK_SIZE, _nextChunk, language);
        }

        /// <summary>
        /// Builds the same "&lt;chunk size&gt;_&lt;offset&gt;" identifier under which chunks are
        /// cached.
        /// </summary>
        string GetCurrentIdentifier()
        {
            return LOCA_CHUNK_SIZE + "_" + _nextChunk;
        }

        /// <summary>
        /// The table and the static LocaIsLoaded flag are kept, so lookups still answer from
        /// already loaded strings.
        /// </summary>
        protected override void DeInitializeSelf()
        {
            _utilService.getLocalizationPart.OnComplete -= getLocalizationPart_OnComplete;
            _utilService.getLocalizationPart.OnError -= OnError;

            _utilService.getLocalization.OnComplete -= getLocalization_OnComplete;
            _utilService.getLocalization.OnError -= OnError;

            IsInitializedSelf = false;
        }

        void OnError(WebError error)
        {
            Logger.Log(error);
        }

        void getLocalizationPart_OnComplete(GetLocalizationTableResponse response)
        {
            // The cache identifier is built before CheckResult advances _nextChunk, so it names
            // the offset of the chunk just received.
            if (!UnityEngine.Application.isEditor && UnityEngine.Application.isMobilePlatform)
            {
                DBCache.Instance.Insert(DBCache.Table.LocaParts, response, LOCA_CHUNK_SIZE + "_" + _nextChunk);
            }
            // A full chunk means more may follow. With replies of 1000, 1000 and 437 entries,
            // requests go out at offsets 0, 1000 and 2000, and the 437-entry reply ends loading
            // with 2437 entries.
            if (CheckResult(response) >= LOCA_CHUNK_SIZE)
            {
                LoadTablePart(deviceLanguage);
            }
            else
            {
                foreach (ITranslationPropertyReference propRef in translationStack)
                {
                    propRef.translateProperty(GetString(propRef.getKey(), propRef.getTokens()));
                }

                translationStack.Clear();
                IsInitializedSelf = true;
                LocaIsLoaded = true;
                ServiceLocator.Instance.GetService<IUserManager>().ValidateVersion(Bootstrap.GameVersion);
            }
        }

        /// <summary>
        /// Merges one chunk into the table and returns how many real entries it held; a null
        /// response counts as 0, which ends loading.
        /// </summary>
        int CheckResult(GetLocalizationTableResponse response)
        {
            int result = 0;

            if (response == null)
            {
                return result;
            }

            AnnoyingIosHashtable loca = response.Loca;
            ICollection keys = loca.Keys;
            foreach (string key in keys)
            {
                if (key == "empty_count")
                {
                    continue;
                }
                _entries++;
                result++;
                _locaTable[key] = (string) loca[key];
            }
            // The next offset is the running total of entries, not a chunk index.
            _nextChunk = _entries;

            return result;
        }

        void getLocalization_OnComplete(GetLocalizationResponse response)
        {
            if (_locaTable != null)
            {
                // The reply's hash field is the key that was requested, so the entry is filled in
                // for later lookups.
                _locaTable[response.hash] = response.value;
            }

            Logger.Log("[Loca]Loca-key received from server: " + response.hash + ", " + response.value, LogLevel.Info);
        }
    }

    /// <summary>
    /// Remembers one object property together with a localization key and its tokens, so the
    /// translated text can be written to it later.
    /// </summary>
    public class TranslationPropertyReference<T> : ITranslationPropertyReference
    {
        readonly string _key;
        readonly T _outObj;
        readonly PropertyInfo _prop;
        readonly Dictionary<string, string> _tokens;

        public TranslationPropertyReference(T outObj, PropertyInfo prop, string key,
                                            Dictionary<string, string> tokens = null)
        {
            _outObj = outObj;
            _prop = prop;
            _key = key;
            _tokens = tokens;
        }

        public string getKey()
        {
            return _key;
        }

        public Dictionary<string, string> getTokens()
        {
            return _tokens;
        }

        public void translateProperty(string translation)
        {
            // Sets the property through reflection; the null argument means the property is not
            // indexed.
            _prop.SetValue(_outObj, translation, null);
        }
    }
}
