/*
 * Sound names collected as string constants, so callers use a field instead of repeating the
 * literal. Being const, each value is copied into the calling code at compile time.
 */
namespace GalsaNia.Quatatia.Modules.Sound
{

	internal class Sounds
	{
		public const string CLICK = "button_01_sound";

		public const string ACCELERATE_BUILDING = "haemmern_sound";

		public const string COLLECT_MONEY = "kaching_sound";

		public const string CARD_TURN = "card_turn_2_sound";

		public const string CARDS_PLACE = "cards_place_sound";

		public const string REMOVE_WASTE = "fegen_sound";

		public const string HANDLE_WATER = "giessen_sound";

		public const string HANDLE_TOILET = "klospuelung_sound";

		public const string PLACE_BUILDING = "gebaeude_platzieren_sound";

		public const string PLACE_PLANT = "pflanze_platzieren_sound";

		public const string EMPTY_DUSTBIN = "muelleimer_sound";

		public const string SHUTTER = "shutter_sound";
	}
}
