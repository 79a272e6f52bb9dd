/*
 * Schedules, cancels and clears local device notifications through LocalNotificationAndroid and
 * reports failures through the ErrorHandler event. Callers pass a UniqueNotification or a
 * RepeatingNotification to ScheduleLocalNotification. That method drops any request code outside 1
 * to 20, then picks the overload by runtime type. One-off notifications get a delay computed from
 * the local clock, and repeating ones use their interval. The module lifecycle hooks do nothing
 * except create the queue drained by the SendNotification coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvario.Modules.Core;

namespace Alvario.Modules.Notifications
{
  public class NotificationModule : MonoBehaviour, IModule, INotificationModule
  {
    /// <summary>
    /// Raised with a text message when a one-off fire date is already past or the native call
    /// throws; having no subscribers is allowed.
    /// </summary>
    public event EventHandler<NotificationModuleEventArgs> ErrorHandler;

    private const string FullClassName = "net.agasper.unitynotification.UnityNotificationManager";
    private const string MainActivityClassName = "com.unity3d.player.UnityPlayerNativeActivity";

    Queue<AlvarioNotification> _notifications;

    public NotificationModule()
    {

    }

    public void OnRegister()
    {
      // The queue exists only after OnRegister, so SendNotification must not run before the module
      // is registered.
      _notifications = new Queue<AlvarioNotification>();
    }

    public void OnGameInitialized()
    {

    }

    public void Dispose()
    {

    }

    void SendLocalNotification(RepeatingNotification notification)
    {
      // The interval's whole seconds are passed twice, as first delay and repeat period; a 1-hour
      // interval gives 3600 and 3600. Sound is requested whenever SoundPath is non-empty.
      LocalNotificationAndroid.SendRepeatingNotification((int) notification.RequestCode,
                                                         (long) notification.RepeatingInterval.TotalSeconds,
                                                         (long) notification.RepeatingInterval.TotalSeconds,
                                                         notification.ActionButtonText, notification.NotificationText,
                                                         Color.white, !string.IsNullOrEmpty(notification.SoundPath), notification.Vibrate,
                                                         notification.ShowLight, "");
    }

    void SendLocalNotification(UniqueNotification notification)
    {
      var currentTime = DateTime.Now;
      // Uses local time (DateTime.Now), so FireDateTime is compared as a local clock value; a fire
      // date 90 seconds ahead gives delta.TotalSeconds = 90.
      var delta = notification.FireDateTime - currentTime;
      var seconds = delta.TotalSeconds;
      // A past fire date is reported through ErrorHandler and nothing is scheduled.
      if (seconds < 0)
      {
        if (ErrorHandler != null)
          ErrorHandler(this, new NotificationModuleEventArgs { ErrorMsg = "FireDate lays in the past!" });
        return;
      }

      try
      {
        var sec = Math.Max(0,seconds);
        // The fractional part of the seconds is truncated by the long cast, e.g. 90.7 becomes 90.
        LocalNotificationAndroid.SendNotification((int) notification.RequestCode, (long) sec,
                                                  notification.ActionButtonText, notification.NotificationText,
                                                  Color.white, !string.IsNullOrEmpty(notification.SoundPath), notification.Vibrate,
                                                  notification.ShowLight, "", LocalNotificationAndroid.NotificationExecuteMode.Exact);
      }
      catch (Exception ex)
      {
        if (ErrorHandler != null)
          ErrorHandler(this, new NotificationModuleEventArgs { ErrorMsg = ex.Message });
      }
    }

    public void ScheduleLocalNotification(AlvarioNotification notification)
    {
      // Only request codes 1 to 20 are scheduled; anything else is dropped silently, with no error
      // event.
      if (notification.RequestCode > 20 || notification.RequestCode < 1)
        return;
      AddNotification(notification);
    }

    void AddNotification(AlvarioNotification notification)
    {
      var uniqueNotification = notification as UniqueNotification;
      if (uniqueNotification != null) SendLocalNotification(uniqueNotification);
      else SendLocalNotification(notification as RepeatingNotification);
    }

    public void CancelLocalNotification(AlvarioNotification notification)
    {
      LocalNotificationAndroid.CancelNotification((int) notification.RequestCode);
    }

    public void CancelAllLocalNotifications()
    {
      // Cancels ids 0 through 20 inclusive, 21 calls, which covers every code
      // ScheduleLocalNotification accepts.
      for (int i = 0; i <= 20; i++)
        LocalNotificationAndroid.CancelNotification(i);
    }

    public void ClearAllNotifications()
    {
      LocalNotificationAndroid.ClearAllNotifications();
    }

    /// <summary>
    /// Drains the whole queue in one step, sending each entry by its runtime type, and then ends.
    /// </summary>
    IEnumerator SendNotification()
    {
      while (_notifications.Count > 0)
      {
        var notification = _notifications.Dequeue();
        if (notification is UniqueNotification) SendLocalNotification(notification as UniqueNotification);
        else SendLocalNotification(notification as RepeatingNotification);
      }
      yield break;
    }
  }

  public class NotificationModuleEventArgs : EventArgs
  {
    public string ErrorMsg;
  }
}
