/*
 * Base for one tab of the cross-promotion popup. A subclass builds the request URL and starts
 * DownloadJsonData. That coroutine downloads a JSON array, or reuses the stored one while the
 * refresh cooldown runs, and passes it to ProcessJsonData, which wraps and parses it into the list
 * and calls the subclass's ApplyJsonData. Refreshing guards against duplicate fetches, and the
 * popup's Update counts down SecondsUntilRefresh. Images for containers come from the module's
 * TextureCache or are downloaded and added to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.Modules.CrossPromotion
{
    /// <summary>
    /// A generic class for different CrossPromotionMenu types.
    /// If you want to add a new CrossPromotionMenu you can inherit from this class.
    /// </summary>
    public abstract class CrossPromotionMenu : MonoBehaviour
    {
        /// <summary>
        /// Assigned in CrossPromotionPopUp.Awake; DownloadJsonData and LoadImageFromCacheOrDownload
        /// both dereference it.
        /// </summary>
        public CrossPromotionPopUp PopUp { get; set; }

        public int MenuIndex { get; protected set; }
        /// <summary>
        /// Set by the popup when the user leaves this menu mid-refresh; DownloadJsonData then
        /// reapplies the stored list instead of downloading.
        /// </summary>
        public bool MenuChangedWhileRefreshing { get; set; }

        public GameObject GridGO;
        public GameObject ContainerPrefab;

        public GameObject ButtonActiveGO;
        public GameObject ButtonInactiveGO;
        
        /// <summary>
        /// Filled by subclasses, as GamesMenu does in Awake, and read in UpdateContainerLayout.
        /// </summary>
        public Vector2 LandscapeCellSize { get; set; }
        public Vector2 PortraitCellSize { get; set; }

        public bool Refreshing;
        /// <summary>
        /// Counted down by the popup each frame; while it is above zero and a response is stored,
        /// DownloadJsonData skips the network.
        /// </summary>
        public float SecondsUntilRefresh;
        /// <summary>
        /// After each download the cooldown restarts at 10 seconds, so switching back within that
        /// time reuses the stored list.
        /// </summary>
        protected float RefreshCooldownSeconds = 10;
        public string URL { get; set; }


        public abstract void BuildUrlForJsonData();
        public abstract void ApplyJsonData(JsonDataList list);
        public abstract void UpdateContainerLayout(bool orientationIsLandscape);

        // ReSharper disable once InconsistentNaming
        protected Dictionary<string, string> headers = new Dictionary<string, string>()
        {
            {"User-Agent", "Unity"},
        };

        public IEnumerator DownloadJsonData(CrossPromotionMenu menu, JsonDataList list, string url)
        {
            // Downloads when nothing is stored yet or the cooldown has run out; otherwise it only
            // reapplies the list if the menu was left mid-refresh.
            if (string.IsNullOrEmpty(list.Json) || menu.SecondsUntilRefresh <= 0)
            {
                WWW www = new WWW(url, null, headers);

                // Reports the progress to the popup's loading circle: 0 at the start, live values
                // while loading, then 1, which hides the circle.
                PopUp.GetComponent<CrossPromotionPopUp>().UpdateLoadingCircle(0, 0);
                while (!www.isDone)
                {
                    PopUp.GetComponent<CrossPromotionPopUp>().UpdateLoadingCircle(www.progress, www.bytesDownloaded);
                    yield return null;
                }
                PopUp.GetComponent<CrossPromotionPopUp>().UpdateLoadingCircle(1, www.bytesDownloaded);
                if (string.IsNullOrEmpty(www.error))
                {
                    menu.ProcessJsonData(list, www.text);
                }
                // The cooldown restarts even when the request failed.
                SecondsUntilRefresh = RefreshCooldownSeconds;
            }
            else
            {
                if (MenuChangedWhileRefreshing)
                {
                    MenuChangedWhileRefreshing = false;
                    ApplyJsonData(list);
                }
            }
        }

        public void ProcessJsonData(JsonDataList list, string data)
        {
            // JsonUtility cannot parse a bare top-level array, so the response is wrapped as an
            // object: "[{...}]" becomes "{\"Items\": [{...}]}", matching each list type's Items
            // field.
            string json = "{\"Items\": " + data + "}";
            // An identical response is neither reparsed nor reapplied.
            if (json != list.Json)
            {
                list.Json = json;
                try
                {
                    // Json is an auto-property, which JsonUtility does not serialize, so the
                    // overwrite leaves the stored text intact and fills only Items.
                    JsonUtility.FromJsonOverwrite(list.Json, list);
                    Debug.Log("new json: " + list.Json);
                }
                catch (System.Exception e)
                {
                    Debug.LogError("JsonUtility.FromJsonOverwrite failed. Check json file above. " + e.StackTrace);
                }
                // Runs after a failed parse as well, with whatever Items the list already held.
                ApplyJsonData(list);
            }
        }


        public void UpdateContent()
        {
            // Only a call made while no refresh is running builds the URL and starts a download.
            if (!Refreshing)
            {
                Refreshing = true;
                BuildUrlForJsonData();
            }
        }

        public void SetMenuActive(bool setActive)
        {
            // Keeps the two button states and the menu's own visibility in step.
            ButtonActiveGO.SetActive(setActive);
            ButtonInactiveGO.SetActive(!setActive);
            gameObject.SetActive(setActive);
        }

        public GameObject SpawnContainer()
        {
            // The new container is parented under the grid so its layout group positions it.
            GameObject container = (GameObject)Instantiate(ContainerPrefab, GridGO.transform);
            container.transform.localScale = Vector3.one;
            return container;
        }

        public IEnumerator LoadImageFromCacheOrDownload(RawImage targetImage, string url)
        {
            Texture2D tex;
            // A cache hit assigns the texture at once; only a miss waits on a download.
            if (PopUp.CrossPromotionModule.TextureCache.TryGetCachedEntity(url, out tex))
            {
                targetImage.texture = tex;
            }
            else
            {
                WWW www = new WWW(url);
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    targetImage.texture = www.texture;
                    PopUp.CrossPromotionModule.TextureCache.AddToCache(www.url, www.texture);
                }
                else
                {
                    Debug.LogWarning("Error while trying to download image from url: " + url + " // Error message: " + www.error);
                }
            }
            
            // Runs on both paths, so targetImage must already have a texture when the download
            // fails.
            targetImage.texture.wrapMode = TextureWrapMode.Clamp;
        }
        
        /// <summary>
        /// Open CrossPromotionMenu if not already opened
        /// </summary>
        public void _MenuButtonPressed()
        {
            // Forwards to the popup, which does nothing if this menu is already active.
            PopUp._MenuButtonPressed(this);
        }
    }
}
