using System;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Helper;
using UnityEngine;

/// <summary>
/// Countdown label state. It shows the remaining time and kills its label once the time is up.
/// </summary>
public class TimerProvider: IScrollingMessageStateProvider
{
    private Cell cell;
    private int fontSize;

    /// <memo>
    /// Name of the icon
    /// </memo>
    private string iconName;
    /// <memo>
    /// Time in seconds until it to the end of the time span 
    /// </memo>
    private float remainingTime;

    /// <summary>
    /// Creates a time provider which is killed after a given time.
    /// </summary>
    /// <param name="deltaTime">Time to live</param>
    /// <param name="cell">Coordinates in a grid</param>
    public TimerProvider(float deltaTime, Cell cell, string icon = "sanduhr", int fontSize = 16)
    {
        // Stores an absolute end time in realtimeSinceStartup, not the remaining time, despite the
        // field name.
        this.remainingTime = Time.realtimeSinceStartup + deltaTime;
        this.cell = cell;
        this.iconName = icon;
        this.fontSize = fontSize;
    } 

    /// <summary>
    /// Called when the time is over.
    /// </summary>
    public event EventHandler Kill;

    /// <summary>
    /// Simulation absolute grid coordinates (non rounding)
    /// </summary>
    public Cell Cell
    {
        get { return cell; }
    }

    /// <summary>
    /// Font size for this entry
    /// </summary>
    public int? FontSize
    {
        get { return fontSize; }
    }

    /// <summary>
    /// Icon or empty string
    /// </summary>
    public string Icon
    {
        // The icon is hidden once the time is over.
        get { return remainingTime - Time.realtimeSinceStartup < 0 ? string.Empty : iconName; }
    }

    /// <summary>
    /// Text to be printed (can be change until Kill is called)
    /// </summary>
    public string Text
    {
        get { 
            // Kill fires only on a read of Text after expiry, and only when there is a subscriber.
            if (Kill != null && remainingTime - Time.realtimeSinceStartup < 0)
            {
                Kill(this, EventArgs.Empty);
                return string.Empty;
            }
            return DateUtils.timeSpanString(remainingTime - Time.realtimeSinceStartup, false);
        }
    }
        
    /// <summary>
    /// End timer immediately
    /// </summary>
    public void Delete()
    {
        // Zero is in the past for realtimeSinceStartup, so the next Text read ends the timer.
        remainingTime = 0;
    }
}
