using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Sound;
using UnityEngine;

/// <summary>
/// Overlay for triggering screenshot acitvities.
/// </summary>
public class ScreenshotOverlay : MonoBehaviour
{
    /// <summary>
    /// Overlay background
    /// </summary>
    public GameObject Background;

    /// <summary>
    /// Full screen shutter effect
    /// </summary>
    public GameObject Shutter; 

    /// <summary>
    /// Gets the instance of the singleton.
    /// </summary>
    public static ScreenshotOverlay Instance { get; private set; }

    /// <summary>
    /// Hides overlay.
    /// </summary>
    public void Hide()
    {
        this.Background.SetActive(false);
    }

    /// <summary>
    /// Shows overlay.
    /// </summary>
    /// <param name="rec"></param>
    public void Show(IScreenshotReciver rec)
    {
        this.reciver = rec;
        this.Background.SetActive(true);
    }

    /// <summary>
    /// Takes a screenshot.
    /// </summary>
    public void TakeScreenshot()
    {
        // Ignores repeated triggers until the shutter tween finishes and clears the flag.
        if (this.inProgress)
        {
            return;
        }

        this.inProgress = true;

        // trigger visual effects and request screenshot taking
        this.PlayScreenshotEffects();
        // Captured right away while the shutter tween runs; the receiver is told separately when
        // the effects end.
        ScreenshotUtil.Instance.TakeScreenshot(this.reciver);
    }

    /// <summary>
    /// Unity event functions.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Called when the shutter tween has finished.
    /// </summary>
    private void OnTweenFinished()
    {
        // Runs when the shutter tween finishes; resets the progress guard and hides the overlay
        // before notifying the receiver.
        this.Shutter.SetActive(false);
        this.inProgress = false;
        this.Hide();
        this.reciver.ScreenshotVisualEffectsDone();
    }

    /// <summary>
    /// Trigger screenshot visual effects and sound.
    /// </summary>
    private void PlayScreenshotEffects()
    {
        this.Shutter.SetActive(true);
        // Rewinds so every screenshot plays the full fade, not just the tail left from the last
        // one.
        this.tween.ResetToBeginning();
        this.tween.PlayForward();

        // sound
        var sound = ServiceLocator.Instance.GetService<ISoundManager>();
        sound.PlaySound("shutter_sound");
    }

    /// <summary>
    /// Unity event functions.
    /// </summary>
    private void Start()
    {
        // Tween is found in Start, so effects played before Start would find no tween.
        this.tween = this.Shutter.GetComponent<TweenAlpha>();
        this.tween.AddOnFinished(new EventDelegate.Callback(this.OnTweenFinished));
    }

    #region IState

    private bool inProgress;
    private TweenAlpha tween;
    private IScreenshotReciver reciver;

    /// <summary>
    /// Represents the screenshot mode,
    /// </summary>
    public enum Mode
    {
        FacebookShare,

        Contest
    }

    #endregion
}
