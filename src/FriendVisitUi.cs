using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Services;
using UnityEngine;

/// <summary>
/// The HUD shown while the player visits a friend's park: its subject is the visit in progress.
/// Its buttons (children) show from the switch to a friend's park until the switch back, or until
/// the application de-initialises (a restart ends the visit).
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
		var bus = ServiceLocator.Instance.GetService<IMessageBus>();
		bus.Subscribe<SwitchToFriendParkMessage>(message => ShowButtons(true));
		bus.Subscribe<SwitchToOwnParkMessage>(message => ShowButtons(false));
		bus.Subscribe<DeInitializeApplicationMessage>(message => ShowButtons(false));
	}

	private void Start()
	{
		ShowButtons(false);
	}

	private void ShowButtons(bool show)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// The HUD's return button.
	/// </summary>
	public void OnGoBack()
	{
		Subject.GoBack();
	}
}
