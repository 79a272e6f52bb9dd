/*
 * Shows one pin icon at a time over a game entity, taken from a queue of (provider, pin type)
 * pairs held in two parallel lists that must stay index-aligned. A static dictionary maps each
 * entity to its component. The message bus subscriptions, made once by the first instance to
 * start, route show and hide messages to the matching component. Update is throttled per instance
 * by a jittered pause and across all instances by a per-frame cap, then UpdateUnchecked displays
 * the head of the queue, downloading an icon that isn't cached. A ray hitting the pin notifies its
 * provider, publishes a click message and drops the head so the next pin appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Rewards.Messages;
using UnityEngine;

using Logger = GalsaNia.Core.Utils.Logger;
using Random = System.Random;

[RequireComponent(typeof(SpriteRenderer))]
public class GameEntityPinComponent : MonoBehaviour
{
    /// <summary>
    /// Cap on pin sprite changes per frame, shared by all instances; only UpdateUnchecked calls
    /// that actually change the icon count toward it.
    /// </summary>
    private const int MaxUpdateCount = 10;
    /// <summary>
    /// Base pause in seconds between one instance's checks, before the random jitter is added.
    /// </summary>
    private const float UpdatePause = 2f;
    /// <summary>
    /// Zero, so the Expand in HandleRaycast leaves the bounds unchanged.
    /// </summary>
    private const float BoundingBoxScale = 0f;
    /// <summary>
    /// Tilt given to the base renderer when RepositionPin is called with rotate true.
    /// </summary>
    private static readonly Quaternion Rotation = Quaternion.Euler(30f, -45f, 0f);

    private static readonly Random _random = new Random();

    /// <summary>
    /// One component per entity; Start uses Add, so a second component for the same entity would
    /// throw.
    /// </summary>
    private static readonly Dictionary<GameEntity, GameEntityPinComponent> _registeredComponents =
        new Dictionary<GameEntity, GameEntityPinComponent>();

    /// <summary>
    /// Static so the subscriptions are made only once; the static handlers dispatch through
    /// _registeredComponents.
    /// </summary>
    private static MessageSubscriptionToken[] _subscriptions;
    /// <summary>
    /// Frame and count shared by every instance to enforce MaxUpdateCount.
    /// </summary>
    private static int _updateFrame;
    private static int _updateCount;
    public List<Sprite> Sprites;
    public List<Sprite> BackgroundSprites;
    public SpriteRenderer BaseRenderer;
    /// <summary>
    /// Maps a pin type name to an index in BackgroundSprites; names that are not mapped use
    /// _baseSprite.
    /// </summary>
    public Dictionary<string, int> PinBackgroundRelations;
    /// <summary>
    /// The background the base renderer had in the prefab, captured in Start before the renderer is
    /// cleared.
    /// </summary>
    private Sprite _baseSprite;
    /// <summary>
    /// Index i of this list and of _displayedPinTypes together form one queued pin; index 0 is the
    /// one displayed.
    /// </summary>
    private readonly List<IPinProvider> _displayedPinProviders = new List<IPinProvider>();
    private readonly List<string> _displayedPinTypes = new List<string>();
    private GameEntity _entity;
    private SpriteRenderer _spriteRenderer;
    private float _updateTime;

    #region Implementation

    /// <summary>
    /// The parent's parent must carry a GameEntityComponent whose entity is set, or the lookup
    /// below fails.
    /// </summary>
    public void Start()
    {
        if (_subscriptions == null)
        {
            _subscriptions = new[]
            {
                ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<ShowPinMessage>(OnShowPin),
                ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<HidePinMessage>(OnHidePin)
            };
        }

        _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        _spriteRenderer.sprite = null;
        // Captured before clearing, otherwise the default background would be lost.
        _baseSprite = BaseRenderer.sprite;
        BaseRenderer.sprite = null;

        _entity = transform.parent.parent.GetComponent<GameEntityComponent>().GameEntity;
        foreach (var pinProvider in _entity.GetModules<IPinProvider>())
        {
            Register(pinProvider);
        }
        // Registered only after the initial pins are queued; show and hide messages for this
        // entity that arrive before this point find no entry and are dropped.
        _registeredComponents.Add(_entity, this);
    }

    /// <summary>
    /// Messages whose entity is null or has no registered component are ignored.
    /// </summary>
    private static void OnHidePin(HidePinMessage obj)
    {
        GameEntityPinComponent pinComponent;
        if (obj.PinProvider.Entity == null || !_registeredComponents.TryGetValue(obj.PinProvider.Entity, out pinComponent))
            return;
        pinComponent.OnHidePinThis(obj);
    }

    /// <summary>
    /// Removes only the first matching pair. If that pin's icon was showing, the icon is cleared,
    /// and the base as well once the queue is empty, and UpdateUnchecked then shows the new head.
    /// </summary>
    private void OnHidePinThis(HidePinMessage obj)
    {
        for (int i = 0; i < _displayedPinProviders.Count; i++)
        {
            if (_displayedPinProviders[i] == obj.PinProvider && _displayedPinTypes[i] == obj.PinType)
            {
                _displayedPinProviders.RemoveAt(i);
                _displayedPinTypes.RemoveAt(i);
                if (_spriteRenderer.sprite != null && _spriteRenderer.sprite.name == obj.PinType)
                {
                    _spriteRenderer.sprite = null;
                    if (_displayedPinProviders.Count <= 0)
                        BaseRenderer.sprite = null;
                }
                UpdateUnchecked();
                break;
            }
        }
    }

    /// <summary>
    /// Queues one entry per visible pin type; unlike OnShowPinThis, this does not skip pairs that
    /// are already queued.
    /// </summary>
    private void Register(IPinProvider pinProvider)
    {
        foreach (string pinType in pinProvider.VisiblePins)
        {
            _displayedPinProviders.Add(pinProvider);
            _displayedPinTypes.Add(pinType);
        }
    }

    /// <summary>
    /// Any exception during lookup or dispatch is discarded; a null entity key makes TryGetValue
    /// throw, which ends here.
    /// </summary>
    private static void OnShowPin(ShowPinMessage obj)
    {
        try
        {
            GameEntityPinComponent pinComponent;
            if (!_registeredComponents.TryGetValue(obj.PinProvider.Entity, out pinComponent))
                return;

            pinComponent.OnShowPinThis(obj);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// A new pin joins the end of the queue and only appears once the entries ahead of it are
    /// removed; an exact duplicate pair is ignored.
    /// </summary>
    private void OnShowPinThis(ShowPinMessage obj)
    {
        if (_displayedPinProviders.Where((each, n) => each == obj.PinProvider && _displayedPinTypes[n] == obj.PinType).Any())
            return;
        _displayedPinProviders.Add(obj.PinProvider);
        _displayedPinTypes.Add(obj.PinType);
    }

    public void Update()
    {
        // Don't check too often.
        if (Time.time < UpdatePause + _updateTime)
            return;
        // The next check time gets up to 20% jitter so instances spread out: at time 10 with
        // NextDouble 0.5, _updateTime becomes 10.2 and the next check runs at 12.2.
        _updateTime = Time.time + ((float) _random.NextDouble()) * 0.2f * UpdatePause;

        int frameCount = Time.frameCount;
        // Once this frame's shared count reaches the cap, the remaining instances wait for their
        // next pause.
        if (_updateFrame == frameCount && _updateCount >= MaxUpdateCount)
            return;

        // If we haven't updated pins' relations in this frame, reset our counters.
        if (_updateFrame != frameCount)
        {
            _updateFrame = frameCount;
            _updateCount = 0;
        }

        UpdateUnchecked();
    }

    private void UpdateUnchecked()
    {
        // An empty queue clears both renderers.
        if (_spriteRenderer.sprite != null || BaseRenderer.sprite != null)
        {
            if (_displayedPinProviders.Count == 0)
            {
                _spriteRenderer.sprite = null;
                BaseRenderer.sprite = null;
            }
        }

        if (_displayedPinProviders.Count > 0)
        {
            // The display changes only when the shown sprite is not the cached sprite named after
            // the head type, so a head that is already displayed costs nothing.
            if (_spriteRenderer.sprite == null ||
                _spriteRenderer.sprite != Sprites.FirstOrDefault(each => each.name == _displayedPinTypes[0]))
            {
                BaseRenderer.sprite = null;

                IPinProvider pinProvider = _displayedPinProviders[0];

                // Positions are set for the new head's provider before its icon is assigned.
                RepositionPins(pinProvider);
                _spriteRenderer.sprite = Sprites.FirstOrDefault(each => each.name == _displayedPinTypes[0]);

                if (_spriteRenderer.sprite == null)
                {
                    string pinType = _displayedPinTypes[0];
                    // Not cached, so the icon is fetched from a URL built from Bootstrap.CdnUrl
                    // and the pin type.
                    string spriteURL = Bootstrap.CdnUrl + "images/pins/" + pinType + ".png";
                    ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(spriteURL, texture2D =>
                    {
                        // The download is applied only if the same type is still at the head when
                        // it completes; otherwise the texture is discarded.
                        if (_displayedPinTypes.Count > 0 && _displayedPinTypes[0] == pinType)
                            Callback(texture2D);
                    });
                }
                else
                {
                    BaseRenderer.sprite = GetPinBaseString(_spriteRenderer.sprite.name);
                }
                _updateCount++;
            }
        }

        // Keeps the background in step with the icon: while an icon shows and the base is not the
        // default, the background is looked up again; with no icon, the base is cleared.
        if (_spriteRenderer.sprite != null && BaseRenderer != null && BaseRenderer.sprite != _baseSprite)
        {
            BaseRenderer.sprite = GetPinBaseString(_spriteRenderer.sprite.name);
        }
        else if (_spriteRenderer.sprite == null && BaseRenderer != null && BaseRenderer.sprite != null)
        {
            BaseRenderer.sprite = null;
        }
    }

    /// <summary>
    /// Turns a downloaded texture into a sprite with a centred pivot covering the whole texture; on
    /// failure it logs a warning instead.
    /// </summary>
    private void Callback(Texture2D texture2D)
    {
        try
        {
            _spriteRenderer.sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height),
                new Vector2(0.5f, 0.5f));
            // Names the sprite after the pin type at the head of the queue, which is the one
            // requested, since a download only reports back while that type is still the head.
            _spriteRenderer.sprite.name = _displayedPinTypes[0];
            // Cached in Sprites so UpdateUnchecked finds it by name later and does not download it
            // again.
            Sprites.Add(_spriteRenderer.sprite);
            BaseRenderer.sprite = GetPinBaseString(_spriteRenderer.sprite.name);
        }
        catch (Exception)
        {
            Logger.Log("[Pin] Pin icon not found! - " + _displayedPinTypes[0], LogLevel.Warning);
        }
    }

    private void RepositionPins(IPinProvider pinProvider)
    {
        var cell = pinProvider.GetPinCell();
        var entity = pinProvider.Entity;

        if (cell != null && entity != null)
        {
            // Grid offset from the entity's cell to the pin cell, with Y mapped to negative z: pin
            // cell (5,3) and entity cell (4,5) give (1, 0, 2).
            var pinPosition = new Vector3((pinProvider.GetPinCell().X - pinProvider.Entity.Spatial.Cell.X), 0, (-pinProvider.GetPinCell().Y + pinProvider.Entity.Spatial.Cell.Y));
            // Pixel offsets are scaled by 1/25 and lifted one unit: offsets (50, 25) give (2, 0,
            // 0).
            var rotatedPosition = new Vector3(pinProvider.GetOffsetX() / 25f, -pinProvider.GetOffsetY() / 25f + 1, 0);
            // This transform is reset and raised 0.2325 units, then pushed back 0.1 along its own
            // z.
            RepositionPin(transform, pinProvider, Vector3.zero, Vector3.zero, .0465f * 5, false);
            transform.Translate(0, 0, -.1f);
            RepositionPin(BaseRenderer.transform, pinProvider, pinPosition, rotatedPosition, 0f, true);
        }
    }

    /// <summary>
    /// Resets the transform, translates by pinPosition in unrotated local axes, optionally applies
    /// the tilt, then translates by rotatedPosition plus yOffset along the resulting axes.
    /// </summary>
    private void RepositionPin(Transform t, IPinProvider pinProvider, Vector3 pinPosition, Vector3 rotatedPosition, float yOffset, bool rotate)
    {
        t.localRotation = Quaternion.identity;
        t.localPosition = Vector3.zero;
        t.Translate(pinPosition);
        if (rotate)
            t.localRotation = Rotation;
        t.Translate(rotatedPosition + new Vector3(0, yOffset, 0));
    }

    public void OnDestroy()
    {
        // Unregisters so the static handlers stop reaching this destroyed component.
        _registeredComponents.Remove(_entity);
    }

    private void OnDrawGizmos()
    {
        if (BaseRenderer == null || BaseRenderer.sprite == null)
            return;
        Gizmos.matrix = BaseRenderer.transform.localToWorldMatrix;
        Gizmos.DrawWireCube(Vector3.zero, new Vector3(BaseRenderer.sprite.bounds.size.x, BaseRenderer.sprite.bounds.size.y, 0.1f) * 1f);
    }

    /// <summary>
    /// Tests the ray against a world-space box around the base sprite, or around the icon when
    /// there is no base sprite.
    /// </summary>
    public bool HandleRaycast(Ray ray)
    {
        // Get world's bounding box.
        if (BaseRenderer == null || _spriteRenderer == null || (BaseRenderer.sprite == null && _spriteRenderer.sprite == null))
            return false;
        var bounds = BaseRenderer.sprite == null
            ? new Bounds(_spriteRenderer.transform.TransformPoint(_spriteRenderer.sprite.bounds.center),_spriteRenderer.sprite.bounds.size)
            : new Bounds(BaseRenderer.transform.TransformPoint(BaseRenderer.sprite.bounds.center), BaseRenderer.sprite.bounds.size);

        bounds.Expand(bounds.size.x * BoundingBoxScale);

        if (bounds.IntersectRay(ray))
        {
            IPinProvider pinProvider = _displayedPinProviders[0];
            string pinType = _displayedPinTypes[0];
            pinProvider.PinClicked(pinType);
            ServiceLocator.Instance.GetService<IMessageBus>()
                .Publish(new PinClickedMessage(this, pinType));

            // If the head changed during PinClicked or the published message, nothing is removed
            // here.
            if (_displayedPinProviders.FirstOrDefault() == pinProvider && _displayedPinTypes.FirstOrDefault() == pinType)
            {
                _displayedPinProviders.RemoveAt(0);
                _displayedPinTypes.RemoveAt(0);
            }

            // Clearing both renderers makes UpdateUnchecked display the new head straight away.
            _spriteRenderer.sprite = null;
            BaseRenderer.sprite = null;
            UpdateUnchecked();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the background mapped for this pin name, or the default base sprite.
    /// </summary>
    protected Sprite GetPinBaseString(string pinName)
    {
        return PinBackgroundRelations != null && PinBackgroundRelations.ContainsKey(pinName)
            ? BackgroundSprites[PinBackgroundRelations[pinName]]
            : _baseSprite;
    }
    #endregion
}
