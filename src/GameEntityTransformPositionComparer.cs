/*
 * Orders GameEntityComponents by the world position of a representative transform: the first child
 * pin, else the first child sign, else the component's own transform.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameEntityTransformPositionComparer : IComparer<GameEntityComponent>
{
    public int Compare(GameEntityComponent a, GameEntityComponent b)
    {
        var ap = (Transform)null;
        var bp = (Transform)null;

        if (a.ChildPins.Length > 0)
        {
            ap = a.ChildPins.FirstOrDefault().transform;
        }

        // A sign stands in only when there is no pin.
        if (ap == null && a.ChildSigns.Length > 0)
        {
            ap = a.ChildSigns.FirstOrDefault().transform;
        }

        if (ap == null)
        {
            ap = a.transform;
        }

        if (b.ChildPins.Length > 0)
        {
            bp = b.ChildPins.FirstOrDefault().transform;
        }

        if (bp == null && b.ChildSigns.Length > 0)
        {
            bp = b.ChildSigns.FirstOrDefault().transform;
        }

        if (bp == null)
        {
            bp = b.transform;
        }

        // A larger x comes first. When x is equal, a larger y comes later. Exactly equal points
        // return 0.
        if (ap.position.x != bp.position.x)
        {
            // a at x=5 and b at x=3 give −1, so a is placed before b.
            return ap.position.x > bp.position.x ? -1 : 1;
        }

        return ap.position.y.CompareTo(bp.position.y);
    }
}
