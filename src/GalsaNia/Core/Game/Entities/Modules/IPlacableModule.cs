/*
 * Defines what placement modules expose, plus the fixed set of reasons a placement can be refused.
 * NotPlacableReason works as a closed set of singletons built once in the static constructor. Its
 * private constructor prevents further instances, so reasons can be compared by reference. Each
 * reason carries a message key in Display.
 */
using System.Collections.Generic;

namespace GalsaNia.Core.Game.Entities.Modules
{
    public interface IPlacableModule : IGameEntityModule
    {
        /// <summary>
        /// Returns the failing cells and passes the matching reasons back through the out
        /// parameter.
        /// </summary>
        IEnumerable<Cell> GetInvalidCells(out IEnumerable<NotPlacableReason> reasons);
        /// <summary>
        /// True when placing the entity with its anchor at the given cell would fail.
        /// </summary>
        bool AnyInvalidCellsAt(Cell cell);
        /// <summary>
        /// The footprint the invalid cells are drawn from.
        /// </summary>
        IEnumerable<Cell> GetOccupiedCells();
    }

    /// <summary>
    /// Class-based enumeration: the shown static properties are its only instances, and each is set
    /// once and never reassigned.
    /// </summary>
    public class NotPlacableReason
    {
        public static NotPlacableReason NotAnAnimal { get; private set; }
        public static NotPlacableReason NotEnoughPlace { get; private set; }
        public static NotPlacableReason WrongSpecies { get; private set; }
        public static NotPlacableReason PlaceOccupied { get; private set; }
        public static NotPlacableReason TooManyRoomMates { get; private set; }
        public static NotPlacableReason NoEnclosure { get; private set; }
        public static NotPlacableReason PlacedOnFence { get; private set; }
        public static NotPlacableReason WrongEnclosureType { get; private set; }
        public static NotPlacableReason AlreadyPlaced { get; private set; }
        public static NotPlacableReason EnclosureObjectFromOtherEnclosure { get; private set; }
        public static NotPlacableReason NeededForBreeding { get; private set; }
        public static NotPlacableReason NoMatchingEnclosure { get; private set; }

        /// <summary>
        /// Private, so no reason can be created outside this class.
        /// </summary>
        private NotPlacableReason(string display)
        {
            Display = display;
        }

        /// <summary>
        /// Runs once, before any static property is first read, so none of the reasons is observed
        /// as null.
        /// </summary>
        static NotPlacableReason()
        {
            NotAnAnimal = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_not_an_animal");

            NotEnoughPlace = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_not_enough_room");

            WrongSpecies = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_wrong_species");

            PlaceOccupied = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_place_occupied");

            TooManyRoomMates = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_too_many_animals");

            NoEnclosure = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_no_enclosure");

            PlacedOnFence = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_placed_on_enclosure_border");

            WrongEnclosureType = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_wrong_enclosuretype");

            AlreadyPlaced = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_already_placed");

            EnclosureObjectFromOtherEnclosure = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_enclosure_object_from_other_enclosure");

            NeededForBreeding = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_animal_breeding");

            NoMatchingEnclosure = new NotPlacableReason(
                "not_placable_reason_scrollingmessage_no_matching_enclosure");
        }

        /// <summary>
        /// The message key passed at construction.
        /// </summary>
        public string Display { get; private set; }

        /// <summary>
        /// For example, "NotPlacableReason: not_placable_reason_scrollingmessage_already_placed".
        /// </summary>
        public override string ToString()
        {
            return this.GetType().Name + ": " + this.Display;
        }
    }
}
