/*
 * Plain data classes describing a local notification. The base class holds the texts, media paths,
 * vibration/light flags and the request code that identifies the notification. The two subclasses
 * add either a repeat interval or a single fire time with a time zone.
 */
using System;

namespace Alvario.Modules.Notifications
{
  public class AlvarioNotification
  {
    public string ActionButtonText;
    public string NotificationText;
    public string ImagePath;
    public string SoundPath;
    public bool Vibrate;
    public bool ShowLight;
    /// <summary>
    /// NotificationModule only schedules codes from 1 to 20, and it cancels by this same code.
    /// </summary>
    public uint RequestCode;
  }

  public class RepeatingNotification : AlvarioNotification
  {
    public TimeSpan RepeatingInterval;
  }

  public class UniqueNotification : AlvarioNotification
  {
    public DateTime FireDateTime;
    public TimeZoneInfo Timezone;
  }
}
