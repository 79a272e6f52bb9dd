/*
 * Rebuilds the shop list each time the object is enabled. OnEnable clears the old rows and creates
 * one row per config entry not marked IsProductPackage, parenting each row under ContentGrid and
 * setting it up by index. It then starts Reposition, which waits several frames before laying out
 * the grid and scroll view. It also swaps the first-purchase art and text based on HasPaidPremium
 * and fills the localized header. Disabling publishes an overlay message, and OnClose delegates to
 * PaymentController.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;

using GalsaNia.Quatatia.Modules.Navigator.Messages;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Services;

using UnityEngine;

public class PaymentGUI : MonoBehaviour
{
    public Transform PaymentEntryPrefab = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UIGrid ContentGrid = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UILabel BubbleText = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public Transform DiamontTransform = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UILabel Headline = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public Transform RabbitTransform = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UILabel SalesTax = null;

    private List<Transform> contentList = null;

    public void OnClose()
    {
        PaymentController.Instance.Close();
    }

    private void OnDisable()
    {
        // Sends a ToggleOverlayMessage with false and FullyModal whenever the object is disabled.
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ToggleOverlayMessage(this, false, WindowMode.FullyModal));
    }

    private void OnEnable()
    {
        this.ClearContent();

        // The row count is the number of non-package entries, recomputed by the loop condition on
        // every pass. Row index i goes to PaymentItem.Setup, which picks
        // StoreController.products.all[i], so rows map by position to the store's product list,
        // not to the filtered entries.
        for (var i = 0; i < PaymentController.Instance.PaymentConfig.Where((each) => !each.Value.IsProductPackage).Count(); i++)
        {
            var row = UnityEngine.Object.Instantiate(this.PaymentEntryPrefab);
            row.gameObject.layer = 31;

            row.parent             = this.ContentGrid.transform;
            // Setting Transform.parent keeps the world position, so local position and scale are
            // reset to sit at the grid's origin until the grid repositions.
            row.localPosition      = Vector3.zero;
            row.localScale         = new Vector3(1f, 1f, 1f);

            this.contentList.Add(row);

            // contentList[i] is the row just added, because ClearContent emptied the list and rows
            // are appended in index order.
            this.contentList[i].GetComponent<PaymentItem>().Setup(i);
        }

        this.StartCoroutine(this.Reposition());

        // If HasPaidPremium is false, the rabbit and first-payment bubble text are shown;
        // otherwise the diamond is shown and BubbleText keeps whatever it held before.
        var isFirstTime = !ServiceLocator.Instance.GetService<ISettingsManager>().Settings.HasPaidPremium;

        if (isFirstTime)
        {
            this.RabbitTransform.gameObject.SetActive(true);
            this.DiamontTransform.gameObject.SetActive(false);

            this.BubbleText.text = Loca.Get("label_firstpaymentitemdesc");
        }
        else
        {
            this.RabbitTransform.gameObject.SetActive(false);
            this.DiamontTransform.gameObject.SetActive(true);
        }

        this.Headline.text = PaymentController.Instance.GetText("payment_header");
        this.SalesTax.text = PaymentController.Instance.GetText("payment_salesTax");

        this.Headline.SetDirty();
        this.SalesTax.SetDirty();
    }

    /// <summary>
    /// Waits three end-of-frames, then asks the grid to reposition. It waits two more, refreshes
    /// the scrollbars, waits two more, and sets the horizontal scrollbar to 1. The grid's parent
    /// must carry a UIScrollView with a horizontalScrollBar, or the later steps throw.
    /// </summary>
    private IEnumerator Reposition()
    {
        var i = 0;

        while (i < 3)
        {
            yield return new WaitForEndOfFrame();
            i++;
        }

        this.ContentGrid.repositionNow = true;

        i = 0;

        while (i < 2)
        {
            yield return new WaitForEndOfFrame();
            i++;
        }

        this.ContentGrid.transform.parent.GetComponent<UIScrollView>().UpdateScrollbars();

        i = 0;

        while (i < 2)
        {
            yield return new WaitForEndOfFrame();
            i++;
        }

        this.ContentGrid.transform.parent.GetComponent<UIScrollView>().horizontalScrollBar.value = 1f;
    }

    /// <summary>
    /// Creates the list on first use. Unity's Destroy takes effect at the end of the frame, so old
    /// rows still exist until then.
    /// </summary>
    private void ClearContent()
    {
        if (this.contentList == null)
        {
            this.contentList = new List<Transform>();
        }

        for (var i = 0; i < this.contentList.Count; i++)
        {
            Destroy(this.contentList[i].gameObject);
        }

        this.contentList.Clear();
    }
}
