/*
 * Game tab of the popup: it requests the game list for the current platform, language and game ID,
 * then creates one container per game. Each container gets an image, text, store link and a start
 * or download button. Cell sizes switch with orientation.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvario.Languages;

namespace Alvario.Modules.CrossPromotion
{
    public class GamesMenu : CrossPromotionMenu
    {
        protected GameDescriptionList gameDescriptionList = new GameDescriptionList();

        private void Awake()
        {
            LandscapeCellSize = new Vector2(260, 260);
            PortraitCellSize = new Vector2(210, 210);
        }

        public override void BuildUrlForJsonData()
        {
            // For example, Android with a German system gives the base URL plus
            // "crosspromo?os=android&lang=de&pure_game=82"; ServerUrl must end with "/".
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
                // Every other platform, the editor included, requests the Android list.
                default:
                    URL += "android";
                    break;
            }
            URL += "&lang=";
            URL += LanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower();
            URL += "&pure_game=";
            URL += PopUp.CrossPromotionModule.GameID;

            StartCoroutine(DownloadJsonData(this, gameDescriptionList, URL));
        }

        /// <summary>
        /// Reads the gameDescriptionList field rather than the parameter; both are the same object
        /// because BuildUrlForJsonData passes the field to DownloadJsonData.
        /// </summary>
        public override void ApplyJsonData(JsonDataList list)
        {
            //Destroy previous containers
            foreach (Transform child in GridGO.transform)
            {
                // Destroy takes effect at the end of the frame, so old cells remain in the grid
                // while the new ones are spawned.
                Destroy(child.gameObject);
            }

            //Setup new containers
            for (int i = 0; i < gameDescriptionList.Items.Count; i++)
            {
                GameContainer container = SpawnContainer().GetComponent<GameContainer>();

                if (gameDescriptionList.Items[i].images.Count > 0)
                {
                    // Always the first image of the game.
                    int random = 0;
                    StartCoroutine(LoadImageFromCacheOrDownload(container.ImageCom, gameDescriptionList.Items[i].images[random].link_img));
                }
                container.DescriptionTextString = gameDescriptionList.Items[i].text;
                container.StoreURL = gameDescriptionList.Items[i].link_url;
                container.GameIdentifier = gameDescriptionList.Items[i].identifier;
                // Requires a WhatsUpPlugin on the module's GameObject to decide between the start
                // and download buttons.
                container.SetButtonType(PopUp.CrossPromotionModule.GetComponent<WhatsUpPlugin>().IsAppInstalled(gameDescriptionList.Items[i].identifier));
            }

            // Clearing the flag lets the next UpdateContent fetch again.
            Refreshing = false;
        }

        public override void UpdateContainerLayout(bool orientationIsLandscape)
        {
            // Grids without a GridLayoutGroup keep their layout.
            if (GridGO.GetComponent<GridLayoutGroup>() != null)
            {
                GridGO.GetComponent<GridLayoutGroup>().cellSize = orientationIsLandscape ? LandscapeCellSize : PortraitCellSize;
            }
        }
    }
}
