/*
 * Maps grid cells into Unity world space, where cell X runs along world x and cell Y is negated
 * onto world z, and draws them as editor gizmos.
 */
using GalsaNia.Core.Game;
using UnityEngine;

public static class CellExtensions
{
  public static void DrawGizmo(this Cell @this, Color color, bool xed)
  {
    Gizmos.color = color;

    Vector3 upLeft = new Vector3(@this.X, 0, @this.Y * -1);
    Vector3 upRight = upLeft + Vector3.right;
    // The outline is a one-unit square that starts at the cell's corner and reaches toward +x and
    // −z; xed adds both diagonals.
    Vector3 downLeft = upLeft - Vector3.forward;
    Vector3 downRight = downLeft + Vector3.right;

    Gizmos.DrawLine(upLeft, upRight);
    Gizmos.DrawLine(upRight, downRight);
    Gizmos.DrawLine(downRight, downLeft);
    Gizmos.DrawLine(downLeft, upLeft);

    if (xed)
    {
      Gizmos.DrawLine(downRight, upLeft);
      Gizmos.DrawLine(downLeft, upRight);
    }
  }

  public static Vector3 ToVector3(this Cell @this)
  {
    return new Vector3(@this.X, 0, @this.Y * -1);
  }
}
