using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	/// <summary>
	/// Lists suggested players, one row (named after the player) per suggestion; inviting a row
	/// runs the same name check as the invite popup.
	/// </summary>
	public class FriendSuggestionsNotification : AbstractNotification<FriendSuggestionsNotificationData>
	{
		public UILabel Title;
		public UIGrid SuggestionGrid;
		public GameObject SuggestionPrefab;

		protected override void ProcessData(FriendSuggestionsNotificationData data)
		{
			Title.text = data.Title;
			foreach (VOFriendSuggestion suggestion in data.FriendSuggestions)
			{
				GameObject row = NGUITools.AddChild(SuggestionGrid.gameObject, SuggestionPrefab);
				row.name = suggestion.Name;
				row.GetComponentInChildren<UILabel>().text = suggestion.Name + " (" + suggestion.Level + ")";
			}
			SuggestionGrid.repositionNow = true;
		}

		/// <summary>
		/// Invites the player of the clicked row (the button is a child of the row).
		/// </summary>
		public void OnInviteClicked(GameObject go)
		{
			ServiceLocator.Instance.GetService<IFriendsManager>().ValidateInvite(go.transform.parent.name);
			Close();
		}
	}
}
