/*
 * Turns backend news and advert notifications into popup configurations and carries out advert
 * link targets. The constructor registers HandleNews for types 181 and 182 and HandleAdvert for
 * type 183 with the backend notification manager. Each handler copies the notification's
 * parameters into a NewsNotificationData for NewsPopup or AdvertPopup. The popups call
 * MessageFetched to mark a notification as fetched, and AdvertPopup calls OpenAdvertPopup with its
 * target string.
 */
using System;

using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Services;

using UnityEngine;

public class NewsManager : InitializableService
{
    private readonly IBackendNotificationManager notificationManager;
	#region Creating Engine

	public NewsManager(IMessageBus messageBus) : base(messageBus) {
        notificationManager = ServiceLocator.Instance.GetService<IBackendNotificationManager>();

        // The handlers are registered in the constructor, so they take effect when this service is
        // created rather than in InitializeSelf.
        notificationManager.AddNotificationHandler(181, HandleNews);
        notificationManager.AddNotificationHandler(182, HandleNews);
        notificationManager.AddNotificationHandler(183, HandleAdvert);
    }
	public override InitPriority Priority { get { return InitPriority.MEDIUM; } }
	#endregion	

	#region Public Functions

    public void MessageFetched(int id)
    { 
        notificationManager.SetNotificationFetched(id);
    }

	#endregion

	#region Application Function Overrides
    

	protected override void DeInitializeSelf() {
		
	}
    //-------------------------------------------------------------------------
	protected override void InitializeSelf() { }
    //-------------------------------------------------------------------------
    public void OpenAdvertPopup(string targetString) {
        string[] parts = targetString.Split('/');
        string type = parts[0];

        switch (type) {
            case "ShopWindow":
                // A ShopWindow target needs two integer parts after the name; int.Parse throws
                // FormatException on non-numeric text.
                CardType cardType = (CardType)int.Parse(parts[1]);
                BaseWindowAction action = new ShopWindowAction() { Filter = new CardFilter(cardType, int.Parse(parts[2])) };
                // The shop is shown in RessourcesUsable mode, with the filter passed as its window
                // action.
                _bus.Publish<Navigate>(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action, true));
                break;
            case "Payment":
                PaymentController.Instance.Open();
                break;                
            case "http:":
            case "https:":
                Application.OpenURL(targetString);
                break;
        }
    }
    #endregion

	#region Handlers

	NotificationConfig HandleNews(VOBackendNotification notification) {
        int cardId;
        // A null card_id passes null to TryParse, which leaves cardId at 0; NewsPopup shows a card
        // preview only for ids above 0.
        int.TryParse(notification.Params["card_id"] != null ? notification.Params["card_id"].ToString() : null, out cardId);

        // Type 181 news shows the close button and type 182 does not. A non-null, non-empty
        // payment_url sets OpenPayment, which changes the popup's button label and makes OK open
        // payment.
        NotificationConfig config = new NotificationConfig(
           typeof(NewsPopup),
           new NotificationButton[] { 
                new NotificationButton(Loca.Get("popup_friend_cardselect_button_close")) {
                Callback = null }},

                new NewsNotificationData() { 
                    Title = notification.Params["title"].ToString(),
                    Content = notification.Params["body"].ToString(),
                    BackgroundUrl = notification.Params["background"].ToString(),
                    OpenPayment = notification.Params["payment_url"] != null && !string.IsNullOrEmpty(notification.Params["payment_url"].ToString()),
                    ShowInForeignPark = true,
                    Priority = PopupPriority.PRIORITY_EXTERNAL,
                    ShowCloseButton = notification.Type == 181,
                    NotificationId = notification.Id,
                    CardId = cardId
                });
        return config;
    }
    //-------------------------------------------------------------------------
    private NotificationConfig HandleAdvert(VOBackendNotification notification) {
        // Adverts carry image URLs, a link target and a background color instead of a card.
        // ShowCloseButton is true when the type is 183, the one type this handler is registered
        // for.
        NotificationConfig config = new NotificationConfig(
            typeof(AdvertPopup),
            new NotificationButton[] { 
                new NotificationButton(Loca.Get("popup_friend_cardselect_button_close")) {
                Callback = null }},

                new NewsNotificationData() { 
                    Title = notification.Params["title"].ToString(),
                    Content = notification.Params["body"].ToString(),
                    BackgroundUrl = notification.Params["advert_background"].ToString(),
                    ButtonUrl = notification.Params["advert_button"].ToString(),
                    TargetWindow = notification.Params["advert_linktarget"].ToString(),
                    ColorValue = notification.Params["advert_bgcolor"].ToString(),
                    ShowInForeignPark = true,
                    Priority = PopupPriority.PRIORITY_EMAIL_REMINDER,
                    ShowCloseButton = notification.Type == 183,
                    NotificationId = notification.Id
                });
        return config;
    }
    #endregion
}
