/*
 * Sends a shop receipt to a payment server as a form POST carrying an MD5 hash, then reacts to the
 * server's text reply. PaymentRequest is a coroutine and only runs when started with
 * StartCoroutine. It waits for the reply and passes the text to PaymentCallback only when there is
 * no network error. PaymentCallback always clears the controller's pending state first. An exact
 * "ok" then refreshes the balance, publishes a success message and sets the notification timer,
 * while any other reply shows an error popup.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;

using GalsaNia.Quatatia.Helper;

using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;

using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;

using UnityEngine;

using Logger = GalsaNia.Core.Utils.Logger;

public class PaymentCommunication : MonoBehaviour
{
    /// <summary>
    /// Mixed into the hash input in PaymentRequest but never added as a form field.
    /// </summary>
    private const string SecretKey = "SECRET_KEY_PLACEHOLDER";

    public static PaymentCommunication Instance { get; private set; }

    private string PaymentUrl
    {
        get
        {
            return "https://www.payment.example/mobile/mobilepay.php";
        }
    }

    public IEnumerator PaymentRequest(int userId, int gameId, string country, int server, int payArtId, string packageId, string shopReceipt)
    {
        // Sixteen random characters, appended to the hash input and also sent as receipt_id, so
        // each request hashes a different string.
        var receiptId = StringUtils.GetRandomString(16);

        // Values are joined with no separator, in this exact order. For example, userId 12
        // followed by gameId 3 adds "123". Changing the order or any value changes the hash.
        var hashBase  = "HASH_SALT_PLACEHOLDER" + SecretKey + userId + gameId + country + server + payArtId + packageId + receiptId;

        var md5 = new MD5CryptoServiceProvider();
        // The 16 hash bytes become 32 lowercase hex characters on the next line, e.g. bytes 0xAB
        // 0x01 give "AB-01", then "ab01".
        var hashArray = md5.ComputeHash(Encoding.UTF8.GetBytes(hashBase));

        // Bytes to string
        var hash = BitConverter.ToString(hashArray).Replace("-", string.Empty).ToLower();

        var form = new WWWForm();
        form.AddField("user", userId);
        form.AddField("game", gameId);
        form.AddField("land", country);
        form.AddField("server", server);
        form.AddField("payart", payArtId);
        form.AddField("packid", packageId);
        form.AddField("hash", hash);
        // The shop receipt is sent but is not part of the hash input.
        form.AddField("request", shopReceipt);
        form.AddField("receipt_id", receiptId);

        var www = new WWW(this.PaymentUrl, form);

        // Suspends the coroutine until the WWW request has finished.
        yield return www;

        // In debug mode the whole encoded form is logged, including the hash and receipt.
        if (PaymentController.Instance.DebugMode)
        {
            ServiceLocator.Instance.GetService<ErrorLogger>().LogError(LogType.Warning, www.url + " | " + Encoding.UTF8.GetString(form.data), string.Empty);
        }

        // On a network error only a debug log happens: PaymentCallback is skipped, so pending
        // state is not cleared and no popup is shown.
        if (www.error != null)
        {
            if (PaymentController.Instance.DebugMode)
            {
                Debug.Log(www.error);
            }
        }
        else
        {
            this.PaymentCallback(www.text);
        }
    }

    private void Awake()
    {
        // The most recently awakened instance wins.
        PaymentCommunication.Instance = this;
    }

    private void PaymentCallback(string response)
    {
        if (PaymentController.Instance.DebugMode)
        {
            Logger.Log("Payment: " + response);
        }

        // Runs before the response check, so pending state is cleared for both success and failure
        // replies.
        PaymentController.Instance.DeletePenting();

        // Exact, case-sensitive comparison: "OK" or "ok" with trailing whitespace takes the error
        // branch.
        if (response == "ok")
        {
            ServiceLocator.Instance.GetService<IPaymentManager>().RefreshBalance();

            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new PremiumPaymentSucceededMessage(this));

            PaymentController.Instance.RefreshNotificationsTimer = 15f;

            // Any exception from tracking is swallowed, so it cannot escape the callback after the
            // balance and message updates.
            try
            {
                MobileAppTrackingManager.TrackEvent(MobileAppTrackingManager.Events.Payment, PaymentController.Instance.LastPurchase);
            }
            catch (Exception)
            {
            }
        }
        else
        {
            // Error popup with a single OK button whose action is null.
            ServiceLocator.Instance.GetService<IMessageBus>().Publish<ShowPopupMessage>(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new[] { new NotificationButton(Loca.Get("alert_button_ok"), null) }, new StandardNotificationData
            {
                Title   = Loca.Get("payment_headline_error_paymentserver"),
                Content = Loca.Get("payment_content_paymentserver"),
                Icon    = "error"
            })));
        }
    }
}
