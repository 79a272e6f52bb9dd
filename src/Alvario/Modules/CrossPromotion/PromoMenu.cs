/*
 * Fills a scrollable grid with promotion containers for other games and tracks which promoted
 * games the user has installed. BuildUrlForJsonData starts two downloads into the
 * gameDescriptionList and descriptionTextList fields, and ApplyJsonData handles each finished
 * list: the game list rebuilds the grid, and the text list sets the welcome text. Per-game state
 * lives in PlayerPrefs under each game's identifier as a SHA-1 hex marker. When the app resumes,
 * CheckForInstalledGamesFromPromo finds entries holding the marker without the "downloaded" suffix
 * and, if the game is now installed, registers the install with the server. It then stores the
 * "downloaded" marker and reloads, which removes that game from the grid.
 */
using TMPro;
using System;
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.UI;
using TMPro.Examples;
using Alvario.Languages;

namespace Alvario.Modules.CrossPromotion
{
    public class PromoMenu : CrossPromotionMenu
    {
        /// <summary>
        /// The object assigned in the Inspector must carry a TextMeshProUGUI, because ApplyJsonData
        /// reads that component without a null check.
        /// </summary>
        [SerializeField]
        protected GameObject PromoDescriptionTextGO;

        /// <summary>
        /// ApplyJsonData tells the two downloads apart by reference equality against these fields,
        /// so they must keep the same instances.
        /// </summary>
        protected GameDescriptionList gameDescriptionList = new GameDescriptionList();
        protected DescriptionTextList descriptionTextList = new DescriptionTextList();
        /// <summary>
        /// This key is appended to every hash input, so changing it breaks every marker already
        /// stored, and games already marked as downloaded would show again.
        /// </summary>
        protected string secretHashKey = "YOUR_SECRET_HASH_KEY";

        /// <summary>
        /// Runs only on resume (pauseStatus false) and only once PopUp is set, for example when the
        /// user comes back after visiting a store page.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (PopUp != null && (pauseStatus == false))
            {
                StartCoroutine(CheckForInstalledGamesFromPromo());
            }
        }

        void Awake()
        {
            // These sizes are chosen by UpdateContainerLayout according to the screen orientation.
            LandscapeCellSize = new Vector2(260, 260);
            PortraitCellSize = new Vector2(210, 210);
        }

        public override void BuildUrlForJsonData()
        {
            // For example, with GameID 7 on an iPhone this builds ServerUrl +
            // "crosspromo?os=ios&lang=<code>&pure_game=7".
            URL = CrossPromotionModule.ServerUrl + "crosspromo";

            URL += "?os=";
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    URL += "android";
                    break;
                case RuntimePlatform.IPhonePlayer:
                    URL += "ios";
                    break;
                case RuntimePlatform.WindowsPlayer:
                    URL += "windows";
                    break;
                // Any other platform, including the editor, requests the Android list.
                default:
                    URL += "android";
                    break;
            }

            URL += "&lang=";
            URL += LanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower();

            URL += "&pure_game=";
            URL += PopUp.CrossPromotionModule.GameID.ToString();

            // Strings are immutable, so reassigning URL below does not change the address this
            // coroutine already received.
            StartCoroutine(DownloadJsonData(this, gameDescriptionList, URL));

            // The text request puts the language in the path instead of the query, giving
            // ServerUrl + "<code>/crosspromo?mode=lang".
            URL = CrossPromotionModule.ServerUrl;
            URL += LanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower();
            URL += "/crosspromo?mode=lang";

            StartCoroutine(DownloadJsonData(this, descriptionTextList, URL));
        }

        /// <summary>
        /// Handles one finished list, identified by reference, and clears Refreshing after either
        /// list.
        /// </summary>
        public override void ApplyJsonData(JsonDataList list)
        {
            if (list == gameDescriptionList)
            {
                // Removes the old containers first, so a reload does not add duplicates.
                foreach (Transform GridGOChild in GridGO.transform)
                {
                    Destroy(GridGOChild.gameObject);
                }

                for (int i = 0; i < gameDescriptionList.Items.Count; i++)
                {
                    if (gameDescriptionList.Items[i].crosspromotion_active)
                    {
                        SHA1 sha1 = new SHA1Managed();
                        // Lowercase 40-character hex SHA-1 of UserID, GameID, item id, key and
                        // "downloaded", joined together. For example, UserID 5, GameID 7 and id 12
                        // hash the string "5712" + key + "downloaded".
                        string downloadedHash = System.BitConverter.ToString(sha1.ComputeHash(System.Text.Encoding.ASCII.GetBytes(PopUp.CrossPromotionModule.UserID.ToString() + PopUp.CrossPromotionModule.GameID.ToString() + gameDescriptionList.Items[i].id.ToString() + secretHashKey + "downloaded"))).Replace("-", string.Empty).ToLower();
                        // The game is shown unless its stored marker equals the downloaded hash
                        // exactly, so a missing entry, a pending marker or any other value still
                        // shows it.
                        if ((!PlayerPrefs.HasKey(gameDescriptionList.Items[i].identifier)) || (PlayerPrefs.GetString(gameDescriptionList.Items[i].identifier) != downloadedHash))
                        {
                            PromoContainer PromoCon = SpawnContainer().GetComponent<PromoContainer>();
                            if (gameDescriptionList.Items[i].images.Count > 0)
                            {
                                int ImageArrayStart = 0;
                                // Only the first image of the item is loaded.
                                StartCoroutine(LoadImageFromCacheOrDownload(PromoCon.ImageCom, gameDescriptionList.Items[i].images[ImageArrayStart].link_img));
                            }

                            PromoCon.DescriptionTextString = gameDescriptionList.Items[i].text;
                            PromoCon.StoreURL = gameDescriptionList.Items[i].link_url;
                            PromoCon.GameIdentifier = gameDescriptionList.Items[i].identifier;
                            // The button type depends on whether the target app is already
                            // installed on the device.
                            PromoCon.SetButtonType(PopUp.CrossPromotionModule.GetComponent<WhatsUpPlugin>().IsAppInstalled(gameDescriptionList.Items[i].identifier));

                            PromoCon.BanderoleRewardAmountText = gameDescriptionList.Items[i].crosspromotion_reward;
                            StartCoroutine(LoadImageFromCacheOrDownload(PromoCon.BanderoleImageCom, gameDescriptionList.Items[i].crosspromotion_currency));

                            PromoCon.PureGameID = gameDescriptionList.Items[i].id;

                            PromoCon.PromoMenu = this;
                        }
                    }
                }
            }
            else if (list == descriptionTextList)
            {
                // The list must hold at least one item, and only the first item's welcome text is
                // used.
                PromoDescriptionTextGO.GetComponent<TextMeshProUGUI>().text = descriptionTextList.Items[0].crosspromo_welcome;
            }

            Refreshing = false;
        }

        public override void UpdateContainerLayout(bool orientationIsLandscape)
        {
            if (GridGO.GetComponent<GridLayoutGroup>() != null)
            {
                GridGO.GetComponent<GridLayoutGroup>().cellSize = orientationIsLandscape ? LandscapeCellSize : PortraitCellSize;
            }
        }

        /// <summary>
        /// Scans every item and registers the ones holding a pending marker whose game is now
        /// installed, waiting for one request to finish before moving to the next.
        /// </summary>
        public IEnumerator CheckForInstalledGamesFromPromo()
        {
            for (int i = 0; i < gameDescriptionList.Items.Count; i++)
            {
                SHA1 sha1 = new SHA1Managed();
                // The pending marker is the same hash input without the "downloaded" suffix.
                string downloadingHash = System.BitConverter.ToString(sha1.ComputeHash(System.Text.Encoding.ASCII.GetBytes(PopUp.CrossPromotionModule.UserID + PopUp.CrossPromotionModule.GameID + gameDescriptionList.Items[i].id + secretHashKey))).Replace("-", string.Empty).ToLower();
                if (PlayerPrefs.HasKey(gameDescriptionList.Items[i].identifier) && (PlayerPrefs.GetString(gameDescriptionList.Items[i].identifier) == downloadingHash))
                {
                    Debug.LogWarning("hash: " + downloadingHash);
                    // Nothing is sent while the game is still not installed, so the marker stays
                    // pending and the check repeats on the next resume.
                    if (PopUp.CrossPromotionModule.GetComponent<WhatsUpPlugin>().IsAppInstalled(gameDescriptionList.Items[i].identifier))
                    {
                        WWWForm form = new WWWForm();
                        form.AddField("mode", "registerinstall");
                        form.AddField("userId", PopUp.CrossPromotionModule.UserID);
                        form.AddField("gameId", PopUp.CrossPromotionModule.GameID);
                        form.AddField("targetId", gameDescriptionList.Items[i].id);

                        Debug.LogWarning(PopUp.CrossPromotionModule.UserID);
                        Debug.LogWarning(PopUp.CrossPromotionModule.GameID);
                        Debug.LogWarning(gameDescriptionList.Items[i].id);
                        Debug.LogWarning("hash: " + System.BitConverter.ToString(sha1.ComputeHash(System.Text.Encoding.ASCII.GetBytes(PopUp.CrossPromotionModule.UserID.ToString() + PopUp.CrossPromotionModule.GameID.ToString() + gameDescriptionList.Items[i].id.ToString() + secretHashKey))).Replace("-", string.Empty).ToLower());

                        // The hash field is the pending marker value, built from the stringified
                        // ids and the key.
                        form.AddField("hash", System.BitConverter.ToString(sha1.ComputeHash(System.Text.Encoding.ASCII.GetBytes(PopUp.CrossPromotionModule.UserID.ToString() + PopUp.CrossPromotionModule.GameID.ToString() + gameDescriptionList.Items[i].id.ToString() + secretHashKey))).Replace("-", string.Empty).ToLower());

                        WWW postRequest = new WWW(CrossPromotionModule.ServerUrl + "crosspromo", form);
                        yield return postRequest;

                        Debug.Log("answer: " + postRequest.text);

                        // The response must match one of these two strings exactly. Any other
                        // reply leaves the marker pending.
                        if ((postRequest.text == "{\"status\":\"OK\"}") || (postRequest.text == "{\"status\":\"ALREADY_INSTALLED\"}"))
                        {
                            // Switching to the downloaded marker hides this game in ApplyJsonData
                            // and stops this loop from matching it again.
                            PlayerPrefs.SetString(gameDescriptionList.Items[i].identifier, System.BitConverter.ToString(sha1.ComputeHash(System.Text.Encoding.ASCII.GetBytes(PopUp.CrossPromotionModule.UserID.ToString() + PopUp.CrossPromotionModule.GameID.ToString() + gameDescriptionList.Items[i].id.ToString() + secretHashKey + "downloaded"))).Replace("-", string.Empty).ToLower());
                            PlayerPrefs.Save();

                            gameDescriptionList.Json = string.Empty;
                            // Downloads both lists again, so the grid is rebuilt without the newly
                            // registered game.
                            BuildUrlForJsonData();
                        }
                    }
                }
            }
        }
    }
}
