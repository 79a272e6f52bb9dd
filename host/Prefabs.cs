// The prefabs whose layout the game's code relies on, laid out as the editor would have saved them
// (Resources.AddPrefab); every other prefab loads as a blank placeholder.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	public static class Prefabs
	{
		public static void Register()
		{
			Resources.AddPrefab( "Windows/BreedingTaskWindow", BreedingTaskWindow() );
		}

		/// <summary>
		/// The breeding task window: one sub-window a task state (choose, current, successful, failed),
		/// in the order of BreedingTaskManager.BreedingTaskState.
		/// </summary>
		static GameObject BreedingTaskWindow()
		{
			GameObject prefab = GameObject.CreatePlaceholder( "BreedingTaskWindow" );
			var pages = new List<Transform>
			{
				Page<ChooseBreedingTaskViewModel>( prefab, "ChooseTask" ),
				Page<CurrentBreedingTaskViewModel>( prefab, "CurrentTask" ),
				Page<BreedingTaskSuccessfulViewModel>( prefab, "TaskSuccessful" ),
				Page<BreedingTaskFailedViewModel>( prefab, "TaskFailed" ),
			};
			prefab.AddComponent<BreedingTaskWindow>().SubWindows = pages;
			return prefab;
		}

		static Transform Page<T>( GameObject window, string name ) where T : Component
		{
			GameObject page = GameObject.CreatePlaceholder( name );
			page.transform.parent = window.transform;
			page.AddComponent<T>();
			return page.transform;
		}
	}
}
