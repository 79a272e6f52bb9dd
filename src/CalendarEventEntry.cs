using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;
using System.Collections;
using UnityEngine;

/// <summary>
/// The actual clickable entry
/// </summary>
public class CalendarEventEntry : MonoBehaviour
{
    /// <summary>
    /// The background sprite for active entries
    /// </summary>
    public UISprite ActiveBackgroundSprite;

    /// <summary>
    /// The button event
    /// </summary>
    public UIButton Button;

    /// <summary>
    /// The image for the entry
    /// </summary>
    public UITexture Image;

    /// <summary>
    /// The label used for active entries
    /// </summary>
    public UILabel Label;

    /// <summary>
    /// The background of the label
    /// </summary>
    public UISprite LabelBackground;

    /// <summary>
    /// The lower label used for sized up labels.
    /// </summary>
    public UILabel LowerLabel;

    /// <summary>
    /// The particels shown above opened items
    /// </summary>
    public GameObject Particles;

    private CalendarEventPopup baseCalendar;

    /// <summary>
    /// Gets the entry data.
    /// </summary>
    /// <value>
    /// The entry data.
    /// </value>
    public VOCalendarEntry EntryData { get; private set; }

    private bool isInactive;

    private int index;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="CalendarEventEntry"/> is inactive.
    /// </summary>
    /// <value>
    ///   <c>true</c> if inactive; otherwise, <c>false</c>.
    /// </value>
    public bool Inactive
    {
        get
        {
            return this.isInactive;
        }

        set
        {
            this.isInactive = value;
            // Both backgrounds are hidden for either value; passing false does not show them
            // again.
            this.LabelBackground.gameObject.SetActive(false);
            this.ActiveBackgroundSprite.gameObject.SetActive(false);
            this.Button.isEnabled = !value;
        }
    }

    /// <summary>
    /// Called when the button is clicked
    /// </summary>
    public void OnClick()
    {
        // Only openable, active entries forward clicks to the popup.
        if (this.EntryData.CurrentOpenState != VOCalendarEntry.OpenState.Openable || this.Inactive)
        {
            return;
        }

        this.baseCalendar.OnClick(this);
    }

    /// <summary>
    /// Called when a openeffect has ended
    /// </summary>
    public void OnTweenFinished()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the opened item effect
    /// </summary>
    public void PlayOpenEffect()
    {
        this.GetComponent<BoxCollider>().enabled = false;
        this.Particles.SetActive(true);
        this.Particles.GetComponent<ParticleSystem>().Play();
        this.GetComponent<TweenAlpha>().enabled = true;
        this.GetComponent<TweenAlpha>().PlayForward();
    }

    /// <summary>
    /// Sets the graphics.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="skin">The skin.</param>
    /// <param name="basePopup">The base popup.</param>
    public void SetGraphics(int index, string skin, CalendarEventPopup basePopup)
    {
        this.baseCalendar = basePopup;

        // SetGraphics must run before Setup, which reads baseCalendar.
        this.StartCoroutine(this.SetGraphicsAssync(skin, index));
    }

    /// <summary>
    /// Setups the specified entry.
    /// </summary>
    /// <param name="entry">The entry.</param>
    public void Setup(VOCalendarEntry entry)
    {
        this.EntryData = entry;
        // Localization key, falling back to the raw entry name when it is missing.
        var defaultName = "calendar_event_entry_" + this.baseCalendar.Calendar.Name + "_" + entry.Name;

        var fullText = Loca.Has(defaultName) ? Loca.Get(defaultName) : entry.Name;
        // Only the first two words are shown, one per label; further words are dropped.
        var names = fullText.Split(' ');
        this.Label.text = names[0];
        this.LowerLabel.text = names.Length > 1 ? names[1] : string.Empty;
        this.Label.transform.localPosition = new Vector3(this.Image.width / 2f, -this.Image.height / 2f, 0);
        // Layer order above the image: active background, then label background, then the labels.
        this.Label.depth = this.Image.depth + 3;
        this.LowerLabel.depth = this.Image.depth + 3;
        this.LabelBackground.depth = this.Image.depth + 2;
        this.ActiveBackgroundSprite.depth = this.Image.depth + 1;
        this.transform.name = fullText;
        Color color;
        try
        {
            if (this.EntryData.CurrentState == VOCalendarEntry.State.OpenableForPremium)
            {
                if (!ColorUtility.TryParseHtmlString(Loca.Get("calendar_event_" + this.baseCalendar.Calendar.Skin + "_expired_text_color"), out color))
                    color = new Color(1, 1, 1, 1);
            }
            else
            {
                if (!ColorUtility.TryParseHtmlString(Loca.Get("calendar_event_" + this.baseCalendar.Calendar.Skin + "_normal_text_color"), out color))
                    color = new Color(1, 1, 1, 1);
            }
        }
        catch (System.Exception)
        {
            // White is used if the localization lookup throws, as it is for a failed parse.
            color = new Color(1, 1, 1, 1);
        }

        this.Label.color = color;
        this.LowerLabel.color = color;
        this.GetComponent<BoxCollider>().center = new Vector3(this.Image.width / 2f, -this.Image.height / 2f, 0);
        this.GetComponent<BoxCollider>().size = new Vector3(this.Image.width, this.Image.height, 0);
        // The highlight shows only for entries that are in their default state and can be opened.
        this.ActiveBackgroundSprite.gameObject.SetActive(entry.CurrentState == VOCalendarEntry.State.Default && entry.CurrentOpenState == VOCalendarEntry.OpenState.Openable);
        this.Particles.SetActive(false);

        if (entry.CurrentOpenState == VOCalendarEntry.OpenState.Open)
        {
            // Already opened entries stay hidden.
            this.gameObject.SetActive(false);
        }
    }

    private void Callback(Texture2D texture2D)
    {
        // Free aspect lets width and height take the texture size exactly; width is then scaled
        // with the aspect kept.
        this.Image.keepAspectRatio = UIWidget.AspectRatioSource.Free;

        this.Image.mainTexture = texture2D;
        this.Image.width = texture2D.width;
        this.Image.height = texture2D.height;
        this.Image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        this.Image.width = Mathf.FloorToInt(this.Image.width * ImageLoader.ScreenScaleFactor);

        // Reports this entry's index to the popup once its image is ready.
        this.baseCalendar.EntryInitialized(this.index);
    }

    private IEnumerator SetGraphicsAssync(string skin, int index)
    {
        this.index = index;

        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(
            Bootstrap.CdnUrl + "images/calendar/" + skin + "/" + (index + 1) + ".png",
            this.Callback);

        yield return null;
    }
}
