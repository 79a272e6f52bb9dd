/*
 * Shows a wish bubble sprite above a visitor for its current BubbleNeed, and when a ray hits the
 * bubble, opens a popup whose shop button navigates to a filtered shop window. Start must run
 * first to resolve the renderer, the parent's entity, its ParkVisitorBehaviour, the sprite-name
 * table and the tutorial manager. Update throttles work in two ways: each instance waits roughly
 * two seconds between checks, and static counters shared by all instances cap how many bubbles get
 * a sprite assigned in one frame.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Tutorial;
using GalsaNia.Quatatia.Modules.Visitors;
using GalsaNia.Quatatia.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;
using Logger = GalsaNia.Core.Utils.Logger;

namespace GalsaNia.Quatatia.Modules.Visitors
{
[RequireComponent(typeof(SpriteRenderer))]
public class VisitorBubbleComponent : MonoBehaviour
{
    /// <summary>
    /// At zero, the Expand call adds nothing and the hit box equals the sprite bounds.
    /// </summary>
    private const float BoundingBoxScale = 0.0f;

    private const int MaxUpdateCount = 10;
    private const float UpdatePause = 2.0f;
    /// <summary>
    /// Static and shared across all bubbles: _updateFrame is the frame being counted, and
    /// _updateCount is how many sprites were assigned during it.
    /// </summary>
    private static int _updateCount = 0;
    private static int _updateFrame = 0;
    private static readonly Dictionary<GameEntity, GameEntityPinComponent> _registeredComponents = new Dictionary<GameEntity, GameEntityPinComponent>();

    /// <summary>
    /// Applied in RepositionPin, between the two translations.
    /// </summary>
    private static readonly Quaternion Rotation = Quaternion.Euler(30f, -45f, 0f);

    private static Random _random = new Random();

    public Sprite[] Sprites;
    private GameEntity _entity;
    private SpriteRenderer _spriteRenderer;
    private ITutorialManager _tutorialManager;

    private float _updateTime;

    public int SortingOrder
    {
        get { return _spriteRenderer.sortingOrder; }
    }

    public bool HandleRaycast(Ray ray)
    {
        // disable on nullpointer
        if (_spriteRenderer == null || _spriteRenderer.sprite == null)
        {
            return false;
        }

        // create raycast bounds
        Transform t = _spriteRenderer.transform;
        // The box is centred on the sprite's world-space centre, uses the sprite's local bounds
        // size and is axis-aligned in world space.
        Bounds bounds = new Bounds(t.TransformPoint(_spriteRenderer.sprite.bounds.center), _spriteRenderer.sprite.bounds.size);
        Vector3 v = bounds.size;
        bounds.Expand(v.x * BoundingBoxScale);

        // check hit
        if (bounds.IntersectRay(ray))
        {
            // Must run before the popup is built, because the title, content and shop filter are
            // read from the fields it fills.
            SetupWish();
            ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new ShowPopupMessage(this,
            new NotificationConfig(typeof (StandardNotification),
                                    new NotificationButton[]
                                    {
                        new NotificationButton(Loca.Get("btn_popup_shop"), OnClickShop, "icon_shopping_card"),
                                    },
                                    new StandardNotificationData()
                                    {
                                        Title = wishPopupTitle,
                                        Content = wishPopupContent,
                                        Icon = "picture_visitors",
                                        FixedImageHeight = 298,
                                        FixedImageAspect = 1,
                                        IconOffset = new Vector2(12,-15),
                                        Alignment = NGUIText.Alignment.Left
                                    })));

            return true;
        }

        return false;
    }

    private ParkVisitorBehaviour _visitorBehaviour;

    private void OnClickShop(INotification notification)
    {
        // Uses the filter from the most recent SetupWish, that is, the need shown when the popup
        // opened.
        ShopWindowAction action = new ShopWindowAction()
        {
            Filter = wishCardFilter
        };

        Navigate navigate = new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action, true);
        ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(navigate);
    }

    public void OnDestroy()
    {
        if (_entity != null)
        {
            _registeredComponents.Remove(_entity);
        }
    }

    public void Start()
    {
        _spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        _spriteRenderer.sprite = null;

        // The parent must carry a GameEntityComponent, and the entity must have an AgentModule or
        // First throws. If no ParkVisitorBehaviour is found, Update returns early forever.
        _entity = transform.parent.GetComponent<GameEntityComponent>().GameEntity;
        _visitorBehaviour =
            _entity.GetModules<GalsaNia.Quatatia.Modules.Agents.AgentModule>().First().Behaviours.OfType<ParkVisitorBehaviour>().FirstOrDefault();

        // Keys are enum names, matched by GetSpriteName against the sprite asset names in Sprites.
        _spriteNames[JobType.Decorations.ToString()] = "need_deco";
        _spriteNames[JobType.Enclosures.ToString()] = "need_animals";
        _spriteNames[JobType.Food.ToString()] = "need_food";
        _spriteNames[JobType.Souvenirs.ToString()] = "need_souvenir";
        _spriteNames[JobType.Toilets.ToString()] = "need_toilette";
        _spriteNames[JobType.Wastebins.ToString()] = "need_trash";
        _tutorialManager = ServiceLocator.Instance.GetService<ITutorialManager>();
    }

    public void Update()
    {
        if (_tutorialManager.InTutorial || _visitorBehaviour == null || Time.time < UpdatePause + _updateTime)
        {
            return;
        }

        // The next check is allowed at now plus 0 to 0.4 seconds plus the 2-second pause. A random
        // draw of 0.5 gives _updateTime = t + 0.2, so the next check comes at t + 2.2.
        _updateTime = Time.time + ((float)_random.NextDouble() * 0.2f * UpdatePause);
        int frameCount = Time.frameCount;
        // This is set after _updateTime, so an instance skipped by the per-frame cap still waits a
        // full pause before trying again.
        if ((_updateFrame == frameCount) && (_updateCount >= MaxUpdateCount))
        {
            return;
        }

        // The first bubble to update in a new frame resets the shared counter.
        if (_updateFrame != frameCount)
        {
            _updateFrame = frameCount;
            _updateCount = 0;
        }

        UpdateUnchecked();
    }

    private bool _pinVisible = true;
    private string wishPopupTitle;
    private string wishPopupContent;
    private CardFilter wishCardFilter;

    private void SetupWish()
    {
        // Each need maps to a card filter and localized text. Decorations use a Decoration filter
        // with 2, while food and souvenirs share a Building filter with 1. Toilets and wastebins
        // share a Building filter with 4. Any other value, null included, falls back to the food
        // text.
        if (_visitorBehaviour.BubbleNeed == JobType.Decorations)
        {
            wishCardFilter = new CardFilter(CardType.Decoration, 2);
            wishPopupTitle = Loca.Get("visitor_wish_title");
            wishPopupContent = Loca.Get("visitor_wish_deco_content");
        }
        else if (_visitorBehaviour.BubbleNeed == JobType.Enclosures)
        {
            wishCardFilter = new CardFilter(CardType.Animal);
            wishPopupTitle = Loca.Get("visitor_wish_title");
            wishPopupContent = Loca.Get("visitor_wish_animal_content");
        }
        else if (_visitorBehaviour.BubbleNeed == JobType.Food)
        {
            wishCardFilter = new CardFilter(CardType.Building, 1);
            wishPopupTitle = Loca.Get("visitor_wish_title");
            wishPopupContent = Loca.Get("visitor_wish_food_content");
        }
        else if (_visitorBehaviour.BubbleNeed == JobType.Souvenirs)
        {
            wishCardFilter = new CardFilter(CardType.Building, 1);
            wishPopupTitle = Loca.Get("visitor_wish_title");
            wishPopupContent = Loca.Get("visitor_wish_souveniers_content");
        }
        else if (_visitorBehaviour.BubbleNeed == JobType.Toilets)
        {
            wishCardFilter = new CardFilter(CardType.Building, 4);
            wishPopupTitle = Loca.Get("visitor_wish_title");
            wishPopupContent = Loca.Get("visitor_wish_toilets_content");
        }
        else if (_visitorBehaviour.BubbleNeed == JobType.Wastebins)
        {
            wishCardFilter = new CardFilter(CardType.Building, 4);
            wishPopupTitle = Loca.Get("visitor_wish_title");
            wishPopupContent = Loca.Get("visitor_wish_wastebins_content");
        }
        else
        {
            wishCardFilter = new CardFilter(CardType.Building, 1);
            wishPopupTitle = Loca.Get("visitor_wish_title");
            wishPopupContent = Loca.Get("visitor_wish_food_content");
        }
    }

    private Dictionary<string, string> _spriteNames = new Dictionary<string, string>();

    /// <summary>
    /// Returns null for an unmapped type. No sprite then matches, and UpdateUnchecked logs a
    /// warning.
    /// </summary>
    private string GetSpriteName(JobType jobType)
    {
        if (_spriteNames.ContainsKey(jobType.ToString()))
        {
            return _spriteNames[jobType.ToString()];
        }
        else
        {
            return null;
        }
    }

    void OnDrawGizmos()
    {
        if (_spriteRenderer == null || _spriteRenderer.sprite == null)
        {
            return;
        }

        Gizmos.matrix = _spriteRenderer.transform.localToWorldMatrix;
        Gizmos.DrawWireCube(Vector3.zero, new Vector3(_spriteRenderer.sprite.bounds.size.x,
                                                        _spriteRenderer.sprite.bounds.size.y,
                                                        0.1f) * 1f);
    }

    private void RepositionPin(Transform t, ParkVisitorBehaviour pinProvider, Vector3 pinPosition, Vector3 rotatedPosition, float yOffset)
    {
        // Resetting to the parent's origin first keeps repeated calls from accumulating offsets.
        // The translations run in local space, so yOffset moves along the rotated up axis.
        t.localRotation = Quaternion.identity;
        t.localPosition = Vector3.zero;
        t.Translate(pinPosition);
        t.localRotation = Rotation;
        t.Translate(rotatedPosition + new Vector3(0f, yOffset, 0f));
    }

    private void UpdateUnchecked()
    {
        // Adjust pin visibility.
        _pinVisible = _visitorBehaviour.BubbleNeed != null;
        // The sprite is cleared when there is no wish and is set only while empty. A wish that
        // changes while a sprite is shown keeps the old sprite until it is cleared.
        if ((_spriteRenderer.sprite != null) && (!_pinVisible))
        {
            _spriteRenderer.sprite = null;
        }

        // If we don't have a pin, look if there is one.
        if ((_spriteRenderer.sprite == null) && _pinVisible)
        {
            _spriteRenderer.sprite = Sprites.FirstOrDefault(each => each.name == GetSpriteName(_visitorBehaviour.BubbleNeed));
            if (_spriteRenderer.sprite == null)
            {
                Logger.Log("[Pin] Pin icon not found! - " + _visitorBehaviour.BubbleNeed, LogLevel.Warning);
            }
            RepositionPin(transform, _visitorBehaviour, Vector3.zero, Vector3.zero, 1.9f);
            // Only sprite assignments count toward the per-frame cap, not every Update that
            // reaches this method.
            _updateCount++;
            // Applied after RepositionPin resets the position, so the -0.1 depth offset does not
            // build up.
            transform.Translate(0f, 0f, -0.1f);
        }
    }
}
}
