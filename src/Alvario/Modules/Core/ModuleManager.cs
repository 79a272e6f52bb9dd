/*
 * Keeps one module instance per type in a static registry, so any code can reach a module without
 * holding a reference to it. RegisterModule stores the module and calls its OnRegister hook;
 * OnFinishLoading later calls OnGameInitialized on every registered module. Unregistering calls
 * Dispose before the entry is removed. All entry points share the single static dictionary, and no
 * locking is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alvario.Modules.Core
{
  /// <summary>
  /// Module manager
  /// 
  /// Remarks:
  ///   Module can be accessed from everywhere with => ModuleManager.GetModule&lt;MyModuleType&gt;();
  /// </summary>
  public static class ModuleManager
  {
    #region Variables

    /// <summary>
    /// Keyed by the generic type argument used at registration, not by the module's runtime type,
    /// so GetModule must be called with that same type.
    /// </summary>
    private static readonly Dictionary<Type, IModule> Modules = new Dictionary<Type, IModule>();

    #endregion Variables

    #region Methods

    /// <summary>
    /// Registers the module.
    /// </summary>
    /// <param name="module">The module.</param>
    public static T RegisterModule<T>(T module) where T : IModule
    {
      // A second registration for the same type makes Dictionary.Add throw; the exception is
      // logged as a warning, OnRegister is skipped, and the first module stays registered.
      try
      {
        Modules.Add(typeof (T), module);
        module.OnRegister();

        Debug.Log("Registered: " + typeof (T));
      }
      catch (Exception ex)
      {
        Debug.LogWarning("Module cannot be registered! " + ex);
      }
      // The argument is returned even when registration failed, so callers cannot tell success
      // from the return value.
      return module;
    }

    /// <summary>
    /// Returns the module.
    /// </summary>
    public static T GetModule<T>() where T : IModule
    {
      try
      {
        IModule module;
        // When nothing is registered for T, TryGetValue leaves module null, so a reference-type T
        // comes back as null rather than throwing.
        Modules.TryGetValue(typeof (T), out module);
        return (T) module;
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Unregisters the module.
    /// </summary>
    public static void UnregisterModule<T>() where T : IModule
    {
      IModule module;
      if (Modules.TryGetValue(typeof (T), out module))
      {
        Debug.Log("Unregistering " + module);
        // Dispose runs while the module is still in the dictionary, so code inside Dispose can
        // still look it up.
        module.Dispose();
        Modules.Remove(typeof (T));
      }
    }

    /// <summary>
    /// Unregisters all modules.
    /// </summary>
    public static void UnregisterAllModules()
    {
      // Snapshot of the keys, because removing entries while enumerating Modules.Keys directly
      // would invalidate the enumeration.
      Type[] keys = Modules.Keys.ToArray();
      Debug.Log("Unregistering all modules");
      for (int i = keys.Length - 1; i >= 0; i--)
      {
        Modules[keys[i]].Dispose();
        Modules.Remove(keys[i]);
      }
      Modules.Clear();
    }

    public static void OnFinishLoading()
    {
      // Modules must not be registered or unregistered from inside OnGameInitialized, because the
      // dictionary is being enumerated here.
      foreach (var module in Modules)
      {
        module.Value.OnGameInitialized();
      }
    }
    #endregion Methods
  }
}
