/*
 * Loads and shows a friend's park with all of ZooMobileParkManager's behaviour; the only change is
 * that ParkId returns the park id given when it is built.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Games.ZooMobile
{
	/// <summary>
	/// A friend's park: loaded like the own park, but for the friend's park id.
	/// </summary>
	public class FriendParkManager : ZooMobileParkManager
	{
		#region Private Members

		private readonly int _parkId;

		#endregion

		#region Constructor

		/// <summary>
		/// Building one runs the base constructor, which sets the shared InOwnPark flag back to
		/// true until a ParkSwitchedMessage says otherwise.
		/// </summary>
		public FriendParkManager(IGameEntityFactory factory, IMessageBus messageBus, ParkService parkService, IEntityManager entityManager, IUserManager userManager, IPathManager pathManager, int parkId)
			: base(factory, messageBus, parkService, entityManager, userManager, pathManager)
		{
			_parkId = parkId;
		}

		#endregion

		#region Protected Members

		protected override int ParkId
		{
			get { return _parkId; }
		}

		#endregion
	}
}
