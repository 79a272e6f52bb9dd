/*
 * Shows the sub-window for a failed breeding task: Setup rebuilds one sub-task row per sub-task
 * inside the grid, and Okay tells the manager to drop the finished task before closing the window.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class BreedingTaskFailedViewModel : MonoBehaviour, IBreedingTaskViewModel {
    public UIGrid ContentGrid;
    public UILabel TitleLabel;
    private List<Transform> subTaskTransforms;

    public void OnClose() {
        ClearSubtasks();
    }

    public void OnOkay() {
        var manager = ServiceLocator.Instance.GetService<BreedingTaskManager>();
        // In the failed state the manager sends no finish request; it zeroes the task Id and
        // returns to ChooseTask.
        manager.ResetFinishedTask();
        BreedingTaskWindow.Instance.OnCloseClicked();
    }

    public void Setup(VOBreedingTask task = null) {
        // Rows from an earlier Setup are destroyed first, so reopening never stacks duplicate
        // rows.
        ClearSubtasks();
        TitleLabel.text = Loca.Get("notification_breeding_task_done_title");
        if(subTaskTransforms == null) {
            subTaskTransforms = new List<Transform>();
        }

        for (var i = 0; i < task.SubTasks.Count; i++) {
            // The row prefab comes from the window instance, so the window must be awake before
            // this runs.
            var trans = Instantiate(BreedingTaskWindow.Instance.SubTaskPrefab);
            trans.parent = ContentGrid.transform;
            trans.localPosition = Vector3.zero;
            trans.localScale = new Vector3(1f, 1f, 1f);
            subTaskTransforms.Add(trans);
            trans.GetComponent<BreedingSubtaskViewModel>().Setup(task.SubTasks[i]);
        }

        // Flags the grid to lay out the newly added rows.
        ContentGrid.repositionNow = true;
    }

    public void Show(bool show) {
        gameObject.SetActive(show);
    }

    private void ClearSubtasks() {
        if (subTaskTransforms == null) {
            return;
        }

        for (var i = 0; i < subTaskTransforms.Count; i++) {
            Destroy(subTaskTransforms[i].gameObject);
        }

        subTaskTransforms.Clear();
    }
}
