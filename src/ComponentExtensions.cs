/*
 * Searches upward through the transform hierarchy, starting at the parent rather than this object,
 * and returns the first T found, or null once the root is passed.
 */
using UnityEngine;
public static class ComponentExtensions
{
  public static T GetComponentInParents<T>(this Component @this) where T : Component
  {
    Component parent = @this.transform.parent;
    if (parent == null)
    {
      return null;
    }

    T component = parent.GetComponent<T>();

    if (component == default(T))
    {
      component = parent.GetComponentInParents<T>();
    }

    return component;
  }
}
