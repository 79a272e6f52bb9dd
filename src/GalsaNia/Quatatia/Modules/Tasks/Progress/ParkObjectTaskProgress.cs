using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// Counts park objects of the player's park (read again on every trigger).
	/// </summary>
	public abstract class ParkObjectTaskProgress : ITaskProgress
	{
		#region Private Members

		private readonly IEntityManager _entityManager;

		#endregion


		#region Constructor

		protected ParkObjectTaskProgress(IEntityManager entityManager)
		{
			_entityManager = entityManager;
		}

		#endregion


		#region ITaskProgress Members

		public abstract float GetCount();

		#endregion


		#region Protected

		/// <summary>
		/// The data modules of the park's objects of that kind.
		/// </summary>
		protected IEnumerable<ParkObjectDataProvider> GetObjects(GameEntityType type)
		{
			return _entityManager.GetEntitiesOfType(type)
				.Select(each => each.GetModule<ParkObjectDataProvider>())
				.Where(each => each != null);
		}

		/// <summary>
		/// The objects of that kind whose catalog card is of the category.
		/// </summary>
		protected IEnumerable<ParkObjectDataProvider> GetObjectsOfCategory(GameEntityType type, int categoryId, ICardManager cards)
		{
			return GetObjects(type).Where(each =>
			{
				ICard card = cards.GetCard(each.CardId);
				return card != null && card.category == categoryId;
			});
		}

		/// <summary>
		/// The species of an animal, from the animal template of its card.
		/// </summary>
		protected static string SpeciesOf(IFactoryManager factories, ParkObjectDataProvider animal)
		{
			VOAnimalsTemplate template = factories.GetFactory<AnimalFactory>().Templates.GetTemplateByCardID(animal.CardId);
			return template == null ? animal.GameObjectType : template.species;
		}

		protected static ICardManager Cards
		{
			get { return ServiceLocator.Instance.GetService<ICardManager>(); }
		}

		#endregion
	}
}
