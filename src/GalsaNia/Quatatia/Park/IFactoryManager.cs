using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// The entity factories of every kind of park object, found by class or by card.
	/// </summary>
	public interface IFactoryManager
	{
		T GetFactory<T>() where T : class;

		/// <summary>
		/// The factory for the card's type; null for cards that are no park objects.
		/// </summary>
		IQuataTiaEntityFactory GetFactoryByCard(ICard card);

		GameEntity CreateNewEntityFromCard(ICard card);

		GameObjectDefinition GetGameObjectDefinition(string id, CardType type);
	}
}
