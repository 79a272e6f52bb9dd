/*
 * One level's unlock entry; its compact Reward string is turned into VOReward objects when
 * assigned, and Rewards stays null until a non-empty string is set.
 */
#region usings

using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Utils;
using Newtonsoft.Json;

#endregion

namespace GalsaNia.Quatatia.Modules.Rewards
{
  public class LevelupRewardData
  {
    public int Level { get; set; }
    public int Money { get; set; }
    private IEnumerable<VOReward> _rewardData = null;
    public IEnumerable<VOReward> Rewards {get { return _rewardData; } }

    private string _rewardString = null;
    public string Reward
    {
      get { return _rewardString; }
      set { 
        _rewardString = value;
        
        if (!string.IsNullOrEmpty(_rewardString))
        {
          var json = RewardStringToJson(_rewardString);
          _rewardData = JsonConvert.DeserializeObject<List<VOReward>>(json, new[] { new RewardConverter() });
        }		
      }
    }

    /// <summary>
    /// Builds a JSON array from type:value parts separated by semicolons and quotes each value as a
    /// string, so "money:100;gift" becomes
    /// [{"type":"money","value":"100"},{"type":"gift","value":"0"}], and RewardConverter then reads
    /// "100" as an IntReward.
    /// </summary>
    private string RewardStringToJson(string rewardString )
    {
      var splitparts = rewardString.Split( ';' );

      rewardString = "[";
      int index = 0;		
      foreach (var rewStrPart in splitparts) {

        if (index > 0) {
          rewardString += ",";
        }
        var subSplit = rewStrPart.Split( ':' );

        //type
        rewardString += "{\"type\":\"" + subSplit[0] + "\",";

        //value
        rewardString += "\"value\":\"" + ((subSplit.Count() > 1) ? subSplit[1] : "0") + "\"}";
        ++index;
      }
      rewardString += "]";
      Logger.Log("RewardString: "+rewardString);
      return rewardString;
    }
  }
}
