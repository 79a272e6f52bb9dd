using GalsaNia.Quatatia.Services;
using System;
using GalsaNia.Core.Service;
using UnityEngine;

using Math = System.Math;
using Random = UnityEngine.Random;

/// <summary>
/// The component for a moving, alpha fading label.
/// Destroy this, if the lable isn't needed any more.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class ScrollingTextBehavior : MoveToGameObject
{
    /// <summary>
    /// The first half of the normalized time keeps the colour at its start value. MNonFading is 2
    /// and CNonFading is -1, so tn = 2t - 1: t 0.5 gives 0, and t 1 gives 1.
    /// </summary>
    private const float NonFadingTime = 0.5f;
    private const float MNonFading = 1f/(1f - NonFadingTime);
    private const float CNonFading = - NonFadingTime/(1 - NonFadingTime);

    public UISprite Icon;

    private UILabel _label;
    /// <memo>
    /// Startcolor
    /// </memo>
    private Color _color;
    /// <memo>
    /// Targetcolor
    /// </memo>
    private Color _targetColor;
    /// <memo>
    /// Spacetime of the whole animation
    /// </memo>
    private float _fadeTime;
    /// <memo>
    /// Distance to which the label floats.
    /// </memo>
    private float _scrollingDistance;

    /// <memo>
    /// state giving the current text and position
    /// </memo>
    private IScrollingMessageStateProvider _state;
    /// <memo>
    /// The Timestamp at which the animation starts
    /// </memo>
    private float _startTime;

    /// <memo>
    /// Current offset
    /// </memo>
    private float _scrollOffset = 0f;

    private Vector2 _fixOffset;
    /// <summary>
    /// Static and shared by all labels, found once by the first label's Awake.
    /// </summary>
    private static CameraComponent _camera;
    private static ILocalization _localization;

    /// <summary>
    /// Initilizes the MonoBehavior after creation by Instantiate
    /// </summary>
    public void Init(IScrollingMessageData data, Camera gameCamera, Camera uiCamera)
    {
        _color = data.StartColor;
        _targetColor = data.EndColor;
        _fadeTime = data.Time;
        _scrollingDistance =data.ScrollDistance;
        _state = data.State;
        _fixOffset = data.FixOffset;

        // register destroy callback
        _state.Kill += OnKill;

        _label = gameObject.GetComponent<UILabel>();
        _label.color = _color;
        // Awake has already run by the time Init is called after Instantiate, so the start time
        // comes from spawn.
        _label.text = GetText(_state.Text);

        GameCam = gameCamera;
        UICam = uiCamera;

        if (_state.FontSize.HasValue)
        {
            _label.fontSize = _state.FontSize.Value;
        }
        if (Icon != null)
        {
            if (!string.IsNullOrEmpty(_state.Icon))
            {
                Icon.gameObject.SetActive(true);
                Icon.spriteName = _state.Icon;
            }
            else
            {
                Icon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A missing service or unknown key returns the raw text; this lets timer strings pass through
    /// unchanged.
    /// </summary>
    private string GetText(string text)
    {
        if (_localization == null)
        {
            _localization = ServiceLocator.Instance.GetService<ILocalization>();
        }
        if (_localization == null || !_localization.HasKey(text))
        {
            return text;
        }
        return _localization.GetString(text);
    }

    /// <summary>
    /// Called when the time has run out, destroy
    /// </summary>
    private void OnKill(object sender, EventArgs e)
    {
        Destroy();
    }

    /// <summary>
    /// Initializes the Components.
    /// Only triggered once on placement
    /// The Instantiate Method calls Init instead
    /// </summary>
    public new void Awake()
    {
        base.Awake();
        _startTime = Time.time;


        if (_camera == null)
            _camera = FindObjectOfType<CameraComponent> ();
    }

    /// <summary>
    /// Animates the behavior
    /// </summary>
    new public void Update()
    {
        // The text is read every frame so live providers such as timers can change. For
        // TimerProvider, this read is what fires Kill.
        _label.text = GetText(_state.Text);

        // A zero or negative fade time gives a label that never animates or dies by itself.
        if (_fadeTime <= 0)
        {
            return;
        }

        // calculate the shown sinus amount.
        float t = (Time.time - _startTime)/_fadeTime;

        // calculate the alpha component for fading in the beginning
        float tn = (float) Math.Max(0,t*MNonFading + CNonFading);

        // linear interpolate colors, non linear alpha-mixing
        _label.color = Color.Lerp(_color, _targetColor,  (float) Math.Sin(tn*Math.PI/2));
        // The outline alpha follows the label alpha so the effect fades together with the text.
        _label.effectColor = new Color(_label.effectColor.r, _label.effectColor.g, _label.effectColor.b, _label.color.a);

        // scrolling offset
        _scrollOffset = (float) (_scrollingDistance * Math.Sin(t*Math.PI/2));


        if ((Time.time > _startTime + _fadeTime))
        {
            Destroy();
        }
    }

    private void Destroy()
    {
        // The label is detached before being destroyed, so parent child lookups such as SetAlpha
        // skip it at once.
        transform.parent = null;
        Destroy(gameObject);
    }

    protected override Vector2 GetScreenSpaceOffset()
    {
        return new Vector2(_fixOffset.x, _fixOffset.y + _scrollOffset);
    }

    protected override Vector3 GetWorldPosition()
    {
        // Cell Y maps to negative world Z.
        return new Vector3(_state.Cell.X, 0, -_state.Cell.Y);
    }

    protected override float Scale
    {
        get { return _camera.Zoom; }
    }
}
