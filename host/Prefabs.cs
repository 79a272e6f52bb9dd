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
			Resources.AddPrefab( "Popups/ScreenshotRatingPopup", ScreenshotRatingPopup() );
			Resources.AddPrefab( "Windows/TradeWindow", TradeWindow() );
		}

		/// <summary>
		/// The trade window: blank, but with its two tab highlights (parts, trade), which the window
		/// switches by index.
		/// </summary>
		static GameObject TradeWindow()
		{
			GameObject prefab = GameObject.CreatePlaceholder( "TradeWindow" );
			var window = prefab.AddComponent<GalsaNia.Quatatia.Modules.Trade.Scripts.TradeWindow>();
			window.ActiveTabs = new GameObject[2];
			for ( int i = 0; i < window.ActiveTabs.Length; i++ )
			{
				window.ActiveTabs[i] = GameObject.CreatePlaceholder( "ActiveTab" + i );
				window.ActiveTabs[i].transform.parent = prefab.transform;
			}
			return prefab;
		}

		/// <summary>
		/// The contest screenshot's rating popup: its three vote buttons (one, two and three points).
		/// </summary>
		static GameObject ScreenshotRatingPopup()
		{
			GameObject prefab = GameObject.CreatePlaceholder( "ScreenshotRatingPopup" );
			var buttons = new UIButton[3];
			for ( int i = 0; i < buttons.Length; i++ )
			{
				GameObject button = GameObject.CreatePlaceholder( "Vote" + ( i + 1 ) + "Button" );
				button.transform.parent = prefab.transform;
				buttons[i] = button.AddComponent<UIButton>();
			}
			prefab.AddComponent<ScreenshotRatingPopup>().VoteButtons = buttons;
			return prefab;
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
