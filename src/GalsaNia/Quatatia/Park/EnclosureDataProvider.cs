/*
 * Keeps a placed enclosure's template and server data, and saves its cell shape as binary
 * game_object_data made from LocalCells. The constructor restores that shape through
 * Spatial.Reset, and the creation and update payloads carry it again, along with attachement_count
 * for updates and removals. CommitEnclosureExtension sends the grown shape and an attachment
 * count, worked out from cell growth, through the immediate batch; when it succeeds, ActionDone
 * records the statistic and flags the breeding pin to move. Jobs are handed on to the contained
 * animals, and the context menu buttons open the shop window filtered to this enclosure's card
 * category.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Input.ContextMenu;
using Galsania.Quatatia.WebServices.DataTransfer;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Breeding;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Park
{
	public class EnclosureDataProvider : ParkObjectDataProvider<VOEnclosureTemplate, VOEnclosure>, IJobProvider,  IContextMenuButtonProvider
	{
		private int _originalCellCount;
		private IMessageBus _bus;
		
		public static int InstanceCount = 0;

		private EnclosureFactory _enclosureFactory;
		private ICardManager _cards;
		private EnclosureObjectFactory _enclosureObjectFactory;
		private IStatistics _statistics;
		private const string ACTION_CREATE_ENCLOSURE_ATTACHEMENT = "createEnclosureAttachement";

		public EnclosureDataProvider (GameEntity owner, VOEnclosureTemplate template, VOEnclosure enclosure, ExecutionBatchManager executionBatchManager, EnclosureFactory enclosureFactory) : base(owner, template, enclosure, GameEntityTypeZoo.ENCLOSURES, executionBatchManager) 
		{
			removalAction = "removeEnclosure";
			updateAction = "updateEnclosure";
			createAction = "createEnclosure";
			
			// The count is taken before Deserialize replaces the cells, so cells added by
			// extensions restored from saved data count toward GetAttachmentCount; moving this
			// line after the restore would change that count.
			_originalCellCount = owner.Spatial.LocalCells.Count;
			if(enclosure.game_object_data != null)
				Deserialize(enclosure.game_object_data);
			_bus = ServiceLocator.Instance.GetService<IMessageBus>();
			_cards = ServiceLocator.Instance.GetService<ICardManager>();
			_enclosureObjectFactory = ServiceLocator.Instance.GetService<IFactoryManager>().GetFactory<EnclosureObjectFactory>();
			_enclosureFactory = enclosureFactory;
			_statistics = ServiceLocator.Instance.GetService<IStatistics>();


			InstanceCount++;
		}

        protected override void AddUpdateData(Dictionary<string, object> list)
        {
            base.AddUpdateData(list);

			// Each update sends the current serialized cell shape, so any extension made locally
			// is sent to the server with it.
			list.Add("game_object_data", Serialize());
			list.Add("attachement_count", data.attachement_count);
        }
        protected override void AddRemovalData(Dictionary<string, object> list)
        {
            base.AddRemovalData(list);
			list.Add("attachement_count", data.attachement_count);
        }
        protected override void AddCreationData(Dictionary<string, object> list)
        {
            base.AddCreationData(list);

			list.Add("game_object_data", Serialize());
        }
		~EnclosureDataProvider()
		{
			InstanceCount--;
		}

		
		/// <summary>
		/// The inner writer is disposed before ToArray, so all written cell data is flushed into
		/// the stream first.
		/// </summary>
		private byte[] Serialize()
		{
			using (MemoryStream m = new MemoryStream())
			{
				using (BinaryWriter writer = new BinaryWriter(m))
				{
					Owner.Spatial.LocalCells.Serialize(writer);
				}
				return m.ToArray();
			}
		}
		
		private void Deserialize(byte[] data)
		{
			using (MemoryStream m = new MemoryStream(data))
			{
				using (BinaryReader reader = new BinaryReader(m))
				{
					CellSet cells = new CellSet(0, 0, 0, 0);
					cells.Deserialize(reader);
					// Keeps the current position and replaces only the cell set with the restored
					// one.
					Owner.Spatial.Reset(Owner.Spatial.X, Owner.Spatial.Y, cells);
				}
			}
		}

		public override string GetName()
		{
			string name = base.GetName();
			

			EnclosureContainerModule container = Owner.GetModule<EnclosureContainerModule>();
			AnimalDataProvider animalProvider = container.GetAnyGrownAnimal();
			if (animalProvider != null) {
				// The "room left" line is added only when the enclosure holds a grown animal, with
				// "$amount" replaced by the remaining animal capacity.
				name = name + "\r\n" + (Loca.Get("label_roomleft")).Replace("$amount", container.RoomForMoreAnimals().ToString());
			}

			return name;
		}
		public int Size { 
			get { return Owner.GetModule<BorderModule>().InnerCells.Count; }
		}

		public uint EnclosureTypes { 
			get { return template.enclosure_types; }
		}

		public Core.Game.Cell GetJobDirection(Core.Game.Cell directionFrom) {
			Core.Game.Cell closest = Owner.Spatial.OccupiedCells.GetClosest(directionFrom);
			int x = closest.X - directionFrom.X;
			int y = closest.Y - directionFrom.Y;
			if (x != 0)
				x = x < 0 ? -1 : 1;
			if(y != 0)
				y = y < 0 ? -1 : 1;
			
			return Core.Game.Cell.GetCell(x, y);
		}

		public bool HasJob (JobType jobType) {
			if (Owner == null)
				return false;
			
			if (jobType == JobType.AnimalKeeping) {
				EnclosureContainerModule container = Owner.GetModule<EnclosureContainerModule>();
				// Animal keeping is reported when at least one contained animal with an
				// AnimalDataProvider has that job.
				foreach(AnimalDataProvider provider in container.ContainedUnits.Select(containedUnit => containedUnit.GetModule<AnimalDataProvider>())) {
					if (provider != null && provider.HasJob(jobType))
						return true;
				}
			} else if (jobType == JobType.Enclosures) {
				// An enclosure job is always available for any owned enclosure.
				return true;
			}

			return false;
		}

		public void DoJob (JobType jobType) {
			EnclosureContainerModule container = Owner.GetModule<EnclosureContainerModule>();
			// Only the first animal that has the job does it, so each call handles at most one
			// animal.
			foreach(AnimalDataProvider provider in container.ContainedUnits.Select(containedUnit => containedUnit.GetModule<AnimalDataProvider>())) {
				if (provider != null && provider.HasJob(jobType)) {
					provider.DoJob(jobType);
					return;
				}
			}
		}

		public void CommitEnclosureExtension(int prototypeId, IPlacementInputMode placement)
		{
			Dictionary<string, object> extendData = new Dictionary<string, object> {
				{ "action", ACTION_CREATE_ENCLOSURE_ATTACHEMENT }, 
				{ "prototype_id", prototypeId }, 
				{ "enclosure_id", Id }, 
				{ "game_object_data", Serialize() }, 
				{ "attachement_count", GetAttachmentCount() }
			};


			// Sent on the immediate batch at the enclosure's anchor cell, with the placement input
			// mode passed along for the batch to use.
			_executionBatchManager.ImmediateBatch.AddBatchActionForEntity(this, Owner.Spatial.Cell.X, Owner.Spatial.Cell.Y, extendData, placement);


		}

		private int GetAttachmentCount()
		{
			// Each attachment is counted as 16 cells; growing from 64 to 80 cells gives 1, and 72
			// cells gives 0 because the division truncates.
			return (Owner.Spatial.LocalCells.Count - _originalCellCount) / 16;
		}

		public override void ActionDone(ExecutionBatchResult result)
		{
			base.ActionDone(result);

			if(result.action == ACTION_CREATE_ENCLOSURE_ATTACHEMENT && result.success)
			{
				_statistics.IncrementStat("enclosure_extensions", 1);
				EnclosureBreedingModule breedingModule = Owner.GetModule<EnclosureBreedingModule>();
				// The pin is flagged to move only while a breeding is in progress, because the
				// extension changes the enclosure's shape.
				if(breedingModule.CurrentBreeding != null)
				{
					breedingModule.UpdatePinPosition = true;
				}
			}
		}

		public void UpdateBreedingPin()
		{
			EnclosureBreedingModule breedingModule = Owner.GetModule<EnclosureBreedingModule>();
			if(breedingModule.CurrentBreeding != null)
			{
				breedingModule.UpdatePinPosition = true;
			}
		}

		public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
		{
			// The three branches below cover every case, so exactly three buttons are always
			// yielded.
			yield return new ContextMenuButtonConfig(string.Empty, "b_objects_n", OnInsertObject, true, Loca.Get("tt_context_menu_enclosure_objects"));

			yield return new ContextMenuButtonConfig(string.Empty, "b_enclosures_upgrade_n", OnExpand, true, Loca.Get("tt_context_menu_enclosure_extend"));

			
			EnclosureContainerModule container = Owner.GetModule<EnclosureContainerModule>();
			AnimalDataProvider animal = container.GetAnyGrownAnimal();
			int maxAnimals = container.RoomForMoreAnimals();
			// Inserting an animal is enabled only when a grown animal is present and there is
			// still room; both other cases show the disabled tooltip.
			if (animal != null && maxAnimals > 0)  {
				yield return new ContextMenuButtonConfig(string.Empty, "b_insert_animal_n", OnInsertAnimal, true, Loca.Get("tt_context_menu_enclosure_insert_animal"));
			} else if (animal != null && maxAnimals <= 0) {
				yield return new ContextMenuButtonConfig(string.Empty, "b_insert_animal_n", OnInsertAnimal, false, Loca.Get("tt_context_menu_enclosure_insert_animal_disabled"));
			} else if (animal == null) { 
				yield return new ContextMenuButtonConfig(string.Empty, "b_insert_animal_n", OnInsertAnimal, false, Loca.Get("tt_context_menu_enclosure_insert_animal_disabled"));
			}
		}
		
		private void OnInsertObject(ContextMenuButton button) 
		{
			ICard card = _cards.GetCard(_template.card_id);
			VOEnclosureObjectTemplate objectTemplate = _enclosureObjectFactory.GetTemplateByEnclosure(this, EnclosureObjectType.DRINKING);
			
			// The shop is filtered to enclosure and enclosure object cards in this enclosure's
			// card category, and preselects the drinking object's card, or 0 when there is no such
			// template.
			_bus.Publish(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, new ShopWindowAction() 
			{ 
				Filter = new CardFilter(CardType.Enclosure | CardType.Enclosure_Object, card.category),
				CardId = objectTemplate != null ? objectTemplate.card_id : 0
			}, true));
		}

		private void OnExpand(ContextMenuButton button) 
		{
			ICard card = _cards.GetCard(_template.card_id);
			VOAttachementTemplate attachmentTemplate = _enclosureFactory.GetAttachmentTemplate(this);
			
			_bus.Publish(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, new ShopWindowAction() 
			{ 
				Filter = new CardFilter(CardType.Enclosure | CardType.Enclosure_Object | CardType.Enclosure_Attachment, card.category),
				CardId = attachmentTemplate != null ? attachmentTemplate.card_id : 0
			}, true));
			
		}

		private void OnInsertAnimal(ContextMenuButton button) 
		{
			ICard card = _cards.GetCard(_template.card_id);
			EnclosureContainerModule container = Owner.GetModule<EnclosureContainerModule>();
			
			AnimalDataProvider animal = container.GetAnyGrownAnimal();
			int animalCardId = 0;
			if (animal != null) 
				animalCardId = animal.CardId;
			
			_bus.Publish(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, new ShopWindowAction() 
			{ 
				Filter = new CardFilter(CardType.Animal, card.category),
				CardId = animalCardId
			}, true));
		}

		public IEnumerable<ContextMenuBaseButtonConfig> GetBaseButtonConfigs()
		{
			List<ContextMenuBaseButtonConfig> retList = new List<ContextMenuBaseButtonConfig>();

			bool breeding = Owner.GetModule<EnclosureBreedingModule>().CurrentBreeding != null;
			bool hasBaby = Owner.GetModule<EnclosureContainerModule>().HasBaby();

			string type = "enclosure";

			// Breeding takes priority in the tooltip key: when both a breeding and a baby are
			// present the key ends in "_disabled_breeding", and removal is enabled only when
			// neither is present.
			retList.Add(new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Remove, "tt_context_menu_"+type+"_inventory"+(breeding ? "_disabled_breeding" : (hasBaby ? "_disabled_baby" : string.Empty)), !breeding && !hasBaby, OnRemoveBreedingClicked, true, Loca.Get("confirm_remove_enclosure")));
			retList.Add(new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Move, "tt_context_menu_"+type+"_move", true));
			retList.Add(new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Flip, "tt_context_menu_"+type+"_flip", true));


			return retList;
		}
		
		private void OnRemoveBreedingClicked(ContextMenuButton button)
		{
			// The first "$extend:" marker splits the tooltip into title and content, so
			// "Remove$extend:Not while breeding" gives title "Remove" and content "Not while
			// breeding"; text without the marker is used for both.
			string buttonText = button.ToolTip.Text.Replace("$extend:", "#");
			string[] parts = buttonText.Split('#');
			
			_bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification),new NotificationButton[]
			                                                               {
				new NotificationButton(Loca.Get("alert_button_ok"))
			}, new StandardNotificationData()
			{
				Title = parts[0],
				Content = parts.Length > 1 ? parts[1] : parts[0],
				Icon = "breeding_fodder"
			})));
		}
		
		private void OnAddAnimalClicked(ContextMenuButton button)
		{
			string buttonText = button.ToolTip.Text.Replace("$extend:", "#");
			string[] parts = buttonText.Split('#');
			
			_bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification),new NotificationButton[]
			                                                               {
				new NotificationButton(Loca.Get("alert_button_ok"))
			}, new StandardNotificationData()
			{
				Title = parts[0],
				Content = parts.Length > 1 ? parts[1] : parts[0],
				Icon = "error"
			})));
		}

	}
}
