/*
 * Hosts the cross-promotion menus and switches between them. Awake creates one button per prefab,
 * moves the menu found inside each one under menusPanel and registers it. Update adjusts the
 * layout when the orientation changes and counts down each menu's refresh cooldown.
 * _MenuButtonPressed activates one menu and starts its content update, and UpdateLoadingCircle
 * shows download progress.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.Modules.CrossPromotion
{
    public class CrossPromotionPopUp : MonoBehaviour
    {
        public GameObject menusPanel;
        public GameObject menuButtonsPanel;
        public GameObject HorizontalCenterPanel;

        public int PreviousMenuID;

        public GameObject LoadingCircleBackgroundGO;
        public GameObject LoadingCircleRelativeTextGO;
        public GameObject LoadingCircleAbsoluteTextGO;

        public CrossPromotionModule CrossPromotionModule { get; set; }
        [SerializeField] protected List<CrossPromotionMenu> menuList = new List<CrossPromotionMenu>();
        public List<CrossPromotionMenu> MenuList
        {
            get { return menuList; }
            set { menuList = value; }
        }
        /// <summary>
        /// Reference resolutions for the CanvasScaler, chosen in UpdateLayout.
        /// </summary>
        protected Vector2 landscapeCanvasSize = new Vector2(800, 600);
        protected Vector2 portraitCanvasSize = new Vector2(600, 800);

        protected Vector2 landscapeHorizontalCenterPanelSize = new Vector2(800, 0);
        protected Vector2 portraitHorizontalCenterPanelSize = new Vector2(450, 0);

        public List<GameObject> MenuButtonPrefabList = new List<GameObject>();

        /// <summary>
        /// Index into MenuList; -1 means no menu is active.
        /// </summary>
        public int ActiveMenuID = -1;
        
        private void Awake()
        {
            foreach (var buttonPrefab in MenuButtonPrefabList)
            {
                GameObject buttonGO = (GameObject)Instantiate(buttonPrefab, menuButtonsPanel.transform);
                buttonGO.transform.localScale = Vector3.one;
                // Each button prefab must contain a CrossPromotionMenu; GetComponentInChildren
                // also searches the button object itself.
                GameObject menuGO = buttonGO.GetComponentInChildren<CrossPromotionMenu>().gameObject;
                menuGO.transform.SetParent(menusPanel.transform);
                menuGO.GetComponent<CrossPromotionMenu>().PopUp = this;
                // Appended after any menus already serialized in menuList, so those come first in
                // MenuList.
                MenuList.Add(menuGO.GetComponent<CrossPromotionMenu>());
            }
        }

        private void Update()
        {
            if (OrientationHelper.HasOrientationChanged())
            {
                UpdateLayout();
            }

            foreach (var menu in MenuList)
            {
                if (menu.SecondsUntilRefresh > 0)
                {
                    // The count can go slightly below zero; DownloadJsonData treats any value at
                    // or below zero as expired.
                    menu.SecondsUntilRefresh -= Time.deltaTime;
                }
            }
        }

        public void UpdateLayout()
        {
            // If the helper reports neither landscape nor portrait, nothing changes.
            if (OrientationHelper.IsLandscape)
            {
                GetComponent<CanvasScaler>().referenceResolution = landscapeCanvasSize;
                HorizontalCenterPanel.GetComponent<RectTransform>().sizeDelta = landscapeHorizontalCenterPanelSize;

                foreach (CrossPromotionMenu menu in MenuList)
                {
                    menu.UpdateContainerLayout(true);
                }
            }
            else if (OrientationHelper.IsPortrait)
            {
                GetComponent<CanvasScaler>().referenceResolution = portraitCanvasSize;
                HorizontalCenterPanel.GetComponent<RectTransform>().sizeDelta = portraitHorizontalCenterPanelSize;

                foreach (CrossPromotionMenu menu in MenuList)
                {
                    menu.UpdateContainerLayout(false);
                }
            }
        }

        public void _AlvarioButtonPressed()
        {
            UpdateLayout();
        }

        public void _CloseButtonPressed()
        {
            CrossPromotionModule.CloseCrossPromotion();
        }
        
        public void _MenuButtonPressed(CrossPromotionMenu newMenu)
        {
            // A menu that is already active is ignored.
            if (ActiveMenuID != MenuList.IndexOf(newMenu))
            {
                PreviousMenuID = ActiveMenuID;
                // The previous menu loses its Refreshing flag so a later UpdateContent on it is
                // not blocked, and is marked so that returning within the cooldown reapplies its
                // stored list.
                if (PreviousMenuID >= 0 && PreviousMenuID < MenuList.Count && MenuList[PreviousMenuID].Refreshing)
                {
                    MenuList[PreviousMenuID].MenuChangedWhileRefreshing = true;
                    MenuList[PreviousMenuID].Refreshing = false;
                }

                ActiveMenuID = MenuList.IndexOf(newMenu);
                // A menu not in MenuList gives index -1: every menu is then hidden and no content
                // is loaded.
                foreach (CrossPromotionMenu menu in menuList)
                {
                    if (menu == newMenu)
                    {
                        menu.SetMenuActive(true);
                    }
                    else
                    {
                        menu.SetMenuActive(false);
                    }
                }
                if (ActiveMenuID >= 0 && ActiveMenuID < MenuList.Count)
                {
                    UpdateLayout();
                    // UpdateContent runs before Refreshing is set, because it starts a download
                    // only while Refreshing is false.
                    MenuList[ActiveMenuID].UpdateContent();
                    MenuList[ActiveMenuID].Refreshing = true;
                }
            }
        }

        public void UpdateLoadingCircle(float percent, int bytesDownloaded)
        {
            // Only 0 and 1 toggle the background; values in between leave its visibility alone.
            if (percent <= 0)
            {
                LoadingCircleBackgroundGO.SetActive(true);
            }
            else if (percent >= 1)
            {
                LoadingCircleBackgroundGO.SetActive(false);
            }
            LoadingCircleBackgroundGO.GetComponent<Image>().fillAmount = percent;

            // The percentage is not rounded, so 0.255 shows as "25.5%".
            LoadingCircleRelativeTextGO.GetComponent<TextMeshProUGUI>().text = (percent * 100) + "%";

            // Estimates the total from the fraction so far: 250000 bytes at 0.25 gives 1000000,
            // shown as "250KB / 1MB"; at 0 percent the total shows as 0.
            int totalBytes = percent > 0 ? (int)(bytesDownloaded / percent) : 0;
            LoadingCircleAbsoluteTextGO.GetComponent<TextMeshProUGUI>().text = GetBytesWithMagnitude(bytesDownloaded) + " / " + GetBytesWithMagnitude(totalBytes);
        }

        /// <summary>
        /// Uses decimal steps of 1000 and rounds to whole units: 999 gives "999Byte", 1000 gives
        /// "1KB", and 1499999 gives "1MB".
        /// </summary>
        public string GetBytesWithMagnitude(int bytes)
        {
            if (bytes < 1000)
            {
                return bytes + "Byte";
            }
            if (bytes < 1000000)
            {
                return Mathf.Round(bytes / 1000f) + "KB";
            }
            return Mathf.Round(bytes / 1000000f) + "MB";
        }
    }
}
