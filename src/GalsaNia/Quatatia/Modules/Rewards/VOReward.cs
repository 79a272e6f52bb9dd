/*
 * Reward value objects: VOReward holds the RewardType, and each subclass adds a Value of one kind
 * (a card, task, int, string, int list, or card id with amount). Type is set separately from the
 * subclass, and RewardViewModel uses Type to choose widgets and casts to read Value.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Tasks;

namespace GalsaNia.Quatatia.Modules.Rewards
{
    public class VOReward
    {
        public RewardType Type { get; set; }
        public override string ToString()
        {
            return "General Reward";
        }
    }

    public class CardReward : VOReward
    {
        public VOCard Value { get; set; }
        public override string ToString()
        {
            return "CardReward: " + Value.Id;
        }
    }

    public class UserTaskReward : VOReward
    {
        public VOUserMiniTask Value { get; set; }
        public override string ToString()
        {
            return "UserTaskReward: " + Value.Id;
        }
    }

    public class IntReward : VOReward
    {
        public int Value { get; set; }
        public override string ToString()
        {
            return "IntReward: " + Value;
        }
    }

    public class StringReward : VOReward
    {
        public string Value { get; set; }
        public override string ToString()
        {
            return "StringReward: " + Value;
        }
    }

    public class GiftReward : VOReward
    {
        public List<int> Value { get; set; }
        public override string ToString()
        {
            // Prints only the first two entries, so Value needs at least two elements here.
            return "GiftReward: " + Value[0] + "," + Value[1];
        }
    }

    public class CardAmountReward : VOReward
    {
        /// <summary>
        /// RewardViewModel passes this to ICardManager.GetCard as a card id; Amount appears only in
        /// ToString.
        /// </summary>
        public int Value { get; set; }
        public int Amount { get; set; }
        public override string ToString()
        {
            return "CardAmountReward: " + Value + ": " + Amount;
        }
    }
}
