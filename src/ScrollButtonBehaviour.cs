using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Used to manage scrollable buttons, which retrieves buttons and their position via component search.
/// </summary>
public class ScrollButtonBehaviour : MonoBehaviour
{
    /// <summary>
    /// Backgound of scroll wrapper.
    /// </summary>
    public GameObject Background;

    /// <summary>
    /// Down button.
    /// </summary>
    public UIButton DownButton;

    /// <summary>
    /// Grid which contains the buttons.
    /// </summary>
    public UIGrid Grid;

    private IInstanceManager instanceManager;

    /// <summary>
    /// Scrollbar which triggers scroll.
    /// </summary>
    public UIScrollBar Scrollbar;

    /// <summary>
    /// Up button.
    /// </summary>
    public UIButton UpButton;

    #region properties

    /// <summary>
    /// Gets singleton instance.
    /// </summary>
    public static ScrollButtonBehaviour Instance { get; private set; }

    #endregion

    #region unity message methods

    /// <summary>
    /// Unity event functions.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    #endregion

    /// <summary>
    /// Refreshes this instance.
    /// </summary>
    public void Refresh()
    {
        if (this.instanceManager == null)
        {
            this.instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
        }

        var buttons = this.GetComponentsInChildren<IScrollableButton>(true);
        // The column is hidden when there are no buttons or the park is not the player's own.
        if (buttons == null || !buttons.Any() || this.instanceManager == null || !this.instanceManager.IsOwn)
        {
            this.Background.SetActive(false);
            return;
        }

        // The scroll frame appears only when more than three buttons are enabled, since three fit
        // without scrolling.
        this.Background.SetActive(buttons.Count((each) => each.IsEnabled) > 3);
        this.StartCoroutine(this.Reposition(buttons));
    }

    /// <summary>
    /// Recalculates the positions of the scrollable buttons.
    /// <para>Because of the margin, it is done on several frames fo non-glitchyness.</para>
    /// </summary>
    /// <param name="buttons">The scrollable buttons.</param>
    /// <returns>The coroutine enumerator.</returns>
    private IEnumerator Reposition(IScrollableButton[] buttons)
    {
        var buttonList = new System.Collections.Generic.List<IScrollableButton>(buttons);
        for (var i = 0; i < buttonList.Count; i++)
        {
            // Disabled buttons get a "99999" prefix so their names sort after the enabled ones.
            var sortingPrefix = buttonList[i].IsEnabled ? buttonList[i].Priority.ToString() : "99999" + buttonList[i].Priority;
            buttonList[i].SetSortingName(sortingPrefix);
        }

        // Waits several frames so renames and layout settle before the grid repositions.
        for (var i = 0; i < 3; i++)
        {
            yield return new WaitForEndOfFrame();
        }

        this.Grid.repositionNow = true;

        for (var i = 0; i < 3; i++)
        {
            yield return new WaitForEndOfFrame();
        }

        // Resets to the start of the list after each reposition.
        this.Scrollbar.value = 0;
        this.UpButton.enabled = buttonList.Count((e) => e.IsEnabled) > 3;
        this.DownButton.enabled = buttonList.Count((e) => e.IsEnabled) > 3;
    }

    /// <summary>
    /// Goes up.
    /// </summary>
    public void OnUp()
    {
        this.Scrollbar.value += .1f;
        if (this.Scrollbar.value > 1)
        {
            this.Scrollbar.value = 1;
        }
    }

    /// <summary>
    /// Goes down.
    /// </summary>
    public void OnDown()
    {
        this.Scrollbar.value -= .1f;
        if (this.Scrollbar.value < 0)
        {
            this.Scrollbar.value = 0;
        }
    }
}
