/*
 * Fills one sub-task row with the card's image, its localized name from the card name plus
 * "_name", a "progress/amount" label, a progress bar and a check icon shown once progress reaches
 * the amount.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class BreedingSubtaskViewModel : MonoBehaviour {
    public UILabel AnimalNameLabel;
    public UI2DSprite CardImageSprite;
    public Transform CheckIcon;
    public UIProgressBar ProgressBar;
    public UILabel Progresslabel;

    public void Setup(VOBreedingSubTask task) {
        var cardManager = ServiceLocator.Instance.GetService<ICardManager>();
        var card = cardManager.GetCard(task.CardId);
        CardImageSprite.sprite2D = CardUtils.GetCardImageSprite(card).Sprite;
        AnimalNameLabel.text = Loca.Get(card.name + "_name");
        Progresslabel.text = task.Progress + "/" + task.Amount;
        // The cast makes this float division, so 3 of 5 gives 0.6 with the check hidden and 5 of 5
        // gives 1 with it shown; an Amount of 0 yields Infinity or NaN instead of throwing.
        var progress = (float)task.Progress / task.Amount;
        ProgressBar.value = progress;
        CheckIcon.gameObject.SetActive(progress >= 1);
    }
}
