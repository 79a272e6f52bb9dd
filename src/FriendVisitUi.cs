using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Friends;
using UnityEngine;

/// <summary>
/// The HUD shown while the player visits a friend's park: its subject is the visit in progress.
/// </summary>
public class FriendVisitUi : MonoBehaviour
{
	public static FriendVisitUi Instance { get; private set; }

	public IFriendsUiSubject Subject
	{
		get { return ServiceLocator.Instance.GetService<IFriendsManager>().GetVisitingFriend(); }
	}

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The HUD's return button.
	/// </summary>
	public void OnGoBack()
	{
		Subject.GoBack();
	}
}
