/*
 * Tracks the player's breeding task: requests go out through BreedingService, and its completion
 * events set CurrentTask, CurrentTaskState and the progress sums, after which the button and, when
 * open, the task window are refreshed. Each game tick either fetches a task when none is held or
 * re-evaluates the held one, and an expired task triggers a single AssumeBreedingTaskFinished
 * request guarded by finishInProgress. Reward changes and restarts first check the balance with a
 * popup and then take the new balance from the server response. Availability depends on a level
 * constant, the user's level and whether the park can breed.
 */
using System;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Breeding;
using GalsaNia.Quatatia.Modules.CardParts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using UnityEngine;

public class BreedingTaskManager : InitializableService {
    /// <summary>
    /// The numeric order matters: the window indexes its sub-windows by (int)state, so ChooseTask
    /// is 0 through TaskInactive at 4.
    /// </summary>
    public enum BreedingTaskState {
        ChooseTask,
        CurrentTask,
        TaskSuccessful,
        TaskFailed,
        TaskInactive
    }

    private readonly BreedingService service;
    /// <summary>
    /// Holds the card chosen in OnChangeReward until the server confirms the change, then it
    /// becomes SuccessCardId.
    /// </summary>
    private int changedRewardId;
    /// <summary>
    /// True from sending AssumeBreedingTaskFinished until its response arrives; it keeps ticks and
    /// window opens from sending the request again.
    /// </summary>
    private bool finishInProgress;
    /// <summary>
    /// Cached minimum level; 0 means not yet read, so a missing constant is looked up again on the
    /// next check.
    /// </summary>
    private int minLevel;

    public BreedingTaskManager(IMessageBus messageBus) : base(messageBus) {
        service = ServiceLocator.Instance.GetService<BreedingService>();
        service.getBreedingTask.OnComplete += GetBreedingTaskOnComplete;
        service.startBreedingTask.OnComplete += StartBreedingTaskOnComplete;
        service.restartBreedingTask.OnComplete += RestartBreedingTaskOnComplete;
        service.assumeBreedingTaskFinished.OnComplete += AsumeBreedingTaskFinishedOnComplete;
        service.changeBreedingTaskReward.OnComplete += ChangeBreedingTaskRewardOnComplete;
        service.finishBreedingTask.OnComplete += FinishBreedingTaskOnComplete;

        // Each game tick re-checks the task, which is how expiry is noticed without user action.
        ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<GameTickMessage>(OnGameTick);
    }

    public int CurrentAmountSum { get; private set; }
    public int CurrentProgressSum { get; private set; }
    public VOBreedingTask CurrentTask { get; private set; }
    public BreedingTaskState CurrentTaskState { get; private set; }
    public override InitPriority Priority { get { return InitPriority.High; } }
    private bool BreedingTaskAvailable {
        get {
            try {
                // When the constant is absent, the task counts as unavailable and minLevel stays
                // 0, so the lookup is retried next time.
                if (minLevel == 0) {
                    if (ServiceLocator.Instance.GetService<IGameConstants>().HasConstant("breeding_task_min_level")) {
                        minLevel = Mathf.RoundToInt(ServiceLocator.Instance.GetService<IGameConstants>().GetNumber("breeding_task_min_level"));
                    }
                    else {
                        return false;
                    }
                }

                var parkManager = GalsaNia.Core.Service.ServiceLocator.Instance.GetService<GalsaNia.Quatatia.Park.IInstanceManager>().Own.ParkManager;
                return GalsaNia.Core.Service.ServiceLocator.Instance.GetService<IUserLevelProvider>().Level.Level >= minLevel && parkManager.ParkData.CanBreed;
            }
            catch (Exception) {
                return false;
            }
        }
    }

    public void OnChangeReward(int cardId) {
        // Picking the reward already chosen costs nothing and sends no request.
        if (cardId == CurrentTask.SuccessCardId) {
            return;
        }

        IPrice rewardPrice;

        // The price depends on difficulty: 2 uses the medium buy option; values other than 1 to 3
        // fall back to a zero premium price.
        switch (CurrentTask.Difficulty) {
            case 1:
                rewardPrice = ServiceLocator.Instance.GetService<IPaymentManager>().GetBuyOption("change_breeding_task_reward_easy");
                break;

            case 2:
                rewardPrice = ServiceLocator.Instance.GetService<IPaymentManager>().GetBuyOption("change_breeding_task_reward_medium");
                break;

            case 3:
                rewardPrice = ServiceLocator.Instance.GetService<IPaymentManager>().GetBuyOption("change_breeding_task_reward_hard");
                break;
            default:
                rewardPrice = new SimplePrice(0, Currency.Premium);
                break;
        }

        var balanceProvier = ServiceLocator.Instance.GetService<IBalanceProvider>();
        // On insufficient balance the balance check shows its popup and the change is dropped.
        if (!balanceProvier.Balance.IsSufficientCheckWithPopup(rewardPrice)) {
            return;
        }

        changedRewardId = cardId;
        service.ChangeBreedingTaskReward(cardId);
    }

    public void OnChangeRewardPopup() {
        _bus.Publish(new ShowPopupMessage(this,
            new NotificationConfig(typeof(ChangeRewardNotification), new NotificationButton[] {},
                new ChangeRewardNotificationData {Task = CurrentTask})));
    }

    public void OnOpenWindow() {
        // The fetch is skipped while a finish is pending or after a failure, so the server answer
        // does not replace the result being shown.
        if (!finishInProgress && CurrentTaskState != BreedingTaskState.TaskFailed) {
            GetBreedingTask();
        }

        _bus.Publish(new Navigate(this, typeof(BreedingTaskWindow), NavigateAction.Show, WindowMode.FullyModal, null, false));
    }

    public void ResetFinishedTask() {
        if (CurrentTaskState == BreedingTaskState.TaskSuccessful) {
            FinishBreedingTask();
        }

        // Zeroing Id makes later SetupCurrentTask calls, such as on the next tick, stay in
        // ChooseTask instead of treating the old expired task as unfinished and asking the server
        // again.
        CurrentTask.Id = 0;
        CurrentTaskState = BreedingTaskState.ChooseTask;
    }

    /// <summary>
    /// Only the OK button continues, through RestartBreedingTaskConfirmed; cancel has no handler.
    /// </summary>
    public void RestartBreedingTask() {
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this,
            new NotificationConfig(typeof(StandardNotification), new[] {
                    new NotificationButton(Loca.Get("alert_button_ok"), RestartBreedingTaskConfirmed, string.Empty),
                    new NotificationButton(Loca.Get("alert_button_cancel"), null, string.Empty)
                },
                new StandardNotificationData {
                    Title = Loca.Get("notification_reset_breeding_task_title"),
                    Content = Loca.Get("notification_reset_breeding_task_text"),
                    Price = ServiceLocator.Instance.GetService<IPaymentManager>().GetBuyOption("reset_breeding_task"),
                    Icon = "success"
                })));
    }

    public void StartBreedingTask(int difficulty) {
        // When the task is unavailable, no request is sent and the state is left untouched.
        if (!BreedingTaskAvailable) {
            return;
        }

        service.StartBreedingTask(difficulty);
    }

    protected override void DeInitializeSelf() {
    }

    protected override void InitializeSelf() {
    }

    private void AsumeBreedingTaskFinishedOnComplete(VOBreedingTask response) {
        // The task counts as won if a reward was received or a success card is set, e.g.
        // ReceivedRewardCardId 12 with no SuccessCardId gives TaskSuccessful and SuccessCardId 12;
        // 0 and null give TaskFailed.
        CurrentTaskState = response.ReceivedRewardCardId > 0 || response.SuccessCardId.HasValue ? BreedingTaskState.TaskSuccessful : BreedingTaskState.TaskFailed;
        if (!response.SuccessCardId.HasValue && response.ReceivedRewardCardId > 0) {
            response.SuccessCardId = response.ReceivedRewardCardId;
        }

        // Cleared before SetupCurrentTask; the state now being TaskSuccessful or TaskFailed is
        // what stops an expired task from triggering another request.
        finishInProgress = false;
        SetupCurrentTask(response);
        BreedingTaskButton.Instance.Setup();

        if (BreedingTaskWindow.Instance != null) {
            BreedingTaskWindow.Instance.SetWindowState();
        }
    }

    private void ChangeBreedingTaskRewardOnComplete(ChangeRewardResponse response) {
        ServiceLocator.Instance.GetService<IBalanceProvider>().Balance = response.Balance;
        // The id stored in OnChangeReward is applied only now that the server has accepted the
        // change.
        CurrentTask.SuccessCardId = changedRewardId;
        BreedingTaskWindow.Instance.SetWindowState();
    }

    private void FinishBreedingTask() {
        service.FinishBreedingTask();
    }

    private void FinishBreedingTaskOnComplete(VOBreedingTask voBreedingTask) {
        // Finishing grants card parts, so the part inventory is fetched again.
        ServiceLocator.Instance.GetService<ICardPartManager>().RetrieveCardParts();
    }

    private void GetBreedingTask() {
        if (BreedingTaskAvailable) {
            service.GetBreedingTask();
        }
        else {
            CurrentTaskState = BreedingTaskState.TaskInactive;
        }
    }

    private void GetBreedingTaskOnComplete(VOBreedingTask response) {
        SetupCurrentTask(response);
        if (BreedingTaskWindow.Instance != null) {
            BreedingTaskWindow.Instance.SetWindowState();
        }
    }

    /// <summary>
    /// With no task held, one is requested; otherwise the held task is re-run through
    /// SetupCurrentTask to recompute sums and test for expiry.
    /// </summary>
    private void OnGameTick(GameTickMessage gameTickMessage) {
        if (CurrentTask == null) {
            GetBreedingTask();
        }
        else {
            SetupCurrentTask(CurrentTask);
        }
    }

    private void RestartBreedingTaskConfirmed(INotification notification) {
        var balanceProvier = ServiceLocator.Instance.GetService<IBalanceProvider>();
        // The balance is checked again at confirmation time, since it may have changed while the
        // popup was open.
        if (balanceProvier.Balance.IsSufficientCheckWithPopup(ServiceLocator.Instance.GetService<IPaymentManager>().GetBuyOption("reset_breeding_task"))) {
            service.RestartBreedingTask();
        }
    }

    private void RestartBreedingTaskOnComplete(RestartBreedingTaskResponse response) {
        ServiceLocator.Instance.GetService<IBalanceProvider>().Balance = response.Balance;
        SetupCurrentTask(response.Task);
        if (BreedingTaskWindow.Instance != null) {
            BreedingTaskWindow.Instance.SetWindowState();
        }
    }

    /// <summary>
    /// Sums restart at 0 on every call; e.g. sub-tasks with amounts 5 and 3 and progress 2 and 3
    /// give 5 of 8.
    /// </summary>
    private void SetupCurrentTask(VOBreedingTask task) {
        CurrentTask = task;
        CurrentProgressSum = 0;
        CurrentAmountSum = 0;

        if (BreedingTaskAvailable) {
            // An Id of 0 or less means no task has been started, so the player is offered the
            // choice.
            if (task.Id <= 0) {
                CurrentTaskState = BreedingTaskState.ChooseTask;
            }
            else {
                for (var i = 0; i < CurrentTask.SubTasks.Count; i++) {
                    CurrentAmountSum += CurrentTask.SubTasks[i].Amount;
                    CurrentProgressSum += CurrentTask.SubTasks[i].Progress;
                }

                // Check if time is almost up or we already tried to finish the task but it failed
                if (task.ExpireDeltaTime > 0) {
                    CurrentTaskState = BreedingTaskState.CurrentTask;
                }
                else if (!finishInProgress && CurrentTaskState != BreedingTaskState.TaskFailed &&
                         CurrentTaskState != BreedingTaskState.TaskSuccessful) {
                    finishInProgress = true;
                    service.AssumeBreedingTaskFinished();
                }
            }
        }
        else {
            CurrentTaskState = BreedingTaskState.TaskInactive;
        }

        // Runs on every path, so the button always reflects the state just set.
        BreedingTaskButton.Instance.Setup();
    }

    private void StartBreedingTaskOnComplete(VOBreedingTask response) {
        SetupCurrentTask(response);
        if (BreedingTaskWindow.Instance != null) {
            BreedingTaskWindow.Instance.SetWindowState();
        }
    }
}
