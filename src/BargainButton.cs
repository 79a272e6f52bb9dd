/*
 * Shows a timed bargain button in the scrollable button bar. BargainManager passes a VOBargain to
 * Setup, which turns its relative RemainingTime into an absolute realtime deadline, shows or hides
 * the background and asks ScrollButtonBehaviour to re-sort. Update counts down to that deadline
 * each frame and hides the button once it passes. OnClick hands the seconds still left back to
 * BargainManager to open the popup.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using UnityEngine;

public class BargainButton : MonoBehaviour, IScrollableButton
{
    public Transform BackgroundTransform;
    public UI2DSprite CardImageSprite;
    public UILabel TimerLabel;
    /// <summary>
    /// Absolute deadline in Time.realtimeSinceStartup seconds. It stays zero until Setup runs, so
    /// Update sees no time left.
    /// </summary>
    private float timer;

    public static BargainButton Instance { get; private set; }

    public bool IsEnabled
    {
        // Visibility comes from the background object; assigning IsEnabled has no effect.
        get { return BackgroundTransform.gameObject.activeInHierarchy; }
        set { }
    }

    public int Priority
    {
        get { return 30; }
    }

    public void SetSortingName(string sorting)
    {
        // Replaces the prefix before the first underscore: "05_Bargain" with "02" gives
        // "02_Bargain", and a name with no underscore is kept whole.
        var parts = gameObject.name.Split('_');
        var name = parts.Length > 1 ? parts[1] : parts[0];
        gameObject.name = sorting + "_" + name;
    }
    
    public void OnClick()
    {
        ServiceLocator.Instance.GetService<BargainManager>().OpenPopup(timer - Time.realtimeSinceStartup);
    }

    public void Setup(VOBargain set)
    {
        timer = Time.realtimeSinceStartup + set.RemainingTime;
        if (set.RemainingTime > 0)
        {
            BackgroundTransform.gameObject.SetActive(true);
            // After a restart the start data brings the bargain before the park is loaded again,
            // and CardUtils gives no picture until then.
            CardImageSprite.sprite2D = CardUtils.GetCardImageSprite(ServiceLocator.Instance.GetService<ICardManager>().GetCard(set.CardId))?.Sprite;
        }
        else
        {
            BackgroundTransform.gameObject.SetActive(false);
        }
        ScrollButtonBehaviour.Instance.Refresh();
    }

    private void Awake()
    {
        // Set in Awake so that BargainManager can reach the button when a bargain arrives.
        Instance = this;
    }

    private void Start()
    {
        BackgroundTransform.gameObject.SetActive(false);
    }

    private void Update()
    {
        var remainingTime = timer - Time.realtimeSinceStartup;
        if (remainingTime <= 0)
        {
            if (BackgroundTransform.gameObject.activeSelf)
            {
                BackgroundTransform.gameObject.SetActive(false);
                ScrollButtonBehaviour.Instance.Refresh();
            }
            return;
        }
        TimerLabel.text = DateUtils.TimeStringWithoutHours(remainingTime);
        if (remainingTime <= 0)
        {
            BackgroundTransform.gameObject.SetActive(false);
            ScrollButtonBehaviour.Instance.Refresh();
        }
    }
}
