using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// Entity manager of a visited (friend) park: it publishes no add or remove messages, so the
	/// own park's listeners (simulator, renderers) don't pick its entities up.
	/// </summary>
	public class SilentEntityManager : EntityManager
	{
		public SilentEntityManager(IMessageBus messageBus) : base(messageBus)
		{
		}

		protected override void Publish<T>(T message)
		{
		}
	}
}
