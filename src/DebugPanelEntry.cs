/*
 * One row in the debug panel's request list. Setup fills the id, a color-coded duration and the
 * request text from DebugPanel.Instance.DoneRequests. A click asks the panel to show that
 * request's details.
 */
using System.Diagnostics.CodeAnalysis;

using GalsaNia.Quatatia;

using UnityEngine;

/// <summary>
/// <see cref="DebugPanelEntry"/> class
/// </summary>
public class DebugPanelEntry : MonoBehaviour
{
    /// <summary>
    /// Stored by Setup and passed back to DebugPanel.SetDetails on click.
    /// </summary>
    private int id;

    /// <summary>
    /// Request entry to get more details
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UILabel RequestLabel;

    /// <summary>
    /// Executing time of the request
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UILabel TimeLabel;

    #region public methods

    /// <summary>
    /// Show request details
    /// </summary>
    public void OnClick()
    {
        DebugPanel.Instance.SetDetails(this.id);
    }

    /// <summary>
    /// Setzp entry data
    /// </summary>
    /// <param name="requestId">Request id</param>
    public void Setup(int requestId)
    {
        this.id = requestId;
        var color = string.Empty;
        // Throws KeyNotFoundException for an id not yet completed; DebugPanel.SetEntry calls Setup
        // only after the move into DoneRequests. Colors are red above one second, yellow above
        // 0.25 s and green otherwise, so 0.3 s shows yellow as 0.300sec.
        if (DebugPanel.Instance.DoneRequests[requestId].RequestTime > 1f)
        {
            color = "[FF0000]" + DebugPanel.Instance.DoneRequests[requestId].RequestTime.ToString("f3") + "sec.[-]";
        }
        else if (DebugPanel.Instance.DoneRequests[requestId].RequestTime > 0.25f)
        {
            color = "[FFFF00]" + DebugPanel.Instance.DoneRequests[requestId].RequestTime.ToString("f3") + "sec.[-]";
        }
        else
        {
            color = "[00FF00]" + DebugPanel.Instance.DoneRequests[requestId].RequestTime.ToString("f3") + "sec.[-]";
        }
        this.TimeLabel.text = color;
        // Shows as id, colon, request text, for example "7: " followed by the stored request.
        this.RequestLabel.text = DebugPanel.Instance.DoneRequests[requestId].Id + ": "
                                 + DebugPanel.Instance.DoneRequests[requestId].Request;
    }

    #endregion
}
