/*
 * Runs a paid park expansion in a given direction. ValidatePrice rejects a missing or empty price
 * list; otherwise a confirmation popup offers one button per price. Choosing a button selects that
 * price and checks the balance on the client. Only a sufficient balance sends the expand call to
 * the payment service, and its success resizes the park and refreshes the extension statistic.
 */
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Utils;

namespace GalsaNia.Quatatia.Payment.Requests
{
    public class ExpandBuildingZoneRequest : BasePaymentRequest<PaymentService, ExpandBuildingZoneResponse>
    {

        private string _direction;
        private IParkManager _park;
        private Modules.Statistics.IStatistics _statistics;

        public ExpandBuildingZoneRequest(IParkManager park, Modules.Statistics.IStatistics statistics, IEnumerable<IPrice> prices, string direction, PaymentService paymentService)
            : base(prices, paymentService, 1)
        {
            _direction = direction;
            _park = park;
            _statistics = statistics;
        }

        protected override void OnValidatePriceSuccess()
        {
            var buttons = new List<NotificationButton>();

            foreach (var price in _priceOptions)
            {
                // Each button carries its own price, which OnBuyClosed receives when that button
                // is chosen.
                buttons.Add(new PriceNotificationButton(price, OnBuyClosed));
            }
            // Combinining Text

            // String 1: Buy Extension for ...
            string buyExtensionKey;
            buyExtensionKey = Loca.Get("purchase_expand_building_zone_content");

            // String 2 Choose next Price
            if (_priceOptions.Count() > 1)
            {
                // With two or more prices, a hint to choose one is appended after a space; a
                // single price shows only the base text.
                buyExtensionKey += " " +Loca.Get("purchase_expand_building_zone_choose_price");
            }
            // The cast on null picks the ShowConfirmationPopup overload whose last parameter is a
            // NotificationDelegate.
            ShowConfirmationPopup(Loca.Get("purchase_expand_building_zone_title"),
                   buyExtensionKey,
                   "park_extend", buttons.ToArray(), (NotificationButton.NotificationDelegate)null);
        }

        protected override void ValidatePrice()
        {
            // A null or empty list fails with NoPriceSelected and shows no popup.
            if(_priceOptions == null || ! _priceOptions.Any())
            {
                Logger.Log("[Payment:r]ValidatePrice(): price was null!", LogLevel.LevelWarning);
                OnFail(PaymentFailure.NoPriceSelected);
                return;
            }

            OnValidatePriceSuccess();
        }
        private void OnBuyClosed(INotification notification, IPrice price)
        {
            SelectPrice(price);
            // Called without an argument, so the check works on the price that SelectPrice just
            // stored.
            ValidatePriceOnClient();
        }
        protected override bool ValidatePriceOnClient(IPrice price = null)
        {
            // Missing level or balance providers first report Invalid and then throw, so the
            // caller gets an exception as well as the failure.
            if (UserLevel == null || Balance == null)
            {
                OnFail(PaymentFailure.Invalid);
                throw new Exception("Payment Error: UserLevelProvider or BalanceProvider not set!");
            }

            // Only amount and currency of the selected price take part in the balance check.
            var requiredResource = new SimplePrice(_selectedPrice.Price, _selectedPrice.Currency);

            if (!Balance.Balance.IsSufficient(requiredResource))
            {
                // Default currency reports InsufficientCoins; every other currency reports
                // InsufficientGems.
                OnFail(_selectedPrice.Currency == Currency.Default ? PaymentFailure.InsufficientCoins : PaymentFailure.InsufficientGems);
                return false;
            }

            PerformPurchase();
            return true;
        }
        protected override void OnPerformPurchaseSuccess(ExpandBuildingZoneResponse response)
        {
            // Base success handling runs first, then the park is resized with the data the server
            // returned.
            base.OnPerformPurchaseSuccess(response);
            _park.ResizePark(response.data);
            _statistics.RefreshStat("zoo_extensions"); 
        }

        protected override void PerformPurchase()
        {
            // Sends the selected price's Identifier and the direction, and routes the reply to the
            // base result and fault handlers.
            Service.ExpandBuildingZone(_selectedPrice.Identifier, _direction, OnPerformPurchaseResult,
                OnPerformPurchaseFault);
        }
    }
}
