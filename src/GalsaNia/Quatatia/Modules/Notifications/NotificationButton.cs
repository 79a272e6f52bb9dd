/*
 * Describes one popup button by label, optional click handler and icon name, and binds itself to
 * an NGUI button through Register. A click runs the handler with the owning Notification and then
 * closes that notification. This happens directly on click or, when the button has a
 * UIPlayAnimation, after the animation finishes. Notification must be assigned before the first
 * click, since both paths call Close on it.
 */
using System.Linq;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	public class NotificationButton
	{
		private UISprite IconSprite;
		private NotificationDelegate _onClick;
		private string _label;
		private string spritename;
		protected UIButton _button;
		public INotification Notification;
		public NotificationDelegate Callback { get { return _onClick; } set { _onClick = value; } }
		
		/// <summary>
		/// All parameters are optional; with no handler, a click only closes the notification.
		/// </summary>
		public NotificationButton(string label = null, NotificationDelegate handler = null, string spriteName="")
		{
			this._onClick = handler;
			this._label = label;
            this.spritename = spriteName;
		}

        public void OnUIButtonClicked(UnityEngine.GameObject go)
        {
            this.OnClickHandler();
            this.Notification.Close();
        }

		/// <summary>
		/// Subclasses override this to pass extra data, as PriceNotificationButton does with its
		/// price.
		/// </summary>
		protected virtual void OnClickHandler()
		{
			if(this._onClick != null)
			{
				this._onClick.Invoke(this.Notification);
			}
		}

		public virtual void Register(UIButton button)
		{
            this._button = button;

            var transforms = button.gameObject.GetComponents<UnityEngine.Transform>();
			if(IconSprite != null)
			{
				if(!string.IsNullOrEmpty(spritename))
				{
					IconSprite.gameObject.SetActive(true);
					IconSprite.spriteName = spritename;
				}
				else
				{
					IconSprite.gameObject.SetActive(false);
				}
			}

			// With a click animation, reacting when the animation finishes lets it play out before
			// the popup closes.
			if(_button.GetComponent<UIPlayAnimation>() != null)
			{
                this._button.GetComponent<UIPlayAnimation>().onFinished.Add(new EventDelegate(this.OnAnimationDone));
			}
            else
            {
                UIEventListener.Get(this._button.gameObject).onClick += this.OnUIButtonClicked;
            }
			
			UILabel label = this._button.gameObject.GetComponentInChildren<UILabel>();
			
			label.text = this._label;
			
			this.Reposition();
		}

		public void Reposition()
		{
			this.RepositionGroups();			
			
			// Coroutines can't start on inactive objects, so the delayed pass runs only when the
			// button is active in the hierarchy.
			if(this._button != null && this._button.gameObject.activeInHierarchy)
			{
				this._button.StartCoroutine(this.WaitAndReposition());
			}
		}
		

		private void OnAnimationDone ()
        {
            this.OnClickHandler();
            this.Notification.Close();
        }

		/// <summary>
		/// A second pass after the frame ends lets layout groups account for sizes that changed
		/// during it, such as the new label text.
		/// </summary>
		private System.Collections.IEnumerator WaitAndReposition ()
		{
			yield return new UnityEngine.WaitForEndOfFrame ();
			this.RepositionGroups();
		}
		
		private void RepositionGroups()
		{
            // Unity's bool check also catches a destroyed button.
            if(!this._button)
                return;

			// allow repositioning of the layoutgroup
			var layoutGroups = this._button.gameObject.GetComponentsInChildren<GalsaNia.Scripts.Layout.LayoutGroup>();
			if (layoutGroups != null && layoutGroups.Count() > 0)
			{
				foreach (var layout in layoutGroups)
				{
					layout.repositionNow=true;
				}
			}
		}

        /// <summary>
        /// disables the default onclick-listener of this buttun
        /// </summary>
        public void Deregister()
        {
            // Only the click listener is removed; an animation callback added by Register stays
            // attached.
            if(this._button && this._button.gameObject != null)
            {
                UIEventListener.Get(this._button.gameObject).onClick -= this.OnUIButtonClicked;
            }
        }

        public void Show()
        {
            if(this._button != null)
            {
                this._button.gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            if(this._button != null)
            {
                this._button.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Receives the notification that owns the clicked button.
        /// </summary>
        public delegate void NotificationDelegate(INotification notification);
	}
}
