// Stand-in for the native share plugin: a desktop has no share sheet, the message is logged.
using UnityEngine;

public static class MobileNative
{
	public static void ShareMessage(string message)
	{
		Debug.Log("[MobileNative] share: " + message);
	}
}
