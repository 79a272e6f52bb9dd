/*
 * Drives the breeding task button: a click asks the task manager to open the task window, and
 * Setup shows or hides the background and progress panel and sets the progress label according to
 * the manager's current task state. The manager calls Setup through the static Instance whenever
 * its task state changes.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class BreedingTaskButton : MonoBehaviour {
    public Transform Background;
    public Transform ProgressBackgroundTransform;
    public UILabel ProgressLabel;
    private BreedingTaskManager manager;

    /// <summary>
    /// Set in Awake, so it holds the button that woke most recently; the manager reaches the button
    /// through it.
    /// </summary>
    public static BreedingTaskButton Instance {
        get;
        private set;
    }

    public void OnClick() {
        // The manager is looked up on first use and then kept for later clicks and Setup calls.
        if (manager == null) {
            manager = ServiceLocator.Instance.GetService<BreedingTaskManager>();
        }

        manager.OnOpenWindow();
    }

    public void Setup() {
        if (manager == null) {
            manager = ServiceLocator.Instance.GetService<BreedingTaskManager>();
        }

        switch (manager.CurrentTaskState) {
            case BreedingTaskManager.BreedingTaskState.ChooseTask:
                ProgressBackgroundTransform.gameObject.SetActive(false);
                Background.gameObject.SetActive(true);

                break;
            case BreedingTaskManager.BreedingTaskState.CurrentTask:
                ProgressBackgroundTransform.gameObject.SetActive(true);
                // The localized text carries %%progress%% and %%amount%% placeholders, filled with
                // the sums over all sub-tasks, e.g. "5" and "8".
                ProgressLabel.text = Loca.Get("breedingtask_button_progress").Replace("%%progress%%",
                    manager.CurrentProgressSum.ToString()).Replace("%%amount%%", manager.CurrentAmountSum.ToString());
                Background.gameObject.SetActive(true);
                break;
            // Only the background is hidden here; the progress panel keeps whatever visibility it
            // had before.
            case BreedingTaskManager.BreedingTaskState.TaskInactive:
                Background.gameObject.SetActive(false);
                break;
            // TaskSuccessful and TaskFailed both land here and share the same "done" label.
            default:
                ProgressBackgroundTransform.gameObject.SetActive(true);
                Background.gameObject.SetActive(true);
                ProgressLabel.text = Loca.Get("breedingtask_button_done");
                break;
        }
    }

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        // The progress panel starts hidden until a Setup call for a running or finished task turns
        // it on.
        ProgressBackgroundTransform.gameObject.SetActive(false);
    }
}
