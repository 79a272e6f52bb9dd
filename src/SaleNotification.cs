/*
 * Shows a timed sale notification in one of two panels, chosen by whether the sale has started.
 * ProcessData stores the sale data and turns its relative start, end and payback times into
 * deadlines on Time.realtimeSinceStartup, then calls SetupData to fill the panel. Remote images
 * load through ImageLoader callbacks, and labels come from localisation keys built from the sale
 * Type. For a started sale, a progress bar shows how far the amount has climbed through the
 * payback tiers. Update counts down every frame, switches to the active panel once the data
 * reports the sale started, and closes the notification when the end deadline passes.
 */
using UnityEngine;
using System.Collections;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using System.Collections.Generic;

public class SaleNotification : AbstractNotification<BlackFridayNotificationData>
{
    public GameObject ActiveStateGameObject;
    public GameObject InactiveStateGameObject;

    public UITexture UpperLeftImageTextureActive;
    public UITexture LowerLeftImageTextureActive;
    public UITexture LowerRightImageTextureActive;
    public UITexture UpperBackgroundTextureActive;
    public UITexture UpperBackgroundTextureInactive;
    public UITexture LowerBackgroundTexture;
    public UITexture UpperLeftImageTextureInactive;
    public UITexture LowerLeftImageTextureInactive;
    public UITexture LowerRightImageTextureInactive;

    public GameObject PayoutEntryPrefab;

    public UIProgressBar Progressbar;
    public UISprite ProgressbarGlow;
    public UISprite ProgressbarImage;

    public GameObject ProgressbarEntryBase;
    public UILabel DescriptionTextLabel;
    public UILabel TimerLabel;
    public UILabel PaybackDateLabel;
    public UILabel UpperTitleLabel;
    public UILabel LowerTitleLabel;
    public UILabel PaybackAmountLabel;
    public UILabel BaseAmountLabel;
    public UILabel CurrentAmountLabel;

    public UILabel TitleLabelInactive;
    public UILabel DescriptionLabelInactive;
    public UILabel TimerLabelInactive;
    public UILabel PayoutLabelInactive;
    public UILabel PaybackDurationLabel;

    /// <summary>
    /// Assigned only in ProcessData and read by Update and SetupData, so ProcessData must run
    /// before the first Update.
    /// </summary>
    private VOBlackFriday saleData;

    /// <summary>
    /// Absolute deadlines in realtimeSinceStartup seconds: EndDeltaTime 3600 received at time 100
    /// gives 3700, so at time 1000 the timer shows 2700 remaining. Real time keeps counting while
    /// Time.timeScale is zero.
    /// </summary>
    private float startDeltaTime;
    private float endDeltaTime;
    private float paybackDeltaTime;

    /// <summary>
    /// Holds the payout rows made by SetupProgressbar, so a repeated setup destroys the old rows
    /// before building new ones.
    /// </summary>
    private List<GameObject> contentList;

    /// <summary>
    /// Each loader asks ImageLoader for one URL and yields once; the texture is applied when the
    /// loader calls back, not when the coroutine ends.
    /// </summary>
    private IEnumerator LoadUpperBackground()
    {
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(saleData.UpperBackgroundImageUrl, LoadUpperBackgroundCallback);
        yield return null;
    }

    /// <summary>
    /// Upper background and corner images go to the textures of both panels, so switching panels
    /// needs no reload.
    /// </summary>
    private void LoadUpperBackgroundCallback(Texture2D callbackTexture)
    {
        UpperBackgroundTextureActive.mainTexture = callbackTexture;
        UpperBackgroundTextureInactive.mainTexture = callbackTexture;
    }

    private IEnumerator LoadLowerBackground()
    {
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(saleData.LowerBackgroundImageUrl, LoadLowerBackgroundCallback);
        yield return null;
    }

    private void LoadLowerBackgroundCallback(Texture2D callbackTexture)
    {
        LowerBackgroundTexture.mainTexture = callbackTexture;
    }

    private IEnumerator LoadUpperLeftImage()
    {
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(saleData.UpperLeftImageUrl, LoadUpperLeftImageCallback);
        yield return null;
    }

    private void LoadUpperLeftImageCallback(Texture2D callbackTexture)
    {
        UpperLeftImageTextureActive.mainTexture = callbackTexture;
        UpperLeftImageTextureInactive.mainTexture = callbackTexture;
    }

    private IEnumerator LoadLowerLeftImage()
    {
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(saleData.LowerLeftImageUrl, LoadLowerLeftImageCallback);
        yield return null;
    }

    private void LoadLowerLeftImageCallback(Texture2D callbackTexture)
    {
        LowerLeftImageTextureActive.mainTexture = callbackTexture;
        LowerLeftImageTextureInactive.mainTexture = callbackTexture;
    }

    private IEnumerator LoadLowerRightImage()
    {
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(saleData.LowerRightImageUrl, LoadLowerRightImageCallback);
        yield return null;
    }

    private void LoadLowerRightImageCallback(Texture2D callbackTexture)
    {
        LowerRightImageTextureActive.mainTexture = callbackTexture;
        LowerRightImageTextureInactive.mainTexture = callbackTexture;
    }

    protected override void ProcessData(BlackFridayNotificationData data)
    {
        saleData = data.BlackFriday;

        endDeltaTime = saleData.EndDeltaTime + Time.realtimeSinceStartup;
        startDeltaTime = saleData.StartDeltaTime + Time.realtimeSinceStartup;
        paybackDeltaTime = saleData.StartPayDeltaTime + Time.realtimeSinceStartup;
        SetupData();
    }

    private void SetupData()
    {
        if (saleData.HasStarted)
        {
            ActiveStateGameObject.SetActive(true);
            InactiveStateGameObject.SetActive(false);

            // These coroutines run on Bootstrap.Instance instead of this component, so
            // deactivating this object does not stop them.
            Bootstrap.Instance.StartCoroutine(LoadUpperBackground());
            Bootstrap.Instance.StartCoroutine(LoadLowerBackground());
            Bootstrap.Instance.StartCoroutine(LoadUpperLeftImage());
            Bootstrap.Instance.StartCoroutine(LoadLowerLeftImage());
            Bootstrap.Instance.StartCoroutine(LoadLowerRightImage());

            LowerTitleLabel.text = Loca.Get("sale_" + saleData.Type + "_lower_title");
            UpperTitleLabel.text = Loca.Get("sale_" + saleData.Type + "_upper_title");
            DescriptionTextLabel.text = Loca.Get("sale_" + saleData.Type + "_inactive_desc_label");
            // Payback is shown in whole units: Amount 250 at 15 percent gives floor(37.5) = 37.
            PaybackAmountLabel.text = Mathf.FloorToInt(saleData.Amount * (saleData.CurrentPayback() / 100f)).ToString();
            // The duration is the span between payback start and end from the data, not a running
            // countdown.
            PaybackDurationLabel.text = Loca.Get("sale_payback_duration").Replace("[duration]", DateUtils.timeSpanString(saleData.EndPayDeltaTime - saleData.StartPayDeltaTime, false));

            // White is the fallback colour. TryParseHtmlString still writes its out value when
            // parsing fails, so the parsed colour is only applied on success.
            Color color = new Color(1, 1, 1);
            string identifier = Loca.Get(saleData.ColorLocaIdentifier);
            Color parsedColor;
            if (ColorUtility.TryParseHtmlString(identifier, out parsedColor))
                color = parsedColor;
            ProgressbarGlow.color = color;
            ProgressbarImage.color = color;

            CurrentAmountLabel.text = saleData.Amount.ToString();

            StartCoroutine(SetupProgressbar());
        }
        else
        {
            ActiveStateGameObject.SetActive(false);
            InactiveStateGameObject.SetActive(true);

            // The inactive state loads four images; the lower background texture belongs only to
            // the active panel.
            Bootstrap.Instance.StartCoroutine(LoadUpperBackground());

            Bootstrap.Instance.StartCoroutine(LoadUpperLeftImage());
            Bootstrap.Instance.StartCoroutine(LoadLowerLeftImage());
            Bootstrap.Instance.StartCoroutine(LoadLowerRightImage());

            TitleLabelInactive.text = Loca.Get("sale_" + saleData.Type + "_inactive_title");
            DescriptionLabelInactive.text = Loca.Get("sale_" + saleData.Type + "_inactive_desc_label");
        }
    }

    private void Update()
    {
        if (saleData.HasStarted)
        {
            // When the data reports a start while the active panel is not in the hierarchy, the
            // full setup runs again, switching panels and loading images.
            if (!ActiveStateGameObject.activeInHierarchy)
            {
                SetupData();
            }
            // Closes once the end deadline passes; the labels below are still written this frame.
            if (endDeltaTime - Time.realtimeSinceStartup <= 0)
            {
                CloseInstant();
            }

            // Timers are recomputed every frame from the stored deadlines and written into the
            // localised text's [date] placeholder.
            TimerLabel.text = Loca.Get("sale_" + saleData.Type + "_endtime_label").Replace("[date]", DateUtils.timeSpanString(endDeltaTime - Time.realtimeSinceStartup, false));
            PaybackDateLabel.text = Loca.Get("sale_" + saleData.Type + "_payback_label").Replace("[date]", DateUtils.timeSpanString(paybackDeltaTime - Time.realtimeSinceStartup, false));
        }
        else
        {
            TimerLabelInactive.text = Loca.Get("sale_" + saleData.Type + "_starttime_label").Replace("[date]", DateUtils.timeSpanString(startDeltaTime - Time.realtimeSinceStartup, false));
            PayoutLabelInactive.text = Loca.Get("sale_" + saleData.Type + "_payback_label").Replace("[date]", DateUtils.timeSpanString(paybackDeltaTime - Time.realtimeSinceStartup, false));
        }
    }

    private IEnumerator SetupProgressbar()
    {
        if (contentList == null)
        {
            contentList = new List<GameObject>();
        }

        for (int i = 0; i < contentList.Count; i++)
        {
            Destroy(contentList[i]);
        }

        contentList.Clear();

        // Payback needs at least one entry, since the last one is read below. Rows are spaced 800
        // / count apart, e.g. four tiers give 200, placing rows at 200, 400 and 600.
        float offset = 800f / saleData.Payback.Count;
        float progressValue = 0;

        float currentAmount = 0;
        // Upper bound used when Amount reaches every tier: twice the last tier's amount.
        float nextAmount = saleData.Payback[saleData.Payback.Count - 1].Amount * 2;

        for (int i = 0; i < saleData.Payback.Count; i++)
        {
            // Tier 0 is not drawn as a row; its percentage goes to BaseAmountLabel.
            if (i == 0)
            {
                BaseAmountLabel.text = saleData.Payback[i].Payback + "%";
            }
            else
            {
                GameObject payoutEntry = Instantiate(PayoutEntryPrefab);
                payoutEntry.transform.parent = ProgressbarEntryBase.transform;
                payoutEntry.transform.localScale = Vector3.one;
                payoutEntry.transform.localPosition = new Vector3(0, i * (offset), 0);
                payoutEntry.GetComponent<SalesPaybackEntry>().Payback = saleData.Payback[i];
                contentList.Add(payoutEntry);
            }
        }
        // Each tier reached adds a slice of 1/count, and the first tier not reached becomes
        // nextAmount and ends the walk. Tier 0's amount is never compared, and currentAmount
        // starts at 0.
        for (int i = 1; i < saleData.Payback.Count; i++)
        {
            if (saleData.Amount >= saleData.Payback[i].Amount)
            {
                currentAmount = saleData.Payback[i].Amount;
                progressValue += 1f / saleData.Payback.Count;
            }
            else
            {
                nextAmount = saleData.Payback[i].Amount;
                break;
            }
        }

        // Adds the reached fraction of the current slice: with tiers 0, 100, 200 and 400 and
        // Amount 150, tier 1 gives 0.25, plus (50/100)*0.25, for 0.375.
        progressValue += ((saleData.Amount - currentAmount) / (nextAmount - currentAmount)) * (1f / saleData.Payback.Count);

        // The fixed 0.06 is subtracted and the result clamped to 0..1, so 0.375 shows as 0.315 and
        // any progress below 0.06 shows empty.
        Progressbar.value = Mathf.Clamp01(progressValue - 0.06f);
        yield return null;
    }
}
