/*
 * Renders one row of the voting list and opens the rating popup for it. Setup fills the labels
 * from a VotingUserData entry, stores it and asks VotingManager to load the thumbnail into this
 * row, which receives it through ReciveScreenshot. Clicking the row publishes a ShowPopupMessage
 * that opens ScreenshotRatingPopup with the stored entry.
 */
using UnityEngine;

using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;

using System;

public class VotingHighscoreEntry : MonoBehaviour, IVotingScreenshotReciver
{
    public GameObject AlreadyVotedIcon;
    public UIButton Button;
    public UILabel ButtonLabel;
    public GameObject FirstPlaceIcon;
    public UILabel LowerLabel;
    public UILabel MiddleLabel;
    public UITexture Thumbnail;
    public UILabel UpperLabel;

    private VotingUserData userData;

    public void OnClick()
    {
        // userData is assigned only at the end of Setup, so a click before Setup passes a null
        // entry.
        ScreenshotRatingData data = new ScreenshotRatingData();
        data.UserData = userData;
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(
            new ShowPopupMessage(this,
                new NotificationConfig(typeof(ScreenshotRatingPopup), new[]
            {
                new NotificationButton(string.Empty, null, string.Empty),
            },
                data)));
    }

    /// <summary>
    /// Sizes to the native texture, then fixes the height at 150 with width following the aspect
    /// ratio.
    /// </summary>
    public void ReciveScreenshot(Texture2D screenshot)
    {
        Thumbnail.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        Thumbnail.mainTexture = screenshot;
        Thumbnail.width = Thumbnail.mainTexture.width;
        Thumbnail.height = Thumbnail.mainTexture.height;
        Thumbnail.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        Thumbnail.height = 150;
    }

    public void Setup(int place, VotingUserData votingData)
    {
        // Hall-of-fame rows can always be opened and show the date instead of a rank; other rows
        // disable the button once the player has voted.
        if (votingData.State == VotingHighscoreWindow.State.HallOfFame)
        {
            Button.isEnabled = true;
            ButtonLabel.text = Loca.Get("btn_show");
            UpperLabel.text = GalsaNia.Quatatia.Helper.DateUtils.DateOnlyString(new DateTime(1970, 1, 1).AddSeconds(votingData.Date));
        }
        else
        {
            // Random entries show no rank, only ranked lists do.
            UpperLabel.text = votingData.State == VotingHighscoreWindow.State.Random
                ? string.Empty
                : Loca.Get("label_votingrank").Replace("%%rank%%", place.ToString());
            ButtonLabel.text = votingData.AlreadyVotet
                ? Loca.Get("btn_alreadyvoted")
                : Loca.Get("btn_vote");
            Button.isEnabled = !votingData.AlreadyVotet;
        }

        MiddleLabel.text = Loca.Get("voting_numberofvotes").Replace("%%amount%%", votingData.Score.ToString());
        LowerLabel.text = votingData.UserName;
        // Shown only on place 1 of the highscore list, not in hall-of-fame or random lists.
        FirstPlaceIcon.SetActive(place == 1 && votingData.State == VotingHighscoreWindow.State.Highscore);
        ServiceLocator.Instance.GetService<VotingManager>().LoadImage(votingData.ThumbnailUrl, this);
        // The icon follows the button's enabled state, which Setup sets for every entry;
        // it is disabled only when the user has already voted.
        this.AlreadyVotedIcon.SetActive(!Button.isEnabled);
        userData = votingData;
    }
}
