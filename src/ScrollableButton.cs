using UnityEngine;

/// <summary>
/// Convenience class to look for scrollable buttons.
/// </summary>
public class ScrollableButton : MonoBehaviour, IScrollableButton
{
    /// <summary>
    /// The button
    /// </summary>
    public UIButton Button;

    /// <summary>
    /// Sorting prefix
    /// </summary>
    public int SortingPriority;
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="ScrollableButton"/> is enabled.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            // Counts as enabled only when the button is both visible in the hierarchy and
            // interactable.
            return this.Button.gameObject.activeInHierarchy && this.Button.isEnabled;
        }

        set
        {
        }
    }

    /// <summary>
    /// Gets the priority.
    /// </summary>
    public int Priority
    {
        get
        {
            return this.SortingPriority;
        }
    }

    /// <summary>
    /// Sets the name of the sorting.
    /// </summary>
    /// <param name="sorting">The sorting.</param>
    public void SetSortingName(string sorting)
    {
        // Keeps the part after the first underscore, so repeated renames replace the prefix
        // instead of stacking it.
        var names = this.gameObject.name.Split('_');
        var name = names.Length > 1 ? names[1] : names[0];
        this.gameObject.name = sorting + "_" + name;
    }
}
