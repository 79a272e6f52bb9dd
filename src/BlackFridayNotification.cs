/*
 * Shows the sale's information popup with BlackFridayManager's sale object, whose deltas were just
 * refreshed from the button. UpdateWindowData chooses the preview layout (start date and
 * countdown) while StartDeltaTime is positive, or the cashback layout with the coin count while
 * EndDeltaTime is positive. In both cases it writes the payout date. Update ticks the countdown
 * only in preview and switches layouts when it reaches zero. The payment handler closes the popup
 * and opens the payment screen.
 */
using System.Collections;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class BlackFridayNotification : AbstractNotification<BlackFridayNotificationData>
{
    public UILabel CoinsLabel;

    public UILabel ContentTextLabel;
    public UILabel CashBackTextLabel;
    BlackFridayNotificationData blackFridayData;
    public Transform CashBackTransform;
    public Transform PreviewTransform;
    public UILabel TimerLabel;
    /// <summary>
    /// Preview deadline on realtimeSinceStartup; -1 in the cashback layout and 0 before any data,
    /// and neither value runs the countdown.
    /// </summary>
    private float timer;

    public override void AddButtons(System.Collections.Generic.IEnumerable<NotificationButton> buttons)
    {
    }
    
    /// <summary>
    /// Calls the close callback, then closes without the reverse animation that InternalClose would
    /// play.
    /// </summary>
    public override void CloseInstant()
    {
        if (_onClose != null)
        {
            _onClose(this);
        }
        Manager.CloseCurrentPopup();
    }

    public void OnCickOpenPayment()
    {
        CloseInstant();
        PaymentController.Instance.Open();
    }

    public void OnClose()
    {
        CloseInstant();
    }

    protected override void AddButton(NotificationButton buttonInfo)
    {
    }

    protected override void InternalClose()
    {
        var anim = GetComponent<UIPlayAnimation>();

        if (anim != null)
        {
            _closing = true;
            anim.Play(false);
        }
        else
        {
            Manager.CloseCurrentPopup();
        }
    }

    protected override void OnCloseMessage(CloseCurrentPopupMessage msg)
    {
        Manager.CloseCurrentPopup();
    }

    protected override void ProcessData(BlackFridayNotificationData data)
    {
        blackFridayData = data;
        UpdateWindowData();
    }

    private void Update()
    {
        if (timer > 0)
        {
            var seconds = timer - Time.realtimeSinceStartup;

            if (seconds <= 0)
            {
                // This zeroes the delta on the shared sale object, so the HUD button and the
                // manager see the change too.
                blackFridayData.BlackFriday.StartDeltaTime = 0;
                UpdateWindowData();
            }
            else
            {
                TimerLabel.text = Loca.Get("black_friday_start_time")
                    .Replace("%%time%%", DateUtils.TimeStringWithoutSeconds(seconds));
            }
        }
    }

    private void UpdateWindowData()
    {
        if (blackFridayData.BlackFriday.StartDeltaTime > 0)
        {
            timer = Time.realtimeSinceStartup + blackFridayData.BlackFriday.StartDeltaTime;
            
            // For example, a StartDeltaTime of 86400 shows tomorrow's date on the local clock.
            string startTime = Loca.Get("black_friday_start_information")
                .Replace("%%date%%", DateUtils.DateOnlyString(System.DateTime.Now.AddSeconds(blackFridayData.BlackFriday.StartDeltaTime)));
            
            ContentTextLabel.text = startTime
                .Replace("%%percent%%", blackFridayData.BlackFriday.CurrentPayback() + "%");
            
            CashBackTransform.gameObject.SetActive(false);
            PreviewTransform.gameObject.SetActive(true);
        }
        else if (blackFridayData.BlackFriday.EndDeltaTime > 0)
        {
            ContentTextLabel.text = Loca.Get("black_friday_information")
                .Replace("%%percent%%", blackFridayData.BlackFriday.CurrentPayback() + "%");
            
            // Multiplies by the percentage as the HUD does, so the two numbers are the same.
            CoinsLabel.text = Mathf.FloorToInt(blackFridayData.BlackFriday.Amount * (blackFridayData.BlackFriday.CurrentPayback() / 100f)).ToString();
            CashBackTransform.gameObject.SetActive(true);
            PreviewTransform.gameObject.SetActive(false);

            // Stops Update from counting down in this layout.
            timer = -1;
        }

        // Written in every case, from StartPayDeltaTime counted from the current local time.
        CashBackTextLabel.text = Loca.Get("black_friday_cash_back_information")
            .Replace("%%date%%", DateUtils.DateOnlyString(System.DateTime.Now.AddSeconds(blackFridayData.BlackFriday.StartPayDeltaTime)));
    }
}
