/*
 * Park record as received from the server: grid size, owner, creation time, money, expansion
 * count, waste, data version, name and three permission flags, on top of the id and cell position
 * inherited from VOParkObject. Its constants fix the base rectangle, the seam and expansion sizes,
 * and the expansion caps per direction.
 */
namespace GalsaNia.Quatatia.ValueObjects
{
    using System;
    using GalsaNia.Quatatia.Park.Simulation;
    using Newtonsoft.Json;
    using UnityEngine;

    public class VOPark : VOParkObject
    {
        public const int PARK_SEAM_SIZE = 10;

        public const int PARK_BASE_X = 50;

        public const int PARK_BASE_Y = 50;

        public const int PARK_BASE_WIDTH = 50;

        public const int PARK_BASE_HEIGHT = 50;

        public const int PARK_EXPANSION_SIZE = 20;

        /// <summary>
        /// The caps differ by direction: NE allows 6 expansions, while NW and SE allow 5.
        /// </summary>
        public const int MAX_EXPANSION_COUNT_NW = 5;

        public const int MAX_EXPANSION_COUNT_NE = 6;

        public const int MAX_EXPANSION_COUNT_SE = 5;

        public VOPark ()
        {
        }

        public int cell_width { get; set; }

        public int cell_height { get; set; }

        public DateTime Created { get; set; }

        public int user_id { get; set; }

        public int Money { get; set; }

        public int Expansions { get; set; }

        public float Waste { get; set; }

        public int is_initialized { get; set; }

        public int park_data_version { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The Can... flags are plain booleans that are set from the response. Nothing in this
        /// class derives them.
        /// </summary>
        public bool CanAdminister { get; set; }

        public bool CanBreed { get; set; }

        public bool CanTrade { get; set; }
    }
}
