/*
 * Friend data read from JSON. The per-rarity animal and baby counts can be written but not read
 * directly: they are exposed only through GetAnimalCount and GetBabyCount. JobsSum adds done and
 * open jobs. StarIcon picks one of four sprite names from job availability and whether the star
 * was collected.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    using System;

    using GalsaNia.Quatatia.Modules.Cards;

    using Newtonsoft.Json;

    public class VOFriend : IFriend
    {
        public int Id { get; set; }

        public FriendState State { get; set; }

        public string Note { get; set; }

        public bool Occupied { get; set; }

        [JsonProperty("jobs_done")]
        public int JobsDone { get; set; }

        [JsonProperty("jobs_open")]
        public int JobsOpen { get; set; }

        public int UserId { get; set; }

        public int Level { get; set; }

        public int ZooSize { get; set; }

        [JsonProperty("trading_possible")]
        public bool TradingPossible { get; set; }

        [JsonProperty("username")]
        public string Name { get; set; }

        [JsonProperty("avatar_id")]
        public int AvatarId { get; set; }

        public DateTime Created { get; set; }

        public bool friend_collected_star { get; set; }

        /// <summary>
        /// The private getter lets deserialization set this count while other code reads it only
        /// through the count methods.
        /// </summary>
        public int animal_common { private get; set; }

        public int animal_uncommon { private get; set; }

        public int animal_rare { private get; set; }

        public int animal_unique { private get; set; }

        public int baby_common { private get; set; }

        public int baby_uncommon { private get; set; }

        public int baby_rare { private get; set; }

        public int baby_unique { private get; set; }

        public int GetAnimalCount(CardRarity rarity)
        {
            // Adds adults and babies of one rarity; for example, animal_rare 3 and baby_rare 1
            // give 4. Any other rarity value gives 0.
            switch (rarity)
            {
                case CardRarity.Common:
                    return animal_common + baby_common;
                case CardRarity.Uncommon:
                    return animal_uncommon + baby_uncommon;
                case CardRarity.Rare:
                    return animal_rare + baby_rare;
                case CardRarity.Unique:
                    return animal_unique + baby_unique;
                default:
                    return 0;
            }
        }

        public int GetBabyCount()
        {
            return baby_common + baby_rare + baby_uncommon + baby_unique;
        }

        public int JobsSum
        {
            get { return JobsDone + JobsOpen; }
        }

        public string StarIcon
        {
            get
            {
                // A job counts as available only while jobs are open and fewer than 10 are done.
                // For example, 2 open and 10 done means none is available.
                bool isJobAvailable = (JobsOpen > 0 && JobsDone < 10);

                // The four cases map to suffix 01 (no job, star collected), 03 (job, collected),
                // 04 (no job, not collected) and 02 (job, not collected).
                if (!isJobAvailable && friend_collected_star)
                {
                    return "freundschaftsstern01";
                }
                if (isJobAvailable && friend_collected_star)
                {
                    return "freundschaftsstern03";
                }
                if (!isJobAvailable && !friend_collected_star)
                {
                    return "freundschaftsstern04";
                }

                return "freundschaftsstern02";
            }
        }
    }
}
