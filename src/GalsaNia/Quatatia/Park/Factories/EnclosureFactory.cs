/*
 * Builds enclosure entities and manages the attachment templates linked to enclosure templates.
 * AddModules stacks the data, container, border, ground and effect modules. Placement and breeding
 * modules are added in editable instances, and influence and keeper job modules in editable
 * non-preview ones. SetAttachments merges incoming attachment templates and links each one to a
 * matching enclosure template. The GetAttachmentTemplate overloads look attachments up by card or
 * by enclosure name, so SetAttachments must have run before either is called.
 */
namespace GalsaNia.Quatatia.Park.Factories
{
using System.Collections.Generic;
using System.Linq;

using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Breeding;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Influence;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.ValueObjects;

	public class EnclosureFactory : GenericFactory<VOEnclosureTemplate, VOEnclosure>
	{
		readonly IInfluenceMap _influenceMap;
		readonly IInstanceManager _instanceManager;
		readonly IJobProviderRegistry _registry;

		private List<VOAttachementTemplate> _attachmentTemplates;

		public EnclosureFactory(IInstanceManager instanceManager, IMessageBus messageBus, IJobProviderRegistry registry, IInfluenceMap influenceMap, ExecutionBatchManager executionBatchManager, ISoundManager soundManager) : base(messageBus, "enclosure", executionBatchManager, soundManager)
		{
			_registry = registry;
			_influenceMap = influenceMap;
			_instanceManager = instanceManager;
		}

		protected override void AddModules(GameEntity entity, VOEnclosureTemplate template, VOEnclosure data, GameObjectDefinition gameObjectDefinition)
		{
			base.AddModules(entity, template, data, gameObjectDefinition);

			// The factory passes itself in, giving the data provider access to the attachment
			// lookups below.
			var dataProvider = new EnclosureDataProvider(entity, template, data, _executionBatchManager,this);
			entity.AddModule(dataProvider);
			entity.AddModule(new EnclosureContainerModule(entity, _messageBus));
			entity.AddModule(new GameEntityWobbleModule(EntityEffectValues.ENCLOSURE_WOBBLE_MAGNITUDE));

			// The border module is kept in a local because its SpotCells become the keeper job
			// spots further down.
			BorderModule borderModule = new BorderModule();
			entity.AddModule(borderModule);

			entity.AddModule(new GroundModule());

			if (_instanceManager.Current.IsOwn ^ _instanceManager.Switching)
			{
				entity.AddModule(new EnclosurePlacableModule(entity));
				entity.AddModule(new EnclosureBreedingModule());
			}

			// An attachement_count of -1 marks a preview entity (see GetPreviewEntity), which
			// skips influence and job modules even in an editable instance.
			if (data.attachement_count != -1 && (_instanceManager.Current.IsOwn ^ _instanceManager.Switching))
			{
				var influenceData = new InfluenceData();
				influenceData[JobType.Enclosures] = 1f;
				entity.AddModule(new EnclosureInfluenceModule(_influenceMap, influenceData));

				// When the keeper radius constant is missing, the enclosure still gets influence
				// but provides no keeper jobs.
				if (Services.Const.Has("employee_radius_keeper"))
				{
				    int keeperRadius = (int)Services.Const.Get("employee_radius_keeper");
				    entity.AddModule(new RangedJobProviderModule(_instanceManager, _registry, borderModule.SpotCells, keeperRadius, dataProvider));
				}
			}
		}

		public GameEntity GetPreviewEntity(string name)
		{
			VOEnclosureTemplate template = Templates.GetTemplate("enc_" + name + "_small");
			
			// The preview uses the small template for the given name, for example "enc_lion_small"
			// for "lion". Its data is flagged with -1 so that no influence or job modules are
			// attached. The spatial module is then reset to the origin with a 4x4 cell set.
			var item = CreateEntity(template, new VOEnclosure() { attachement_count = -1 });
			item.Spatial.Reset(0, 0, new CellSet(0, 0, 4, 4));

			return item;
		}

		public void SetAttachments(IEnumerable<VOAttachementTemplate> attachmentTemplates)
		{
			// The first call, or a call after ClearAttachments emptied the list, copies the input.
			// Later calls merge the input into the existing list instead of replacing it.
			if (_attachmentTemplates == null || _attachmentTemplates.Count() == 0)
			{
				_attachmentTemplates = attachmentTemplates.ToList();
			} 
			else
			{
				VOAttachementTemplate.UpdateOrExtendTemplates(_attachmentTemplates, attachmentTemplates);
			}

			// Each attachment is linked to the first enclosure template whose enclosure_types
			// equals its type_flags. Attachments with no matching template are skipped. Templates
			// that are not matched keep whatever AttachmentTemplate they already had.
			var matches = _attachmentTemplates.Select(each => new {
				AttachmentTemplate = each,
				EnclosureTemplate = Templates.GetTemplates().FirstOrDefault(eachInner => 
				                                 eachInner.enclosure_types == each.type_flags)	
			}).Where(each => each.EnclosureTemplate != null);

			foreach(var match in matches)
			{
				match.EnclosureTemplate.AttachmentTemplate = match.AttachmentTemplate;
			}
		}

		public void ClearAttachments()
		{
			if (_attachmentTemplates != null)
			{
				_attachmentTemplates.Clear();
			}
		}

		public VOAttachementTemplate GetAttachmentTemplate(ICard card)
		{
			// The card is cast to ITradable, so a card that does not implement it throws
			// InvalidCastException.
			return _attachmentTemplates.FirstOrDefault(each => each.card_id == ((ITradable)card).Id);
		}

		public VOAttachementTemplate GetAttachmentTemplate(EnclosureDataProvider enclosure)
		{
			string encName = string.Empty;

			// With two or more underscores the name is cut at the second one: "enc_lion_small"
			// becomes "enc_lion", and the search key is "enc_lion_attachment". A name with one
			// underscore, or none, is used whole.
			if (enclosure.GameObjectType.IndexOf('_') != enclosure.GameObjectType.LastIndexOf('_'))
			{
				encName = enclosure.GameObjectType.Substring(0, enclosure.GameObjectType.IndexOf('_',enclosure.GameObjectType.IndexOf('_')+ 1));
			}
			else
			{
				encName = enclosure.GameObjectType;
			}


			return _attachmentTemplates.FirstOrDefault(each => encName+"_attachment"== each.ground_type);
		}
	}
}
