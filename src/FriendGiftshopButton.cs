/*
 * Opens the gift shop window for the friend being visited, with a filter that lets every card
 * through.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using UnityEngine;

public class FriendGiftshopButton : MonoBehaviour {

    public FriendGiftshopButton()
    {
        
    }
	
    public void OnClick()
    {
        // CardType.Unknown with category 0 makes FilterCard pass every card.
        ShopWindowAction action = new ShopWindowAction
        {
            Filter = new CardFilter(CardType.Unknown),
            Friend = FriendVisitUi.Instance.Subject.Friend
        };

        var msgBus = ServiceLocator.Instance.GetService<IMessageBus>();
        msgBus.Publish<Navigate>(new Navigate(this, typeof(GiftShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action, true));
       
    }
}
