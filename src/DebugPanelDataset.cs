/*
 * Holds one request's id, text, response and elapsed time. The clock starts at construction from
 * Time.realtimeSinceStartup and stops in SetResponse.
 */
using UnityEngine;

/// <summary>
/// <see cref="DebugPanelDataset"/> class
/// </summary>
public class DebugPanelDataset
{
    private readonly float initTime;

    private string response;

    public DebugPanelDataset(int id, string request)
    {
        this.Id = id;
        this.Request = request;
        this.initTime = Time.realtimeSinceStartup;
    }

    public int Id { get; private set; }

    public string Request { get; private set; }

    public string Response
    {
        get
        {
            return this.response;
        }
    }

    /// <summary>
    /// Zero until SetResponse runs.
    /// </summary>
    public float RequestTime { get; private set; }

    public void SetResponse(string responseData, float? time)
    {
        this.response = responseData;
        if (time != null)
        {
            // A passed time must be a realtimeSinceStartup reading: a start at 10.0 and a time of
            // 10.4 give 0.4 s.
            this.RequestTime = (float)time - this.initTime;
        }
        else
        {
            this.RequestTime = Time.realtimeSinceStartup - this.initTime;
        }
    }
}
