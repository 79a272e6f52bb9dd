/*
 * Drives the HUD button for the sale: before it starts the button shows a start countdown, and
 * while it runs it shows the cashback coins and the time left. Setup stores the sale object, and
 * SetData picks the phase from StartDeltaTime and EndDeltaTime and turns the delta into an
 * absolute deadline on the realtimeSinceStartup clock. Update counts down to that deadline. When
 * the deadline passes, it zeroes the current phase's delta on the stored object and runs SetData
 * again, which moves the button to the next phase. A click passes the remaining seconds and the
 * phase to BlackFridayManager.
 */
using System.Collections;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class BlackFridayButton : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by BlackFridayManager, so the button must have woken before the
    /// manager receives a sale.
    /// </summary>
    public static BlackFridayButton Instance { get; private set; }
    public Transform BackgroundTransform;
    public UILabel CoinsLabel;
    public UILabel DescriptionLabel;
    public Transform Icon;
    public UILabel StartTimerLabel;
    private bool hasStarted;
    /// <summary>
    /// Absolute deadline in realtimeSinceStartup seconds; the time left is always timer minus the
    /// current realtimeSinceStartup.
    /// </summary>
    private float timer;
    private VOBlackFriday data;
    public UITexture BackgroundTexture;

    public void OnClick()
    {
        // For example, timer 500 at a clock of 380 passes 120 seconds, along with whether the sale
        // is running.
        ServiceLocator.Instance.GetService<BlackFridayManager>().OpenInfoPopup(timer - Time.realtimeSinceStartup, hasStarted);
    }

    public void Setup(VOBlackFriday set)
    {
        data = set;
        SetData();
    }

    private void SetData()
    {
        BackgroundTransform.gameObject.SetActive(false);

        // A positive StartDeltaTime means the start-countdown phase. For example, 3600 at a clock
        // of 20 sets the deadline to 3620.
        if (data.StartDeltaTime > 0)
        {
            timer = data.StartDeltaTime + Time.realtimeSinceStartup;
            DescriptionLabel.text = Loca.Get("black_friday_hud_start");
            DescriptionLabel.color = Color.black;
            Icon.gameObject.SetActive(false);
            StartTimerLabel.gameObject.SetActive(true);
            CoinsLabel.gameObject.SetActive(false);
            hasStarted = false;
            BackgroundTransform.gameObject.SetActive(true);

            // The background is loaded once; a texture already loaded in the start phase is kept
            // when the sale phase begins.
            if (BackgroundTexture.mainTexture == null)
            {
                StartCoroutine(LoadBackgroundImage());
            }
        }
        else if (data.EndDeltaTime > 0)
        {
            timer = data.EndDeltaTime + Time.realtimeSinceStartup;
            DescriptionLabel.color = Color.red;
            Icon.gameObject.SetActive(true);
            // Amount times the payback percent, rounded down. For example, 1000 at 15 percent
            // gives 150.
            CoinsLabel.text = Mathf.FloorToInt(data.Amount * (data.CurrentPayback() / 100f)).ToString();
            StartTimerLabel.gameObject.SetActive(false);
            CoinsLabel.gameObject.SetActive(true);
            hasStarted = true;
            BackgroundTransform.gameObject.SetActive(true);
            
            if (BackgroundTexture.mainTexture == null)
            {
                StartCoroutine(LoadBackgroundImage());
            }
        }
        else
        {
            // With no phase left, the background stays hidden from the first line, and its texture
            // is cleared so a later sale loads its own.
            BackgroundTexture.mainTexture = null;
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        BackgroundTransform.gameObject.SetActive(false);
    }

    private void Update()
    {
        var seconds = timer - Time.realtimeSinceStartup;

        // The stored object is the same instance the manager holds, so zeroing the delta here also
        // changes the manager's copy; SetData then takes the next branch.
        if (seconds <= 0 && data != null)
        {
            if (!hasStarted)
            {
                data.StartDeltaTime = 0;
            }
            else
            {
                data.EndDeltaTime = 0;
            }
            
            SetData();
            return;
        }
        
        if (hasStarted)
        {
            DescriptionLabel.text = DateUtils.timeSpanString(seconds, false);
        }
        else
        {
            StartTimerLabel.text = DateUtils.timeSpanString(seconds, false);
        }
    }
    
    /// <summary>
    /// Only starts the load and yields one frame; the texture arrives later through the callback.
    /// </summary>
    IEnumerator LoadBackgroundImage()
    {
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(data.ButtonBackgroundImageUrl, LoadUpperLeftImageCallback);
        yield return null;
    }
    
    private void LoadUpperLeftImageCallback(Texture2D callbackTexture)
    {
        BackgroundTexture.mainTexture = callbackTexture;
    }
}
