using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	/// <summary>
	/// The friends window that the menu, the friend tasks and the return from a friend's park open.
	/// Its lists fill from the friends manager when it is shown.
	/// </summary>
	public class FriendsWindow : BaseWindow
	{
		protected override void Init()
		{
			base.Init();
			_serviceLocator.GetService<IFriendsManager>().RefreshFriends();
		}
	}
}
