/*
 * Fills a level-up popup's layout: Init binds the card list to a reusable swipe-list provider and
 * rebuilds the reward row from prefabs, and CleanUp, run when the popup closes, resets the card
 * and reward view models and detaches the provider. The notification classes that own this
 * component write the label fields directly.
 */
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Scripts.Layout;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.Rewards
{
  public class LevelUpConfig : MonoBehaviour
  {
    public UILabel TitleLabel;
    public UILabel ContentLabel;
    public UILabel RewardsLabel;
    public UILabel NextLevelLabel;

    public SwipeListConfig CardList;
    public LayoutGroup RewardGroup;
    public GameObject RewardPrefab;

    /// <summary>
    /// Created on the first Init that has a card list and reused after that, so the update and
    /// reset callbacks are bound only once.
    /// </summary>
    protected SwipeListContentProvider<LevelUpCardViewModel, ICard> _provider;

    public virtual void Init(IEnumerable<ICard> cards, IEnumerable<VOReward> rewards)
    {
      if (CardList != null)
      {		
        if (_provider == null)
        {        
          _provider = new SwipeListContentProvider<LevelUpCardViewModel, ICard>(CardList)
          {
            UpdateDelegate = UpdateCard, 
            ResetDelegate = ResetCard      
          };
        }
        
        _provider.UpdateData(cards);
  		  CardList.UpdateDataProvider(_provider);
		    _provider.RepositionTables();
      }

      if (RewardGroup != null)
      {
        // Clearing first stops rewards from an earlier Init from piling up, and then one prefab
        // instance is added for each reward.
        RewardGroup.Clear();
        foreach (VOReward reward in rewards)
        {
          var rewardGo = NGUITools.AddChild(RewardGroup.gameObject, RewardPrefab);
          var rewardModel = rewardGo.GetComponent<RewardViewModel>();
          rewardModel.Reward = reward;
        }
        RewardGroup.repositionNow = true;
      }
    }

    /// <summary>
    /// Unlike Init, CleanUp and ResetAnimations do not check CardList or RewardGroup for null, so
    /// both must be assigned before a popup closes.
    /// </summary>
    public void CleanUp()
    {
      ResetAnimations();
      CardList.ClearDataProvider();    
    }

    public void ResetAnimations()
    {
      var comps = CardList.GetCurrentVisiblePage().GetComponentsInChildren<LevelUpCardViewModel>();
      foreach (var component in comps)
      {
        if (component.Card != null)
        {
          component.Reset();
        }
      }

      var rewardViewModels = RewardGroup.GetComponentsInChildren<RewardViewModel>();
      foreach (var component in rewardViewModels)
      {
        if (component.Card != null)
        {
          component.Reset();
        }
      }
    }

    private void UpdateCard(LevelUpCardViewModel comp, ICard data, int index)
    {
      comp.Card = data;
    }
    
    private void ResetCard(LevelUpCardViewModel comp, int index)
    {	
      comp.Card = null;
    }
  }
}
