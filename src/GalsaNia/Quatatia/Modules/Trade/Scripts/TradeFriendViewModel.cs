using GalsaNia.Core.DataBinding;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
    /// <summary>
    /// Trade friend view model.
    /// </summary>
    public class TradeFriendViewModel : ViewModelBehavior
    {
        /// <summary>
        /// The 'occupied' GameObject.
        /// </summary>
        public GameObject Occupied;

        /// <summary>
        /// The name of the friend.
        /// </summary>
        public UILabel Name;

        /// <summary>
        /// The level of the friend.
        /// </summary>
        public UILabel Level;

        /// <summary>
        /// The toggle button.
        /// </summary>
        public UIToggle Toggle;

        /// <summary>
        /// The trade icon on the sprite.
        /// </summary>
        public UISprite TradeIcon;

        /// <summary>
        /// The active overlay.
        /// </summary>
        public GameObject ActiveOverlay;

        /// <summary>
        /// The level base object.
        /// </summary>
        public GameObject LevelBase;

        /// <summary>
        /// Store the friend object.
        /// </summary>
        private Buddy _friend;

        /// <summary>
        /// Gets or sets the friend.
        /// </summary>
        /// <value>The friend.</value>
        public Buddy Friend
        {
            get { return this._friend; }
            // Setting the friend redraws the view at once, so assigning null switches it to the
            // "any partner" layout.
            set { this._friend = value; this.Refresh(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="GalsaNia.Quatatia.Modules.Trade.Scripts.TradeFriendViewModel"/> is toggled.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        public bool Selected
        {
            get
            {
                // Selection state lives only in the toggle, so the toggle must be assigned before
                // this is read or written.
                return this.Toggle.value;
            }
            set
            {
                this.Toggle.value = value;
            }
        }

        /// <summary>
        /// Refresh this instance.
        /// </summary>
        protected virtual void Refresh()
        {
            if (this.Friend != null)
            {
                this.LevelBase.SetActive(true);
                this.Name.text = this.Friend.Name;
                this.Level.text = this.Friend.Level.ToString();
                // A friend who cannot trade gets a half-transparent icon and no toggle, so they
                // cannot be picked.
                this.TradeIcon.alpha = this.Friend.TradingPossible ? 1.0f : 0.5f;
                this.Toggle.gameObject.SetActive(this.Friend.TradingPossible);
                this.ActiveOverlay.SetActive(this.Friend.TradingPossible);
            }
            else
            {
                // A null friend stands for "any partner". The level is hidden and the overlay
                // stays active.
                this.Name.text = Loca.Get("trade_partner_any");
                this.LevelBase.SetActive(false);
                this.ActiveOverlay.SetActive(true);
            }
        }
    }
}
