// Stand-in for the Android local-notification plugin: a desktop has no notification tray, so nothing is
// scheduled; the log shows what the tray would get.
using UnityEngine;

public static class LocalNotificationAndroid
{
	public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

	public static void SendNotification(int id, long delaySeconds, string title, string message, Color bgColor, bool sound = true,
		bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
	{
		Debug.Log("Local notification " + id + " in " + delaySeconds + " s: " + title + " / " + message);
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
		Debug.Log("Local notifications cleared");
	}
}
