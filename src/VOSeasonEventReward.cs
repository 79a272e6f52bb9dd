/*
 * Reward read from a "type:value" string.
 */
using GalsaNia.Quatatia.Modules.Rewards;

public class VOSeasonEventReward
{
    public string Reward
    {
        set
        {
            // "booster:2" gives Booster with Value 2. An unknown type leaves Type unchanged, a
            // missing colon fails on index 1, and a non-numeric value makes int.Parse throw.
            var reward = value.Split(':');
            switch (reward [0])
            {
                case "booster":
                    Type = RewardType.Booster;
                    break;
                case "card":
                    Type = RewardType.Card;
                    break;
            }

            Value = int.Parse(reward[1]);
        }
    }

    public int Target { get; set; }
    public RewardType Type { get; set; }
    public int Value { get; set; }
}
