using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Payment;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Data of the standard popup: title, text, an icon or card image, an optional price and extra
	/// value lines.
	/// </summary>
	public class StandardNotificationData : INotificationData
	{
		#region INotificationData

		public string Title { get; set; }

		public string Content { get; set; }

		public PopupPriority Priority { get; set; }

		public bool ShowInForeignPark { get; set; }

		/// <summary>
		/// Standard popups (confirmations, balance and payment answers) are mostly asked for from
		/// the open window, so they show over it.
		/// </summary>
		public virtual bool ShowWhenWindowOpen
		{
			get { return true; }
		}

		public int Delay { get; set; }

		#endregion

		#region Display

		/// <summary>
		/// Sprite name of the icon; empty hides it.
		/// </summary>
		public string Icon { get; set; }

		public Vector2 IconOffset { get; set; }

		public int FixedImageHeight { get; set; }

		public float FixedImageAspect { get; set; }

		public NGUIText.Alignment Alignment { get; set; }

		/// <summary>
		/// Card shown instead of the icon.
		/// </summary>
		public ICard Card { get; set; }

		public IPrice Price { get; set; }

		public IPrice ExchangePrice { get; set; }

		public List<PopupDisplayData> AdditionalData { get; set; }

		#endregion

		/// <summary>
		/// Id of the backend notification the popup shows, if any.
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// Runs when the popup closes, whichever way.
		/// </summary>
		public NotificationDelegate OnClose { get; set; }
	}
}
