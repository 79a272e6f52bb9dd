/*
 * Sends analytics events through the Flurry agent, but only outside the web player and the editor.
 * Start opens a session with the platform's API key. It then records Install on the first run, or
 * Update when the stored version differs, using PlayerPrefs keys under PlayerPrefsPrefix. Pausing
 * ends the session and clears trackingReady, and resuming opens a new one, so events sent in
 * between are dropped.
 */
namespace GalsaNia.Quatatia.WebServices
{
    using System.Diagnostics.CodeAnalysis;
    using UnityEngine;

    public class AppTracking : MonoBehaviour
    {
        [SuppressMessage(
            "StyleCop.CSharp.MaintainabilityRules",
            "SA1401:FieldsMustBePrivate",
            Justification = "Reviewed.")]
        public string AndroidFlurryApi;

        [SuppressMessage(
            "StyleCop.CSharp.MaintainabilityRules",
            "SA1401:FieldsMustBePrivate",
            Justification = "Reviewed.")]
        public string IOSFlurryApi;

        [SuppressMessage(
            "StyleCop.CSharp.MaintainabilityRules",
            "SA1401:FieldsMustBePrivate",
            Justification = "Reviewed.")]
        public string PlayerPrefsPrefix;

        private string flurryApi;
        /// <summary>
        /// True only while a session is open; TrackEvent sends nothing while it is false.
        /// </summary>
        private bool trackingReady;
        private string appVersion = string.Empty;

        public static AppTracking Instance { get; private set; }

        public void TrackEvent(string eventString)
        {
            if (!Application.isWebPlayer && !Application.isEditor && trackingReady)
            {
                FlurryAgent.Instance.logEvent(eventString);
            }
        }

        private void Awake()
        {
            // Each Awake overwrites Instance, so the last component to wake wins.
            Instance = this;
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                if (!Application.isWebPlayer && !Application.isEditor)
                {
                    trackingReady = false;
                    FlurryAgent.Instance.onEndSession();
                }
            }
            else
            {
                if (!trackingReady)
                {
                    this.SetupFlurry();
                }
            }
        }

        private void SetupFlurry()
        {
            // Any platform other than Android uses the iOS key.
            if (Application.platform == RuntimePlatform.Android)
            {
                flurryApi = AndroidFlurryApi;
                appVersion = Bootstrap.GameVersion.ToString(3);
            }
            else
            {
                flurryApi = IOSFlurryApi;
                appVersion = Bootstrap.GameVersion.ToString(3);
            }

            if (!Application.isWebPlayer && !Application.isEditor)
            {
                FlurryAgent.Instance.onStartSession(flurryApi);
                FlurryAgent.Instance.setLogEnabled(true);
                trackingReady = true;
            }
        }

        private void Start()
        {
            // Setup must run first: it fills appVersion, which the install and update records
            // store, and opens the session TrackEvent needs.
            this.SetupFlurry();
            this.TrackInstallation();
            if (UnityEngine.Debug.isDebugBuild)
            {
                TrackEvent("TestEvent");
            }
        }

        private void TrackInstallation()
        {
            // The first run stores the version under both keys, so TrackUpdate stays silent until
            // the version changes. In the editor the Install event is not sent, yet the keys are
            // still written.
            if (!PlayerPrefs.HasKey(PlayerPrefsPrefix + "Flurry_Install"))
            {
                TrackEvent("Install");
                PlayerPrefs.SetString(PlayerPrefsPrefix + "Flurry_Install", appVersion);
                PlayerPrefs.SetString(PlayerPrefsPrefix + "Flurry_Update", appVersion);
            }
            else
            {
                TrackUpdate();
            }
        }

        private void TrackUpdate()
        {
            // When the stored value differs from appVersion, "Update " plus appVersion is sent and
            // the stored value is replaced. A matching value sends nothing.
            if (!PlayerPrefs.HasKey(PlayerPrefsPrefix + "Flurry_Update") ||
                PlayerPrefs.GetString(PlayerPrefsPrefix + "Flurry_Update") != appVersion)
            {
                TrackEvent("Update " + appVersion);
                PlayerPrefs.SetString(PlayerPrefsPrefix + "Flurry_Update", appVersion);
            }
        }
    }
}
