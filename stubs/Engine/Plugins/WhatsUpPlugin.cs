// Stand-in for the studio's cross-promotion native plugin: no other app is installed on this desktop.
using UnityEngine;

public class WhatsUpPlugin : MonoBehaviour
{
	public bool IsAppInstalled(string bundleId)
	{
		return false;
	}

	public void LaunchApp(string bundleId)
	{
		Debug.Log("[WhatsUpPlugin] launch app: " + bundleId);
	}
}
