/*
 * Routes park-object work to one of eight entity factories: by requested class through GetFactory,
 * by card type through GetFactoryByType, and by definition-file kind string through a lookup
 * table. HandlePrototypes fills each factory's templates from one server prototype reply, and
 * ClearProtoypes empties them again. Definitions read from files are passed on to the factory
 * whose kind string matches. Visitors are reachable by class and by the "visitor" kind, but no
 * card type leads to them.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Npcs;
using GalsaNia.Quatatia.Modules.Visitors;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// The entity factories of the park objects: it hands each the templates of its kind from the
	/// server's prototypes and the game object definitions of its kind from the definition files,
	/// and finds the factory of a card.
	/// </summary>
	public class FactoryManager : IFactoryManager, IInitializableFactoryManager
	{
		#region Private Members

		private readonly AnimalFactory _animals;
		private readonly BuildingFactory _buildings;
		private readonly DecorationFactory _decorations;
		private readonly EnclosureFactory _enclosures;
		private readonly EnclosureObjectFactory _enclosureObjects;
		private readonly LandmarkFactory _landmarks;
		private readonly NpcFactory _npcs;
		private readonly VisitorFactory _visitors;
		/// <summary>
		/// List order decides which factory GetFactory returns when more than one matches T.
		/// </summary>
		private readonly List<object> _factories;
		private readonly Dictionary<string, IGameObjectDefinitionRepository> _definitionRepositories;

		#endregion

		#region Constructor

		public FactoryManager(AnimalFactory animals, BuildingFactory buildings, DecorationFactory decorations, EnclosureFactory enclosures,
			EnclosureObjectFactory enclosureObjects, LandmarkFactory landmarks, NpcFactory npcs, VisitorFactory visitors)
		{
			_animals = animals;
			_buildings = buildings;
			_decorations = decorations;
			_enclosures = enclosures;
			_enclosureObjects = enclosureObjects;
			_landmarks = landmarks;
			_npcs = npcs;
			_visitors = visitors;
			_factories = new List<object> { animals, buildings, decorations, enclosures, enclosureObjects, landmarks, npcs, visitors };

			// A definition file names the kind of its objects by the object type or by the
			// factory's sprite prefix.
			_definitionRepositories = new Dictionary<string, IGameObjectDefinitionRepository>
			{
				{ "animal", animals }, { "animals", animals },
				{ "building", buildings }, { "buildings", buildings },
				{ "decoration", decorations }, { "deco", decorations },
				{ "enclosure", enclosures },
				{ "enclosure_object", enclosureObjects }, { "enclosureObjects", enclosureObjects },
				{ "landmark", landmarks },
				{ "npc", npcs },
				{ "visitor", visitors }
			};
		}

		#endregion

		#region IFactoryManager

		/// <summary>
		/// Returns the first factory in list order that is assignable to T, or null if none is;
		/// asking for an interface they all share gives the animal factory.
		/// </summary>
		public T GetFactory<T>() where T : class
		{
			return _factories.OfType<T>().FirstOrDefault();
		}

		public IQuataTiaEntityFactory GetFactoryByCard(ICard card)
		{
			return GetFactoryByType(card.type);
		}

		/// <summary>
		/// Uses the same type lookup as GetFactoryByCard, then asks that factory to build from the
		/// card id.
		/// </summary>
		public GameEntity CreateNewEntityFromCard(ICard card)
		{
			return GetFactoryByCard(card).CreateNewEntityFromCard(card.Id);
		}

		public GameObjectDefinition GetGameObjectDefinition(string id, CardType type)
		{
			var factory = GetFactoryByType(type);
			// A card type with no factory, such as a visitor card, yields null rather than a
			// definition.
			return factory == null ? null : factory.GetGameObjectDefinition(id);
		}

		#endregion

		#region IInitializableFactoryManager

		public void HandlePrototypes(GetGamePrototypesResponse prototypes)
		{
			_animals.Templates.SetTemplates(prototypes.animals);
			_buildings.Templates.SetTemplates(prototypes.buildings);
			_decorations.Templates.SetTemplates(prototypes.decorations);
			_enclosures.Templates.SetTemplates(prototypes.enclosures);
			// Enclosures take the attachment prototypes as well as their own templates.
			_enclosures.SetAttachments(prototypes.attachments);
			_enclosureObjects.Templates.SetTemplates(prototypes.enclosureObjects);
			_npcs.Templates.SetTemplates(prototypes.Npcs);
			// Landmark prototypes may be missing from the reply; then the landmark templates are
			// left as they were. All other kinds are passed on without a null check.
			if (prototypes.landmarks != null)
			{
				_landmarks.Templates.SetTemplates(prototypes.landmarks);
			}
		}

		public void ClearProtoypes()
		{
			_animals.Templates.ClearTemplates();
			_buildings.Templates.ClearTemplates();
			_decorations.Templates.ClearTemplates();
			_enclosures.Templates.ClearTemplates();
			_enclosureObjects.Templates.ClearTemplates();
			_npcs.Templates.ClearTemplates();
			// Landmarks are cleared even though HandlePrototypes may have skipped them.
			_landmarks.Templates.ClearTemplates();
		}

		/// <summary>
		/// A definition of a kind no factory makes is dropped.
		/// </summary>
		public void ConditionallyAddGameObjectDefinition(string type, string id, GameObjectDefinition def)
		{
			IGameObjectDefinitionRepository repository;
			// The kind must match a key exactly, so "Animal" or "decorations" finds no factory.
			if (_definitionRepositories.TryGetValue(type, out repository))
			{
				repository.ConditionallyAddGameObjectDefinition(id, def);
			}
		}

		#endregion

		#region Private Methods

		private IQuataTiaEntityFactory GetFactoryByType(CardType type)
		{
			switch (type)
			{
				case CardType.Animal:
				// Baby cards are built by the animal factory, like adult animal cards.
				case CardType.Baby:
					return _animals;
				case CardType.Building:
					return _buildings;
				case CardType.Decoration:
					return _decorations;
				case CardType.Enclosure:
					return _enclosures;
				case CardType.Enclosure_Object:
					return _enclosureObjects;
				case CardType.Landmark:
					return _landmarks;
				case CardType.Npc:
					return _npcs;
				default:
					// Visitor and any unlisted card types fall through to null.
					return null;
			}
		}

		#endregion
	}
}
