/*
 * Lightweight IPrice holding only amount, currency and minimum level. Id and sell price read as 0,
 * Identifier as empty, and IsIdProvided as false. Assigning those three, Clone and SetPrice all
 * throw NotImplementedException.
 */
using System;

namespace GalsaNia.Quatatia.Payment
{
    /*
        Simple Price with id = 0 bypasses the AcceptPriceForId method of PaymentController that deals the special case
    */
    public class SimplePrice : IPrice
    {

        public SimplePrice(int price, Currency currency)
        {
            Price    = price;
            Currency = currency;
        }

        public int Price { get; set; }

        public Currency Currency { get; set; }

        public int MinLevel { get; set; }

        public bool IsIdProvided
        {
            get { return false; }
        }

        /// <summary>
        /// Callers must not assign Id, SellPrice or Identifier, because each setter throws.
        /// </summary>
        public int Id
        {
            get { return 0; }
            set { throw new NotImplementedException(); }
        }

        public int SellPrice
        {
            get{return 0;}
            set{throw new NotImplementedException();}
        }

        public string Identifier
        {
            get { return String.Empty; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Lower-cased enum name, e.g. Currency.Premium gives "currency_premium".
        /// </summary>
        public string GetCurrencyLocaKey()
        {
            return "currency_" + Currency.ToString().ToLower();
        }

        /// <summary>
        /// Unlike VOPrice, this class cannot be copied or repriced; such calls throw.
        /// </summary>
        public IPrice Clone()
        {
            throw new NotImplementedException();
        }

        public IPrice SetPrice(int price)
        {
            throw  new NotImplementedException();
        }
    }
}
