/*
 * One grid cell for a promoted game. It shows the image and text, and either a start button or a
 * download button depending on whether the game is installed. Start launches the game by
 * identifier through a WhatsUpPlugin on the same GameObject, and download opens StoreURL.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.Modules.CrossPromotion
{
    public class GameContainer : MonoBehaviour {

        public enum ButtonType
        {
            start,
            download
        }

        [SerializeField]
        protected RawImage imageCom;
        public RawImage ImageCom
        {
            get { return imageCom; }
        }

        public GameObject TextGO;
        protected string descriptionTextString;
        /// <summary>
        /// Writes straight into the TextMeshProUGUI on TextGO, which must have one.
        /// </summary>
        public string DescriptionTextString
        {
            set
            {
                descriptionTextString = value;
                TextGO.GetComponent<TextMeshProUGUI>().text = descriptionTextString;
            }
        }
        public void SetText(string textString)
        {
            DescriptionTextString = textString;
        }

        public GameObject StartGameButtonGO;
        public GameObject DownloadGameButtonGO;

        protected string storeURL = string.Empty;
        public string StoreURL
        {
            get { return storeURL; }
            set { storeURL = value; }
        }

        /// <summary>
        /// Exactly one of the two buttons is shown at a time.
        /// </summary>
        public void SetButtonType(bool installed)
        {
            StartGameButtonGO.SetActive(installed);
            DownloadGameButtonGO.SetActive(!installed);
        }

        public void SetURL(string url)
        {
            StoreURL = url;
        }

        public string GameIdentifier { get; set; }

        public void _DownloadButtonPressed()
        {
            OpenStorePage();
        }
        
        public void _StartButtonPressed()
        {
            // Requires a WhatsUpPlugin component on this GameObject.
            GetComponent<WhatsUpPlugin>().LaunchApp(GameIdentifier);
        }

        public void OpenStorePage()
        {
            Application.OpenURL(StoreURL);
        }
    }
}
