// Stand-in for the Android local-notification plugin: a desktop has no notification tray, so nothing is scheduled.
using UnityEngine;

public static class LocalNotificationAndroid
{
	public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

	public static void SendNotification(int id, long delaySeconds, string title, string message, Color bgColor, bool sound = true,
		bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
	{
	}

	public static void SendRepeatingNotification(int id, long delaySeconds, long intervalSeconds, string title, string message, Color bgColor,
		bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
	{
	}

	public static void CancelNotification(int id)
	{
	}

	public static void ClearAllNotifications()
	{
	}
}
