/*
 * After Awake, forwards each Logger event to the Unity console: INFO and DEBUG as plain logs, WARN
 * as warnings, ERROR as errors, and other levels print nothing.
 */
using UnityEngine;
using GalsaNia.Core.Utils;
using Logger = GalsaNia.Core.Utils.Logger;

public class UnityLogger : MonoBehaviour {
  private void Awake()
  {
    Logger.LoggingMessage += OnLog;
  }

  private void OnLog(object sender, LogEventArgs e)
  {
    switch (e.level)
    {
      case LogLevel.INFO:
      case LogLevel.DEBUG:
        Debug.Log(e.message);
        break;
      case LogLevel.WARN:
        Debug.LogWarning(e.message);
        break;
      case LogLevel.ERROR:
        Debug.LogError(e.message);
        break;
    }
  }
}
