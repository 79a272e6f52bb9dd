using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// The loading side of the factory manager: prototypes from the server and game object
	/// definitions from the definition files.
	/// </summary>
	public interface IInitializableFactoryManager
	{
		void HandlePrototypes(GetGamePrototypesResponse prototypes);

		void ClearProtoypes();

		/// <summary>
		/// Hands the definition to the factory of the object type (animal, decoration ...).
		/// </summary>
		void ConditionallyAddGameObjectDefinition(string type, string id, GameObjectDefinition def);
	}
}
