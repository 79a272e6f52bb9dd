/*
 * Entry point for the cross-promotion feature. On Awake it loads and cleans the texture cache of a
 * sibling TextureCache component. OpenCrossPromotion raises its event, makes sure an EventSystem
 * exists, and creates the popup once, opening its first menu. CloseCrossPromotion raises its event
 * and destroys the popup, so the next open builds a new one.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Alvario.Modules.Core;
using Alvario.Cache;

namespace Alvario.Modules.CrossPromotion
{
    public class CrossPromotionModule : MonoBehaviour, ICrossPromotionModule, IModule
    {
        [SerializeField]
        protected GameObject EventSystemPrefab;
        [SerializeField]
        protected GameObject PopUpPrefab;
        public GameObject PopUpGO { get; set; }
        public CrossPromotionPopUp PopUp
        {
            // Looks the component up on every access, so it works only while PopUpGO exists.
            get { return PopUpGO.GetComponent<CrossPromotionPopUp>(); }
        }
        /// <summary>
        /// Base url of the cross-promotion lists (config key crosspromo/baseurl, ending in "/").
        /// </summary>
        public static string ServerUrl;
        public int UserID = 1000034;
        /// <summary>
        /// Sent as the pure_game parameter in GamesMenu's request URL; SetGameID replaces it.
        /// </summary>
        public int GameID = 82;


        public TextureCache TextureCache { get; set; }

        private void Awake()
        {
            InitializeCache();
        }

        public void InitializeCache()
        {
            // Requires a TextureCache on the same GameObject; LoadCache must precede CleanUpCache,
            // which works on the loaded index.
            TextureCache = GetComponent<TextureCache>();
            TextureCache.LoadCache("CPT1531");
            TextureCache.CleanUpCache();
        }
        
        #region Module Implementation
        
        public event Action OnOpenCrossPromotion;    
        public event Action OnCloseCrossPromotion;
        
        public void OnRegister()
        {

        }

        public void OnGameInitialized()
        {

        }

        public void Dispose()
        {
            
        }

        public void OpenCrossPromotion()
        {
            if (OnOpenCrossPromotion != null)
            {
                OnOpenCrossPromotion();
            }

            // UI input needs an EventSystem, so one is created only if the scene has none.
            if (FindObjectsOfType<EventSystem>().Length == 0)
            {
                var eventSystemGO = (GameObject)Instantiate(EventSystemPrefab, transform);
                eventSystemGO.transform.localScale = Vector3.one;
            }

            if (PopUpGO == null)
            {
                PopUpGO = (GameObject)Instantiate(PopUpPrefab, transform);
                PopUpGO.transform.localScale = Vector3.one;
                // Set before opening a menu, because the menus read PopUp.CrossPromotionModule
                // when they build their URL.
                PopUp.CrossPromotionModule = this;
                if (PopUp.MenuList.Count > 0)
                {
                    // Resetting to -1 makes the first menu differ from the active index, so
                    // _MenuButtonPressed activates it and starts its download.
                    PopUp.ActiveMenuID = -1;
                    PopUp._MenuButtonPressed(PopUp.MenuList[0]);
                }
            }
        }

        public void CloseCrossPromotion()
        {
            if (OnCloseCrossPromotion != null)
            {
                OnCloseCrossPromotion();
            }

            // The popup object is destroyed rather than hidden; menus, their stored lists and
            // cooldowns go with it.
            Destroy(PopUpGO);
        }

        public virtual void SetUserID(int userID)
        {
            UserID = userID;
        }

        public virtual void SetGameID(int gameID)
        {
            GameID = gameID;
        }

        #endregion
    }
}
