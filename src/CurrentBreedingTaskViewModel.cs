/*
 * Panel for the breeding task in progress. Setup fills the title, XP reward, remaining time and
 * reset price, rebuilds one subtask row per sub-task under ContentGrid, and starts a coroutine on
 * Bootstrap that fills in reward card images and piece counts. The rows it creates are tracked in
 * subTaskTransforms and destroyed on the next Setup or on OnClose, so they never pile up across
 * refreshes. The change button asks BreedingTaskManager to restart the task.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class CurrentBreedingTaskViewModel : MonoBehaviour, IBreedingTaskViewModel
{
    /// <summary>
    /// Target length in pixels for the longer side of each reward image.
    /// </summary>
    private const         int       SpriteSize     = 110;
    public                UILabel   ChangePriceLabel;
    public                UIGrid    ContentGrid;
    public                UIButton  ResetButton;
    public                List<UI2DSprite> RewardImages;
    public                List<UILabel> RewardPiecesLabels;
    public                UILabel   TimerLabel;
    public                UILabel   TitleLabel;
    public                UILabel   XpRewardLabel;
    /// <summary>
    /// Subtask rows created by the last Setup; the list is created lazily and emptied by
    /// ClearSubtasks.
    /// </summary>
    private               List<Transform>  subTaskTransforms;

    public void OnClickChange()
    {
        ServiceLocator.Instance.GetService<BreedingTaskManager>()
                      .RestartBreedingTask();
    }

    public void OnClose()
    {
        this.ClearSubtasks();
    }

    /// <summary>
    /// task defaults to null but is read on the first line, so callers must pass a task.
    /// </summary>
    public void Setup(VOBreedingTask task = null)
    {
        // The title key ends in the difficulty; for example, difficulty 2 reads
        // breedingtask_current_title_2.
        this.TitleLabel.text = Loca.Get("breedingtask_current_title_" + task.Difficulty);

        BreedingTaskManager manager = ServiceLocator.Instance.GetService<BreedingTaskManager>();

        // Reset is only possible while total progress is below the total required amount: 3 of 5
        // keeps the button enabled, 5 of 5 disables it.
        this.ResetButton.isEnabled = manager.CurrentProgressSum < manager.CurrentAmountSum;
        this.ChangePriceLabel.text = ServiceLocator.Instance.GetService<IPaymentManager>().GetBuyOption("reset_breeding_task").Price.ToString();
        this.XpRewardLabel.text = task.RewardXp.ToString();
        this.TimerLabel.text    = DateUtils.FormatDeltaDaysString(task.ExpireDeltaTime);
        // Old rows are destroyed before new ones are added, so each Setup shows exactly
        // task.SubTasks.Count rows.
        this.ClearSubtasks();
        if (this.subTaskTransforms == null)
        {
            this.subTaskTransforms = new List<Transform>();
        }
        for (int i = 0; i < task.SubTasks.Count; i++)
        {
            Transform subtask = Instantiate(BreedingTaskWindow.Instance.SubTaskPrefab);
            subtask.transform.parent        = this.ContentGrid.transform;
            subtask.transform.localPosition = Vector3.zero;
            // Position and scale are reset after reparenting, so each row starts at the grid
            // origin with unit scale before the grid lays it out.
            subtask.transform.localScale    = new Vector3(1.0f, 1f, 1f);

            this.subTaskTransforms.Add(subtask.transform);
            subtask.GetComponent<BreedingSubtaskViewModel>()
                   .Setup(task.SubTasks[i]);
        }

        // Asks the UIGrid to lay out the new rows on its next update.
        this.ContentGrid.repositionNow = true;

        Bootstrap.Instance.StartCoroutine(this.SetCardImage(task));
    }

    public void Show(bool show)
    {
        this.gameObject.SetActive(show);
    }

    /// <summary>
    /// Destroys every tracked row and empties the list; it does nothing before the first Setup.
    /// </summary>
    private void ClearSubtasks()
    {
        if (this.subTaskTransforms == null)
        {
            return;
        }

        for (int i = 0; i < this.subTaskTransforms.Count; i++)
        {
            Destroy(this.subTaskTransforms[i].gameObject);
        }

        this.subTaskTransforms.Clear();
    }

    /// <summary>
    /// Polls up to 50 times, 2 seconds apart, until at least one reward card has a sprite,
    /// redrawing every reward on each pass; rewards beyond the image slots or without a matching
    /// part card are skipped.
    /// </summary>
    private IEnumerator SetCardImage(VOBreedingTask task)
    {
        bool      imageLoaded      = false;
        int       failbackCounter = 0;
        ICardManager cardManager = ServiceLocator.Instance.GetService<ICardManager>();
        while (!imageLoaded && failbackCounter < 50)
        {
            failbackCounter++;
            for (int i = 0; i < task.Rewards.Count; i++)
            {
                if (i >= this.RewardImages.Count)
                {
                    continue;
                }
                ICard card = cardManager.GetCardByNameAndType(task.Rewards[i], CardType.Part);

                if (card == null)
                {
                    continue;
                }

                this.RewardImages[i]
                    .keepAspectRatio = UIWidget.AspectRatioSource.Free;

                var animationFrame = card.GetCardImageSprite();

                if (animationFrame != null)
                {
                    if (this.RewardImages[i].material == null)
                    {
                        this.RewardImages[i]
                            .material = Instantiate(BreedingTaskWindow.Instance.rewardBaseMat);
                        this.RewardImages[i]
                            .material.SetColor("_Color", new Color(0, 0, 0, 0));
                    }
                    // Pixel-perfect sizing only happens once a sprite is set. The image's _Color
                    // then changes from all zeros to the colour for the 1-based difficulty, so
                    // difficulty 1 uses SpriteColors[0].
                    if (animationFrame.Sprite != null)
                    {
                        imageLoaded = true;
                        this.RewardImages[i]
                            .sprite2D = animationFrame.Sprite;
                        this.RewardImages[i]
                            .material.SetColor("_Color",
                                               BreedingTaskWindow.Instance.SpriteColors[task.Difficulty - 1]);
                        this.RewardImages[i]
                            .MakePixelPerfect();
                    }
                    // The longer side is set to SpriteSize: if the image is wider than tall, width
                    // is fixed; otherwise height is fixed.
                    if (this.RewardImages[i]
                            .width > this.RewardImages[i]
                            .height)
                    {
                        this.RewardImages[i]
                            .keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                        this.RewardImages[i]
                            .width = SpriteSize;
                    }
                    else
                    {
                        this.RewardImages[i]
                            .keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                        this.RewardImages[i]
                            .height = SpriteSize;
                    }
                }

                this.RewardPiecesLabels[i]
                    .text = ((ICardInfo)card).parts.ToString();
            }

            yield return new WaitForSeconds(2f);
        }
        yield return 0;
    }
}
