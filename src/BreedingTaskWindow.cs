/*
 * Full-screen breeding task window that shows exactly one sub-window, chosen by the manager's
 * current task state, and hands it the current task. It refreshes on every enable and whenever the
 * manager calls SetWindowState while it is open.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Windows;
using UnityEngine;

public class BreedingTaskWindow : BaseWindow {
    public Material rewardBaseMat;
    public Transform SubTaskPrefab;
    public List<UnityEngine.Transform> SubWindows;
    /// <summary>
    /// One tint per difficulty, indexed by difficulty minus one, used for the reward images.
    /// </summary>
    public List<UnityEngine.Color> SpriteColors = new List<UnityEngine.Color>() {
        new UnityEngine.Color(220f / 255f, 100f / 255f, 25f / 255f, 1f),
        new UnityEngine.Color(230 / 255f, 1f, 1f, 1f),
        new UnityEngine.Color(1f, 211 / 255f, 0, 1f),
    };
    /// <summary>
    /// Built lazily from SubWindows in list order; that order must follow BreedingTaskState,
    /// because the state's number picks the entry.
    /// </summary>
    private List<IBreedingTaskViewModel> ViewModels;

    public static BreedingTaskWindow Instance {
        get;
        private set;
    }

    public override void OnCloseClicked() {
        _bus.Publish(new Navigate(this, GetType(), NavigateAction.Close, WindowMode.FullyModal, null, true));
    }

    public void SetWindowState() {
        // Updates while hidden are skipped; OnEnable rebuilds the view anyway when the window next
        // opens.
        if (!(gameObject.activeInHierarchy)) {
            return;
        }

        UpdateWindow();
    }

    protected override void OnEnable() {
        base.OnEnable();
        _bus = ServiceLocator.Instance.GetService<IMessageBus>();

        UpdateWindow();
    }

    private void Awake() {
        Instance = this;
    }

    private void UpdateWindow() {
        if (ViewModels == null) {
            ViewModels = new List<IBreedingTaskViewModel>();
            for (var i = 0; i < SubWindows.Count; i++) {
                ViewModels.Add(SubWindows[i].GetComponent<IBreedingTaskViewModel>());
            }
        }

        for (var i = 0; i < ViewModels.Count; i++) {
            ViewModels[i].Show(false);
        }

        // The state value is the index, e.g. TaskFailed (3) sets up the fourth sub-window and
        // TaskInactive needs a fifth.
        ViewModels[(int)ServiceLocator.Instance.GetService<BreedingTaskManager>().CurrentTaskState].Setup(ServiceLocator.Instance.GetService<BreedingTaskManager>().CurrentTask);
        ViewModels[(int)ServiceLocator.Instance.GetService<BreedingTaskManager>().CurrentTaskState].Show(true);
    }
}
