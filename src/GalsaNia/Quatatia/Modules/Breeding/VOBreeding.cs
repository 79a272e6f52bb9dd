/*
 * Holds one breeding record read from JSON and computes its success chance from the base
 * probability plus fodder and enclosure bonuses. Assigning Enclosure keeps the enclosure's
 * breeding module pointing back at this record and recomputes which bonus objects it contains.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Park;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Breeding {
    public class VOBreeding {
        /// <summary>
        /// Backing field for Enclosure.
        /// </summary>
        GameEntity _enclosure;
        public VOBreeding() {}
        public int Id {
            get; set;
        }
        /// <summary>
        /// Write-only alias, so a JSON "breeding_id" value is stored in Id.
        /// </summary>
        [JsonProperty("breeding_id")]
        public int BreedingId {
            set {
                Id = value;
            }
        }
        [JsonProperty("enclosure_instance_id")]
        public int? EnclosureInstanceId { get; set; }
        public bool Fodder { get; set; }
        public bool Finished { get; set; }
        [JsonProperty("breeding_prob")]
        public float BaseBreedingProp { get; set; }
        public ICard Card { get; set; }
        [JsonProperty("completion_delta_time")]
        public DeltaTime CompletionDeltaTime { get; set; }
        public bool WaterholeBonusActive { get; set; }
        public bool LairBonusActive { get; set; }
        /// <summary>
        /// Bonuses are rescanned on every read; e.g. a base of 20 with fodder and a lair gives 20 +
        /// 50 + 10 = 80. Nothing here caps the sum.
        /// </summary>
        public float BreedingProb {
            get {
                RefreshBoni();
                return BaseBreedingProp + (Fodder ? 50f : 0f) + (WaterholeBonusActive ? 5f : 0f) + (LairBonusActive ? 10f : 0f);
            }
        }
        public GameEntity Enclosure {
            get {
                return _enclosure;
            }
            set {
                // The old enclosure is detached first, so it no longer points at this record once
                // a new one, or null, is assigned.
                if (_enclosure != null) {
                    _enclosure.GetModule<EnclosureBreedingModule>().CurrentBreeding = null;
                }

                _enclosure = value;
                if (_enclosure != null) {
                    _enclosure.GetModule<EnclosureBreedingModule>().CurrentBreeding = this;
                }

                RefreshBoni();
            }
        }

        public bool FinishedAssumed { get; set; }

		/// <summary>
		/// Both flags are cleared first, so removed objects or a null enclosure leave no bonus;
		/// each flag turns on when at least one matching object is found.
		/// </summary>
		public void RefreshBoni() {
		    // Reset boni
            WaterholeBonusActive = false;
            LairBonusActive = false;

		    if(Enclosure != null) {
                var parkObjects = Enclosure.GetModule<EnclosureContainerModule>().GetContainedModules<EnclosureObjectDataProvider>();

                foreach (var parkObject in parkObjects) {
                    if (parkObject.EnclosureObjectType == EnclosureObjectType.WATERHOLE) {
                        WaterholeBonusActive = true;
                    }
                    else if (parkObject.EnclosureObjectType == EnclosureObjectType.LAIR) {
                        LairBonusActive = true;
                    }
                }
            }
		}
    }
}
