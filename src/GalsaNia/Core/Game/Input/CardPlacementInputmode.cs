using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Core.Game.Input
{
	/// <summary>
	/// Places a new park object from a card (dragged out of the shop): the entity is made from the
	/// card and added to the park being played when the mode starts; a valid drop is sent to the
	/// server as a create, whose id arrives with the answer. A new animal gets a gender by chance
	/// until the server's answer sets its own. A refused or abandoned placement takes the entity
	/// out of the park again.
	/// </summary>
	public class CardPlacementInputmode : MoveEntityInputMode
	{
		#region Private Members

		private readonly ICard _card;
		private readonly IFactoryManager _factoryManager;
		private IEntityManager _entityManager;

		#endregion

		#region Constructor

		/// <summary>
		/// The shop passes three flags (false, false, true); their use is not known from the game.
		/// </summary>
		public CardPlacementInputmode(ICard card, IFactoryManager factoryManager, bool flag1, bool flag2, bool flag3)
			: base(null, false)
		{
			_card = card;
			_factoryManager = factoryManager;
		}

		#endregion

		#region Public Methods

		public override void Start()
		{
			Entity = _factoryManager.CreateNewEntityFromCard(_card);
			var animal = Entity.GetModule<AnimalDataProvider>();
			if (animal != null)
			{
				animal.SetTempGender(UnityEngine.Random.Range(0, 2) == 0 ? AnimalGender.MALE : AnimalGender.FEMALE);
			}
			_entityManager = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager;
			_entityManager.AddEntity(Entity);
			base.Start();
		}

		#endregion

		#region Protected Methods

		protected override void Commit(ParkObjectDataProvider provider)
		{
			provider.CommitEntityCreation(this);
		}

		protected override void Restore()
		{
			_entityManager.RemoveEntity(Entity);
		}

		#endregion
	}
}
