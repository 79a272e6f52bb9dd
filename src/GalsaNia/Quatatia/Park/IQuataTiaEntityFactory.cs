using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// Builds the entities of one kind of park object from cards, templates or saved park data.
	/// </summary>
	public interface IQuataTiaEntityFactory
	{
		GameEntity CreateNewEntityFromCard(int cardId);

		GameEntity CreateEntity(VOParkObject data);

		string GetCardImageName(int cardID);

		VOParkObjectTemplate GetTemplate(int templateId);

		VOParkObjectTemplate GetTemplateByCardID(int cardId);

		GameObjectDefinition GetGameObjectDefinition(string id);
	}
}
