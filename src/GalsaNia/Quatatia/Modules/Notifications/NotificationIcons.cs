/*
 * Sprite names for notification icons, plus a mapping from payment currency to the matching icon.
 */
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	public static class NotificationIcons
	{
		/// <summary>
		/// C# constants may refer to ones declared later, so DEFAULT resolves to the success icon.
		/// </summary>
		public const string DEFAULT = SUCCESS;
		public const string SUCCESS = "success";
		public const string ERROR = "error";

        public const string HALF_STAR = "halfstar";

        public const string FULL_STAR = "freundschaftsstern01";
        public const string EMPTY_STAR = "freundschaftsstern02";
        public const string HALF_STAR_RIGHT = "freundschaftsstern03";
        public const string HALF_STAR_LEFT = "freundschaftsstern04";

        public const string DIAMOND = "icon_diamond";
        public const string MONEY = "collectMoney";
        public const string FRIEND_INVITE = "icon_hands";
        public const string FRIEND_REMOVE = "freundschaftkündigen";
        public const string FINISH = "fertigstellen_farbig_gross";

        public const string BOOSTER_BRONZE = "b_bronze_n";
        public const string BOOSTER_SILVER = "b_silver_n";
        public const string BOOSTER_GOLD = "b_gold_n";
        public const string MESSAGE_SENT = "message_check";

        public const string BREEDING = "breeding_fodder";
        public const string RECHARGE = "icon_fill_object";

        public const string BOOSTER_PACK = "boosterpack";

        public const string VISITORS = "picture_visitors";

        public const string ADVISOR_DIRECTOR_SMALL = "ranger_icon";
        public const string ADVISOR_DIRECTOR = "zoo_director";
        public const string ADVISOR_DIRECTOR_HAPPY = "zoo_director_new";
        public const string ADVISOR_RANGER_SMALL = "advisor_icon";
        public const string ADVISOR_RANGER = "zoo_ranger";
        public const string ADVISOR_RANGER_HAPPY = "zoo_ranger_new";
		
		/// <summary>
		/// Premium maps to the diamond icon; the default currency and any other value fall back to
		/// the money icon. PriceNotificationButton picks its own sprite name for the default
		/// currency instead of calling this.
		/// </summary>
		public static string GetIconForCurrency(Currency currency)
		{
			switch (currency)
			{
				case Currency.Default:
					return MONEY;
				case Currency.Premium:
					return DIAMOND;
				default:
					return MONEY;
			}
		}
	}
}
