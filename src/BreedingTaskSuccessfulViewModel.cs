/*
 * Shows the sub-window for a successfully completed breeding task: Setup builds one sub-task row
 * per sub-task and sets the XP label, then a coroutine fills the reward slots with card-part
 * images, piece counts and a highlight on the chosen reward. Okay makes the manager finish the
 * task and close the window; the change-reward button opens the manager's reward popup.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class BreedingTaskSuccessfulViewModel : MonoBehaviour, IBreedingTaskViewModel {
    /// <summary>
    /// The longer side of each reward image is scaled to this many pixels.
    /// </summary>
    private const int SpriteSize = 110;
    public Color ChoosenRewardColor;
    public UIGrid ContentGrid;
    public Color DefaultColor;
    public List<UISprite> RewardBackgrounds;
    public List<Transform> RewardCheckIcons;
    public List<UI2DSprite> RewardImages;
    public List<UILabel> RewardPiecesLabels;
    public UILabel TitleLabel;
    public UILabel XpRewardLabel;
    private List<Transform> subTaskTransforms;

    public void OnChangeReward() {
        var manager = ServiceLocator.Instance.GetService<BreedingTaskManager>();
        manager.OnChangeRewardPopup();
    }

    public void OnClose() {
        ClearSubtasks();
    }

    public void OnOkay() {
        var manager = ServiceLocator.Instance.GetService<BreedingTaskManager>();
        // In the successful state this sends the finish request to the server before resetting to
        // ChooseTask.
        manager.ResetFinishedTask();
        BreedingTaskWindow.Instance.OnCloseClicked();
    }

    public void Setup(VOBreedingTask task = null) {
        ClearSubtasks();
        TitleLabel.text = Loca.Get("notification_breeding_task_done_title");
        XpRewardLabel.text = task.RewardXp.ToString();

        if (subTaskTransforms == null) {
            subTaskTransforms = new List<Transform>();
        }

        for (var i = 0; i < task.SubTasks.Count; i++) {
            var trans = Instantiate(BreedingTaskWindow.Instance.SubTaskPrefab);
            trans.parent = ContentGrid.transform;
            trans.localPosition = Vector3.zero;
            trans.localScale = new Vector3(1f, 1f, 1f);
            subTaskTransforms.Add(trans);
            trans.GetComponent<BreedingSubtaskViewModel>().Setup(task.SubTasks[i]);
        }

        ContentGrid.repositionNow = true;
        // The coroutine runs on the Bootstrap object, so it does not depend on this view staying
        // active.
        Bootstrap.Instance.StartCoroutine(SetCardImage(task));
    }

    public void Show(bool show) {
        gameObject.SetActive(show);
    }

    private void ClearSubtasks() {
        if (subTaskTransforms == null) {
            return;
        }

        for (var i = 0; i < subTaskTransforms.Count; i++) {
            Destroy(subTaskTransforms[i].gameObject);
        }

        subTaskTransforms.Clear();
    }

    /// <summary>
    /// Retries every two seconds for up to 50 passes until at least one reward sprite is available,
    /// since card images may still be loading.
    /// </summary>
    private IEnumerator SetCardImage(VOBreedingTask task) {
        var imageLoaded = false;
        var failbackCounter = 0;
        var cardManager = ServiceLocator.Instance.GetService<ICardManager>();

        while (!imageLoaded && failbackCounter < 50) {
            failbackCounter++;

            for (var i = 0; i < task.Rewards.Count; i++) {
                // Rewards beyond the number of image slots are skipped; the labels, icons and
                // backgrounds lists are indexed the same way and need at least as many entries.
                if (i < RewardImages.Count) {
                    var card = cardManager.GetCardByNameAndType(task.Rewards[i], CardType.Part);
                    if (card == null) {
                        // A reward whose card cannot be found leaves its slot unchanged for this
                        // pass.
                        continue;
                    }

                    var animationFrame = CardUtils.GetCardImageSprite(card);
                    if (animationFrame != null) {
                        if (RewardImages[i].material == null) {
                            // Each slot gets its own copy of the material, so tinting one does not
                            // change the others; it starts fully transparent until a sprite is
                            // set.
                            RewardImages[i].material = Instantiate(BreedingTaskWindow.Instance.rewardBaseMat);
                            RewardImages[i].material.SetColor("_Color", new Color(0, 0, 0, 0));
                        }

                        RewardImages[i].keepAspectRatio = UIWidget.AspectRatioSource.Free;
                        if (animationFrame.Sprite != null) {
                            imageLoaded = true;
                            RewardImages[i].sprite2D = animationFrame.Sprite;
                            RewardImages[i].material.SetColor("_Color",
                                BreedingTaskWindow.Instance.SpriteColors[task.Difficulty - 1]);
                            RewardImages[i].MakePixelPerfect();
                        }

                        // The longer side sets the scale: a pixel-perfect size of 220 by 150
                        // becomes width-based with width 110 and height following the aspect
                        // ratio.
                        if (RewardImages[i].width > RewardImages[i].height) {
                            RewardImages[i].keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                            RewardImages[i].width = SpriteSize;
                        }
                        else {
                            RewardImages[i].keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                            RewardImages[i].height = SpriteSize;
                        }
                    }

                    // Piece count, check icon and background are updated even when no sprite frame
                    // was returned.
                    RewardPiecesLabels[i].text = card.parts.ToString();
                    // Only the reward whose card Id equals SuccessCardId is checked and tinted
                    // with ChoosenRewardColor.
                    RewardCheckIcons[i].gameObject.SetActive(((ITradable)card).Id == task.SuccessCardId);
                    RewardBackgrounds[i].color = ((ITradable)card).Id == task.SuccessCardId ? ChoosenRewardColor : DefaultColor;
                }
            }

            yield return new WaitForSeconds(2f);
        }

        yield return 0;
    }
}
