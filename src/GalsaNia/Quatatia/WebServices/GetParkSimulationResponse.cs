/*
 * Simulation figures for the park: visitor counts, unhappy visitors for each cause, coverage for
 * each facility type, and float modifiers. The mood breakdown arrives as one happiness object, and
 * the happiness setter spreads it into five count fields.
 */
namespace GalsaNia.Quatatia.WebServices
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Bson;
    using Newtonsoft.Json.Linq;

    public class GetParkSimulationResponse
    {
        public int visitors { get; set; }
        
        public int unhappy_visitors_food { get; set; }

        public int unhappy_visitors_trash { get; set; }

        public int unhappy_visitors_toilet { get; set; }

        public int unhappy_visitors_souvenir { get; set; }

        public int unhappy_visitors_decoration { get; set; }

        public int unhappy_visitors_animal { get; set; }

        public int alltime_max_visitors { get; set; }

        public int total_visitors { get; set; }

        public int new_visitors { get; set; }

        /// <summary>
        /// These five counts are filled by the happiness setter below.
        /// </summary>
        public int VeryHappyCount;
        public int HappyCount;
        public int NeutralCount;
        public int SadCount;
        public int AngryCount;

        public int coverage_food { get; set; }

        public int coverage_trash { get; set; }

        public int coverage_toilet { get; set; }

        public int coverage_souvenir { get; set; }

        public int coverage_decoration { get; set; }

        public int coverage_animal { get; set; }

        public int coverage_administration { get; set; }

        public int coverage_transport { get; set; }

        public int coverage_breeding { get; set; }

        public float income_modifier { get; set; }

        public float park_income { get; set; }

        public float animal_need_modifier { get; set; }

        public float plant_decay { get; set; }

        public float trash_in_park { get; set; }

        public float trash_fill_modifier { get; set; }

        public float trimness_factor { get; set; }

        /// <summary>
        /// Read from the absence_employee_work key. Keys and counts are kept exactly as the server
        /// sends them.
        /// </summary>
        [JsonProperty(PropertyName = "absence_employee_work")]
        public Dictionary<string, int> EmployeeData;

        public JToken happiness
        {
            set
            {
                // Each mood key must be present with a numeric value, otherwise the explicit cast
                // fails. For example, {"veryhappy":3,"happy":5,...} sets VeryHappyCount to 3 and
                // HappyCount to 5.
                VeryHappyCount = (int) value["veryhappy"];
                HappyCount = (int) value["happy"];
                NeutralCount = (int) value["neutral"];
                SadCount = (int) value["sad"];
                AngryCount = (int) value["angry"];
            }
            get
            {
                // The getter yields a JToken integer 0. The counts themselves live only in the
                // five fields above.
                return 0;
            }
        }
    }
}
