/*
 * Plays a level-up card's spawn animation and particle effect, and can send the player to the shop
 * filtered to the card's type and category. SpawnCard sets the first frame at once and starts
 * playing after a delay. Reset leaves the clip on its last frame.
 */
using System.Collections;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Tutorial;
using UnityEngine;

public class LevelUpCardViewModel : CardViewModel
{
    public Animation SpawnAnimation;
    public ParticleSystem SpawnEffect;

    public void SpawnCard(float delay)
    {
        // Sampling the first frame now keeps the card in its start pose during the delay.
        SpawnAnimation.clip.SampleAnimation(SpawnAnimation.gameObject, 0.0f);
        StartCoroutine(DelayedSpawnCard(delay));
    }

    IEnumerator DelayedSpawnCard(float delay)
    {
        yield return new WaitForSeconds(delay);
        SpawnAnimation.Play();
    }

    public void Reset()
    {
        SpawnAnimation.Rewind();
        SpawnAnimation.Stop();
        // Sampling at the clip's length shows the final pose without playing the animation.
        SpawnAnimation.clip.SampleAnimation(SpawnAnimation.gameObject, SpawnAnimation.clip.length);
    }

    public void ShowCardEffect(GameObject sender)
    {
        SpawnEffect.Play();
    }

    public void ShowInShop()
    {
        // Does nothing during the tutorial. Otherwise it closes the current popup, then shows the
        // shop focused on this card's Id.
        if (!ServiceLocator.Instance.GetService<ITutorialManager>().InTutorial)
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new CloseCurrentPopupMessage(this));
            var action = new ShopWindowAction
            {
                Filter = new CardFilter(Card.type, Card.category),
                CardId = Card.Id
            };
            var nav = new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action,true);
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(nav);
        }
    }
}
