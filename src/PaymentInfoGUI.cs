/*
 * One-button info dialog reachable through a static Instance. Setup fills both labels, stores an
 * optional callback and shows the background. OnClose runs that callback if one is set, then hides
 * the background. Awake registers the instance and starts hidden.
 */
using System;

using GalsaNia.Quatatia.Services;

using UnityEngine;

public class PaymentInfoGUI : MonoBehaviour
{
    public static PaymentInfoGUI Instance { get; private set; }

    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public Transform Background = null;

    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UILabel ButtonLabel = null;

    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UILabel TextLabel = null;

    /// <summary>
    /// Replaced on every Setup and not cleared by OnClose, so closing again without a new Setup
    /// runs the same callback again.
    /// </summary>
    private Action callback;

    public void OnClose()
    {
        if (this.callback != null)
        {
            this.callback();
        }

        this.Background.gameObject.SetActive(false);
    }

    public void Setup(string labelText, string buttonText, Action callback = null)
    {
        this.TextLabel.text   = labelText;
        this.ButtonLabel.text = buttonText;
        this.callback         = callback;

        this.Background.gameObject.SetActive(true);
    }

    private void Awake()
    {
        PaymentInfoGUI.Instance = this;

        // Hidden at start, so the dialog appears only after Setup.
        this.Background.gameObject.SetActive(false);
    }
}
