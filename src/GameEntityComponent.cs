/*
 * Resolves a ray against an entity's child visuals in priority order: pins first, then breeding
 * signs, then visitor bubbles, and finally plain visual elements. Any pin, sign or bubble that
 * accepts the ray consumes it, while a plain visual element can only report a hit. The three child
 * component arrays are looked up on first access and then cached, so children added after that are
 * not seen by them. The outcome is returned as an immutable RaycastResult that carries the owning
 * entity.
 */
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Breeding.Scripts;
using GalsaNia.Quatatia.Modules.Visitors;
using UnityEngine;

public class GameEntityComponent : MonoBehaviour
{
    private VisitorBubbleComponent[] _bubbles;
    private GameEntityPinComponent[] _childPins;

    private BreedingPinComponent[] _childSigns;

    public GameEntity GameEntity { get; set; }

    public VisitorBubbleComponent[] Bubbles
    {
        get
        {
            if (_bubbles == null)
                _bubbles = GetComponentsInChildren<VisitorBubbleComponent>();
            return _bubbles;
        }
    }

    public GameEntityPinComponent[] ChildPins
    {
        get
        {
            if (_childPins == null)
                _childPins = GetComponentsInChildren<GameEntityPinComponent>();
            return _childPins;
        }
    }

    public BreedingPinComponent[] ChildSigns
    {
        get
        {
            if (_childSigns == null)
                _childSigns = GetComponentsInChildren<BreedingPinComponent>();
            return _childSigns;
        }
    }

    /// <summary>
    /// Returns Handled true and Hit false as soon as any pin, sign or bubble accepts the ray.
    /// Higher sortingOrder is tried first, so the topmost of overlapping pins wins. Only if none
    /// accepts are the VisualElementComponents tested; these are found fresh on every call rather
    /// than cached, and a match sets Hit without Handled.
    /// </summary>
    public RaycastResult Intersects(Ray ray)
    {
        // Check pins (by sortingOrder) : Pins
        foreach (GameEntityPinComponent c in from e in ChildPins orderby e.BaseRenderer.sortingOrder descending select e)
            if (c.HandleRaycast(ray))
                return new RaycastResult(true, false, GameEntity);
        // Check signs (by sortingOrder) : Signs
        foreach (BreedingPinComponent c in from e in ChildSigns orderby e.SortingOrder descending select e)
            if (c.HandleRaycast(ray))
                return new RaycastResult(true, false, GameEntity);
        // Check bubbles : Bubbles
        foreach (VisitorBubbleComponent c in Bubbles)
            if (c.HandleRaycast(ray))
                return new RaycastResult(true, false, GameEntity);

        // Then check any remaining elements : Entities
        bool any = GetComponentsInChildren<VisualElementComponent>()
            .Any(each => each.Intersects(ray));
        return new RaycastResult(false, any, GameEntity);
    }
}

/// <summary>
/// Immutable result of GameEntityComponent.Intersects: Handled means a child component consumed the
/// ray, Hit means only a plain visual element was crossed.
/// </summary>
public class RaycastResult
{
    private readonly GameEntity _entity;
    private readonly bool _handled;
    private readonly bool _hit;

    public RaycastResult(bool handled, bool hit, GameEntity entity)
    {
        _handled = handled;
        _hit = hit;
        _entity = entity;
    }

    public bool Handled
    {
        get { return _handled; }
    }

    public bool Hit
    {
        get { return _hit; }
    }

    public GameEntity Entity
    {
        get { return _entity; }
    }
}
