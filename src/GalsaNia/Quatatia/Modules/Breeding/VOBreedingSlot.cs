using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Payment;
using System;

namespace GalsaNia.Quatatia.Modules.Breeding {
    public class VOBreedingSlot {
        public VOBreedingSlot() {

        }

        public int Id { get; set; }

        public bool Locked { get; set; }

        public VOPrice SlotPrice { get; set; }

        public VOBreeding Breeding { get; set; }

        public BreedingCentre BreedingCentre { get; set; }

        /// <summary>
        /// Copies server data onto this slot while keeping the enclosure, which is only ever set on
        /// the client.
        /// </summary>
        public void Update(VOBreedingSlot newSlot) {
            Locked = newSlot.Locked;
            SlotPrice = newSlot.SlotPrice;

            // Because we are sending the enclosure always just set the Enclosure from the old
            // object to the new and the enclosure can ONLY be changed on the client side for now
            if (Breeding != null) {
                if (newSlot.Breeding != null) {
                    // passing this just to be on the safe side
                    if(newSlot.Breeding.Id == Breeding.Id) {
                        // The new breeding takes over the old enclosure, which also rewires the
                        // enclosure module to point at the new object.
                        newSlot.Breeding.Enclosure = Breeding.Enclosure;
                    }
                    else {
                        Logger.Log("[Breeding]Trying to update VOBreedingSlot. Breeding Id somehow changed!", LogLevel.Error);
                    }
                }
                else {
                    // The breeding is gone from the server, so release its enclosure before the
                    // reference is dropped.
                    Breeding.Enclosure = null;
                }
            }

            Breeding = newSlot.Breeding;
            BreedingCentre = newSlot.BreedingCentre;
        }

        /// <summary>
        /// Needs both BreedingCentre and Breeding set. Example: upgrades 15 plus breeding 95 gives
        /// 110, capped to 100.
        /// </summary>
        public float BreedingProb { get { return Math.Min(BreedingCentre.BonusCurrentUpgrades + Breeding.BreedingProb, 100f); } }
    }
}
