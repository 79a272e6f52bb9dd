/*
 * Records request/response pairs and shows them in an NGUI debug overlay with frame rate and queue
 * statistics. AddRequest stores a request as pending under its id, and AddResponse moves it to
 * DoneRequests, recomputes the average time and adds a list entry. Clicking that entry calls
 * SetDetails to show the full request and response text. Instance is set in Awake but the
 * collections are only created in Start, so calls made between the two throw. Without
 * Bootstrap.DebugAccess only the latest completed request is kept and the per-frame statistics
 * stop updating.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Newtonsoft.Json;

using GalsaNia.Quatatia;

using UnityEngine;

/// <summary>
/// <see cref="DebugPanel"/> class
/// </summary>
public class DebugPanel : MonoBehaviour
{
    /// <summary>
    /// Maximum characters per detail label; longer detail text is split across several labels of
    /// this size.
    /// </summary>
    private const int DetailSplitLenght = 5000;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public GameObject Background;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public GameObject DetailPrefab;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UITable DetailTable;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public GameObject EntryPrefab;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UILabel FpsCounterLabel;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UILabel RequestQueueLabel;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UILabel AverageRequestTimeLabel;

    /// <summary>
    /// Mean RequestTime over DoneRequests, recomputed after every response.
    /// </summary>
    private float averageRequestTime = 0f;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public UIGrid RequestGrid;

    /// <summary>
    /// Exponentially smoothed frame time in seconds, used for the FPS readout.
    /// </summary>
    private float deltaTime = 0.0f;

    /// <summary>
    /// Detail labels created by SetDetails, kept so ClearDetails can destroy them.
    /// </summary>
    private List<Transform> detailTransforms;

    /// <summary>
    /// List entries created by SetEntry, kept so ClearEntries can destroy them.
    /// </summary>
    private List<Transform> entries;

    /// <summary>
    /// Clip offset of the detail scroll panel, captured in Start.
    /// </summary>
    private Vector2 initOffset;

    // Initial position of the detail table to keep the start position after details been cleared
    private Vector3 initPosition;

    /// <summary>
    /// Requests awaiting a response, keyed by id; adding a repeated id overwrites the earlier
    /// entry.
    /// </summary>
    private Dictionary<int, DebugPanelDataset> PendingRequests;

    /// <summary>
    /// Id of the most recently added request, set in AddRequest rather than on completion; read by
    /// GetLastRequest.
    /// </summary>
    private int lastDoneRequestId = 0;

    /// <summary>
    /// Read by ErrorLoggerService when it builds an error report; nothing in this class assigns it.
    /// </summary>
    public string LastResponse { get; set; }

    /// <summary>
    /// Set in Awake, so the last DebugPanel to wake is the one used.
    /// </summary>
    public static DebugPanel Instance { get; private set; }

    /// <summary>
    /// Completed requests keyed by id, read by DebugPanelEntry.Setup and SetDetails.
    /// </summary>
    public Dictionary<int, DebugPanelDataset> DoneRequests { get; private set; }

    #region public methods

    /// <summary>
    /// Add request data to the request list
    /// </summary>
    /// <param name="id">Request id</param>
    /// <param name="request">Request data</param>
    public void AddRequest(int id, string request)
    {
        // Request text over 1000 characters is truncated before storage. Constructing the dataset
        // also starts its timer.
        var debugData = new DebugPanelDataset(id, request.Length > 1000 ? request.Substring(0, 999) : request);

        this.PendingRequests[id] = debugData;
        this.lastDoneRequestId = id;
    }

    /// <summary>
    /// Set response data for the requet
    /// </summary>
    /// <param name="id">Request id</param>
    /// <param name="response">Response data</param>
    public void AddResponse(int id, string response, float? time = null)
    {
        // Throws KeyNotFoundException unless AddRequest was called with this id and no response
        // has been recorded for it yet.
        var debugData = this.PendingRequests[id];
        debugData.SetResponse(response, time);

        // Without debug access, earlier results and their list entries are discarded, so only this
        // response is kept and shown.
        if (!Bootstrap.DebugAccess)
        {
            this.DoneRequests.Clear();
            this.ClearEntries();
        }

        this.PendingRequests.Remove(id);
        this.DoneRequests[id] = debugData;

        // Runs after the insertion above, so DoneRequests holds at least one entry and the average
        // never divides by zero.
        this.CalculateAverageRequestTime();

        // Must follow the move into DoneRequests, because DebugPanelEntry.Setup reads the dataset
        // from there.
        this.SetEntry(id);
    }

    public void OnClear()
    {
        this.ClearEntries();
        this.ClearDetails();
    }

    #endregion

    #region private methods

    private void CalculateAverageRequestTime()
    {
        this.averageRequestTime = 0f;
        // Keys are copied to a list so the dictionary can be walked by index.
        var keys = new List<int>(this.DoneRequests.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            this.averageRequestTime += this.DoneRequests[keys[i]].RequestTime;
        }

        // Example: times of 0.2 s and 0.5 s average to 0.35 s, which lands in the yellow band.
        this.averageRequestTime = this.averageRequestTime / keys.Count;
        var color = string.Empty;
        // Bands: red above one second, yellow above 0.25 s, green otherwise. The text is wrapped
        // in NGUI color tags.
        if (this.averageRequestTime > 1f)
        {
            color = "[FF0000]Average Request Time: " + this.averageRequestTime.ToString("f3") + "sec.[-]";
        }
        else if (this.averageRequestTime > 0.25f)
        {
            color = "[FFFF00]Average Request Time: " + this.averageRequestTime.ToString("f3") + "sec.[-]";
        }
        else
        {
            color = "[00FF00]Average Request Time: " + this.averageRequestTime.ToString("f3") + "sec.[-]";
        }

        this.AverageRequestTimeLabel.text = color;
    }

    /// <summary>
    /// Creaty and set the detail transforms
    /// </summary>
    /// <param name="id">Request id</param>
    public void SetDetails(int id)
    {
        // remove old data
        this.ClearDetails();

        // create detail strings
        var detail = string.Empty;
        // Every lookup below needs the id in DoneRequests; DebugPanelEntry only passes ids it was
        // set up from.
        detail += "RequestId: " + id;
        detail += "\n";
        var color = string.Empty;
        if (this.DoneRequests[id].RequestTime > 1f)
        {
            color = "[FF0000]" + this.DoneRequests[id].RequestTime.ToString("f3") + "sec.[-]";
        }
        else if (this.DoneRequests[id].RequestTime > 0.25f)
        {
            color = "[FFFF00]" + this.DoneRequests[id].RequestTime.ToString("f3") + "sec.[-]";
        }
        else
        {
            color = "[00FF00]" + this.DoneRequests[id].RequestTime.ToString("f3") + "sec.[-]";
        }
        detail += "ExecutionTime: " + color;
        detail += "\n\n\n-----------------------------------------\n\n";
        detail += "Request: \n\n";
        detail += this.DoneRequests[id].Request;
        detail += "\n\n\n-----------------------------------------\n\n";
        detail += "Response: \n\n";
        // DeserializeObject parses the response into a JSON token, and string concatenation calls
        // the token's ToString, which produces indented JSON. A response that isn't valid JSON
        // throws here.
        detail += JsonConvert.DeserializeObject(this.DoneRequests[id].Response);
        detail += "\n\n";

        var details = new List<string>();
        int segments;
        // Worked example: a 12000 character detail yields segments of 5000, 5000 and 2000
        // characters.
        for (segments = 0; detail.Length > (segments * DetailSplitLenght); segments++)
        {
            // The loop runs while the segment's start offset is inside the string. The length is
            // the full split size unless the remaining tail is shorter, so segments ends equal to
            // details.Count.
            details.Add(detail.Substring(segments * DetailSplitLenght,
                segments * DetailSplitLenght + DetailSplitLenght < detail.Length
                ? DetailSplitLenght
                : detail.Length - (segments * DetailSplitLenght)));
        }

        // add each segment of the detail to the table
        for (int i = 0; i < segments; i++)
        {
            // instantiate segment prefab
            var detailEntry = GameObject.Instantiate(this.DetailPrefab) as GameObject;
            // Each segment gets its own label, wrapped in a black color tag.
            detailEntry.GetComponentInChildren<UILabel>().text = "[000000]" + details[i] + "[-]";
            detailEntry.transform.parent = this.DetailTable.transform;
            // Scale and position are reset after reparenting so the prefab sits at the table
            // origin before Reposition lays it out.
            detailEntry.transform.localScale = new Vector3(1, 1, 1);
            detailEntry.transform.localPosition = new Vector3();
            // add segment transfrom to the list
            this.detailTransforms.Add(detailEntry.transform);

            // reset the table
            this.DetailTable.GetComponent<UITable>().Reposition();
        }

        // reset detail table to the original position to keep the search
        this.DetailTable.transform.parent.localPosition = this.initPosition;
        // Restores the panel position and clip offset captured in Start, so each new detail view
        // opens scrolled to the start.
        this.DetailTable.transform.parent.GetComponent<UIPanel>().clipOffset = this.initOffset;
    }

    /// <summary>
    /// Get last request send
    /// </summary>
    /// <returns>Last request data</returns>
    public DebugPanelDataset GetLastRequest()
    {
        // Pending is checked first, then done. If neither holds the id, a blank dataset with id 0
        // and an empty request is returned, for example before any request was sent.
        return this.PendingRequests.ContainsKey(this.lastDoneRequestId)
               ? this.PendingRequests[this.lastDoneRequestId]
               : (this.DoneRequests.ContainsKey(this.lastDoneRequestId)
               ? this.DoneRequests[this.lastDoneRequestId]
               : new DebugPanelDataset(0, string.Empty));
    }

    /// <summary>
    /// Toggle visibility
    /// </summary>
    public void ToggleActive()
    {
        // Based on activeInHierarchy, so when a parent is inactive the Background is set active
        // rather than hidden.
        this.Background.SetActive(!this.Background.activeInHierarchy);
    }

    /// <summary>
    /// Awake instanced
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    private void ClearDetails()
    {
        // set entries to be removed
        for (int i = 0; i < this.detailTransforms.Count; i++)
        {
            // Object.Destroy removes objects at frame end; the list is cleared right away so the
            // same transforms aren't destroyed again.
            Object.Destroy(this.detailTransforms[i].gameObject);
        }

        // reset list
        this.detailTransforms.Clear();
    }

    private void ClearEntries()
    {
        // set entries to be removed
        for (int i = 0; i < this.entries.Count; i++)
        {
            Object.Destroy(this.entries[i].gameObject);
        }

        // reset list
        this.entries.Clear();
    }

    private void SetEntry(int id)
    {
        var entry = GameObject.Instantiate(this.EntryPrefab) as GameObject;
        entry.transform.parent = this.RequestGrid.transform;
        entry.transform.localScale = new Vector3(1, 1, 1);
        entry.transform.localPosition = new Vector3();
        // Setup reads DoneRequests[id], so the id must already be there.
        entry.GetComponent<DebugPanelEntry>().Setup(id);
        this.entries.Add(entry.transform);

        // Lays out the grid again so the new entry gets its place.
        this.RequestGrid.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Called after start
    /// </summary>
    private void Start()
    {
        this.PendingRequests = new Dictionary<int, DebugPanelDataset>();
        this.DoneRequests = new Dictionary<int, DebugPanelDataset>();
        this.detailTransforms = new List<Transform>();
        this.entries = new List<Transform>();
        // Captured once so SetDetails can return the scroll view to this start state.
        this.initPosition = this.DetailTable.transform.parent.localPosition;
        this.initOffset = this.DetailTable.transform.parent.GetComponent<UIPanel>().clipOffset;
    }

    /// <summary>
    /// Update every frame
    /// </summary>
    private void Update()
    {
        // Without debug access the labels keep their last text and FPS smoothing pauses.
        if (!Bootstrap.DebugAccess)
        {
            return;
        }

        // calculate fps
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

        // show how many fps the game is running
        var fps = Mathf.RoundToInt(1.0f / deltaTime);
        // With targetFrameRate 60: above 45 is green, above 30 is yellow, anything else red.
        if (fps > Application.targetFrameRate * 0.75f)
        {
            FpsCounterLabel.text = "[00FF00]FPS: " + fps + "[-]";
        }
        else if (fps > Application.targetFrameRate * 0.5f)
        {
            FpsCounterLabel.text = "[FFFF00]FPS: " + fps + "[-]";
        }
        else
        {
            FpsCounterLabel.text = "[FF0000]FPS: " + fps + "[-]";
        }

        // show how many requests are still processed
        var pendings = this.PendingRequests.Count;
        // Zero or one pending is green, two to four is yellow, five or more is red.
        if (pendings < 2)
        {
            RequestQueueLabel.text = "[00FF00]Pending Requests: " + pendings + "[-]";
        }
        else if (pendings < 5)
        {
            RequestQueueLabel.text = "[FFFF00]Pending Requests: " + pendings + "[-]";
        }
        else
        {
            RequestQueueLabel.text = "[FF0000]Pending Requests: " + pendings + "[-]";
        }
    }

    #endregion
}
