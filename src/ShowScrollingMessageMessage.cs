using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using UnityEngine;

/// <summary>
/// Message to spawn a new scrolling/fading label.
/// </summary>
public class ShowScrollingMessageMessage : IMessage, IScrollingMessageData
{

    private static readonly Vector2 StandardFixOffset = new Vector2(0, -60);
    private const float StandardScrollDistance = 160f;
    private const float StandardFadingTime = 3f;

    /// <summary>
    /// The first color of the slide
    /// </summary>
    private readonly Color _startColor;

    /// <summary>
    /// The color where the animation ends
    /// </summary>
    private readonly Color _endColor;

    /// <summary>
    /// The animation duration
    /// </summary>
    private readonly float _time;

    /// <summary>
    /// The distance to which the message scrolls.
    /// </summary>
    private readonly float _scrollDistance;

    /// <summary>
    /// The IPositionStates from which the text and the position are created etc.
    /// </summary>
    private readonly IScrollingMessageStateProvider _state;

    private readonly object _sender;
    private readonly Vector2 _fixOffset;

    public ShowScrollingMessageMessage(object sender, IScrollingMessageStateProvider state,
  Color startColor, Color endColor, float scrollDistance, float time, Vector2 fixOffset)
    {
        _state = state;
        _time = time;
        // A zero offset means the standard offset of 60 upward on screen; an exact (0,0) offset
        // cannot be requested.
        if (fixOffset != default(Vector2))
        {
            _fixOffset = fixOffset;
        }
        else
        {
            _fixOffset = StandardFixOffset;
        }
        _sender = sender;
        _startColor = startColor;
        _endColor = endColor;
        _scrollDistance = scrollDistance;
    }


    public ShowScrollingMessageMessage(object sender, string text, Color color, Cell cell, Vector2 fixedOffset = default(Vector2)) :
        this(sender, new ScrollingMessageStateProvider(text, cell), color,  new Color(color.r, color.g, color.b, 0), StandardScrollDistance, StandardFadingTime, fixedOffset)
    {

    }

    #region IScrollingMessageData Implementation

    public Color StartColor
    {
        get { return _startColor; }
    }

    public Color EndColor
    {
        get { return _endColor; }
    }

    public float Time
    {
        get { return _time; }
    }

    public float ScrollDistance
    {
        get { return _scrollDistance; }
    }

    public IScrollingMessageStateProvider State
    {
        get { return _state; }
    }

    public object Sender
    {
        get { return _sender; }
    }

    public Vector2 FixOffset
    {
        get { return _fixOffset; }
    }

    #endregion
}
