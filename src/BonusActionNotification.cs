/*
 * Shows an offer popup. ProcessData converts the price with the payment controller's base exchange
 * factor, rounds it down, and writes it with the currency into two localized texts. A click hands
 * the popup to the data's delegate.
 */
using System.Collections;
using System.Globalization;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using GalsaNia.Quatatia.Payment;

public class BonusActionNotification : AbstractNotification<BonusActionNotificationData>
{
    private BonusActionNotificationData notificationData;
    public UILabel ContentLabel;
    public UILabel TextLabel;

    public override void AddButtons(System.Collections.Generic.IEnumerable<NotificationButton> buttons)
    {
    }

    public override void CloseInstant()
    {
        if (_onClose != null)
        {
            _onClose(this);
        }

        Manager.CloseCurrentPopup();
    }

    public void OnClick()
    {
        // The delegate receives the popup itself; this method does not close it.
        notificationData.ClickDelegate(this);
    }

    protected override void AddButton(NotificationButton buttonInfo)
    {
    }

    protected override void OnCloseMessage(CloseCurrentPopupMessage msg)
    {
        Manager.CloseCurrentPopup();
    }

    protected override void ProcessData(BonusActionNotificationData data)
    {
        notificationData = data;

        // For example, factor 1.5 and price 999 give floor(1498.5) = 1498.
        float price = Mathf.Floor(PaymentController.Instance.GetBaseExchangeFactor() * data.Price);
        
        TextLabel.text = Loca.Get("starter_package_content")
            .Replace("%%currency%%", PaymentController.Instance.GetCurrency())
            .Replace("%%amount%%", price.ToString(CultureInfo.InvariantCulture));

        // The [000000] and [-] around the text are NGUI colour markup that draws it in black; the
        // invariant culture keeps the number free of local formatting.
        ContentLabel.text = "[000000]" + Loca.Get("starter_package_lower_text")
            .Replace("%%currency%%", PaymentController.Instance.GetCurrency())
            .Replace("%%amount%%", price.ToString(CultureInfo.InvariantCulture)) + "[-]";
    }
}
