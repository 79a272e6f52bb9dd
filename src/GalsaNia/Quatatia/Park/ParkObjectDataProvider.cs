/*
 * Base data module for placeable park objects. It keeps the server record in step with the
 * entity's position and turns creation, update and removal into actions on the immediate execution
 * batch. Each commit first copies the cell and flip state from the entity, then builds a parameter
 * dictionary that subclasses can extend through the Add*Data hooks, and queues it. Creation and
 * update also play the placement sound and show the placement effects. Server results arrive
 * through ActionDone and ActionFailed, which merge the returned JSON into the record.
 */
using System;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;
using Galsania.Quatatia.WebServices.Batches;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Park
{
	public class ParkObjectDataProvider : IGameEntityModule, ITemplateNameProviderModule, IContextMenuNameProvider, IGameEntityDataProvider, IExecutionBatchTarget
	{
		protected string _defaultSound;
		protected ExecutionBatchManager _executionBatchManager;
		protected VOParkObjectTemplate _template;
		/// <summary>
		/// createAction, removalAction and updateAction are not assigned in this class; they stay
		/// null until something sets them, and the commits send them as the "action" value.
		/// </summary>
		protected string createAction;
		protected string removalAction;
		protected string updateAction;
		
		protected VOParkObject _data;
		private GameEntityType _gameEntityType;

		protected ParkObjectDataProvider(GameEntity owner, VOParkObjectTemplate template, VOParkObject deco, GameEntityType type, ExecutionBatchManager executionBatchManager)
		{
			_template = template;
			_data = deco;
			_gameEntityType = type;
			_executionBatchManager = executionBatchManager;
			Owner = owner;

			// The placement sound, used both by PlaySound() and by every create or update commit.
			_defaultSound = "gebaeude_platzieren_sound";
		}

		string ITemplateNameProviderModule.TemplateName
		{
			get { return _gameEntityType.TypeString; }
		}

		public int CardId
		{
			get { return _template.card_id; }
		}

		public GameEntityType GameEntityType
		{
			get { return _gameEntityType; }
		}

		public string GameObjectType
		{
			get { return _template.game_object_type; }
		}

		public int Id
		{
			get { return _data.id; }
		}

		public bool IsServerKnown
		{
			// Ids above zero come from the server; zero or a negative id means the object has not
			// been created there yet.
			get { return _data.id > 0; }
		}


		public GameEntity Owner { get; set; }

		public ExecutionBatch StandardExecutionBatch
		{
			// Null when no manager was given, so the commit methods require an
			// ExecutionBatchManager.
			get { return _executionBatchManager == null ? null : _executionBatchManager.ImmediateBatch; }
		}

		#region IGameEntityDataProvider implementation
		public virtual void ActionDone(Galsania.Quatatia.WebServices.DataTransfer.ExecutionBatchResult result)
		{
			// Success and failure both merge the returned data into the record.
			UpdateData(result.data);
			// The XP effect appears only when XP was actually granted and the action name contains
			// "create" in any letter case.
			if (result.granted_xp != null && result.granted_xp.XpGranted != 0 && result.action.ToLower().Contains("create"))
			{
				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowEffectMessage(this, EffectType.XpGainEffect) { GameCell = Cell.GetCell(_data.cell_x, _data.cell_y), Amount = result.granted_xp.XpGranted});
			}
		}
	
		public virtual void ActionFailed(Galsania.Quatatia.WebServices.DataTransfer.ExecutionBatchResult result)
		{
			UpdateData(result.data);
		}
		#endregion

		public void CommitEntityCreation(IPlacementInputMode placement = null)
		{
			// Syncing the position first makes the payload carry the cell the entity stands on
			// now.
			UpdatePosition();

			var actionData = new Dictionary<string, object>();
			actionData.Add("action", createAction);
			actionData.Add("prototype_id", _template.id);
			actionData.Add("cell_x", _data.cell_x);
			actionData.Add("cell_y", _data.cell_y);
			actionData.Add("flipped", _data.flipped);
			// The hook runs after the standard keys are set; since Dictionary.Add rejects
			// duplicates, a subclass reusing one of these keys would throw.
			AddCreationData(actionData);
			StandardExecutionBatch.AddBatchActionForEntity(this, _data.cell_x, _data.cell_y, actionData, placement);
			PlayPlacementSound();
			ShowSmoke();
			ShowHearts();
		}

		public virtual void CommitEntityRemoval()
		{
			UpdatePosition();

			var actionData = new Dictionary<string, object>();
			actionData.Add("action", removalAction);
			actionData.Add("id", _data.id);
			AddRemovalData(actionData);
			// Removal sends only the id plus the hook data, and plays no sound and shows no
			// effects.
			StandardExecutionBatch.AddBatchActionForEntity(this, _data.cell_x, _data.cell_y, actionData, null);
		}

		public virtual void CommitUpdate(IPlacementInputMode placement = null)
		{
			UpdatePosition();

			var actionData = new Dictionary<string, object>();
			actionData.Add("action", updateAction);
			actionData.Add("id", _data.id);
			actionData.Add("cell_x", _data.cell_x);
			actionData.Add("cell_y", _data.cell_y);
			actionData.Add("flipped", _data.flipped);
			AddUpdateData(actionData);
			StandardExecutionBatch.AddBatchActionForEntity(this, _data.cell_x, _data.cell_y, actionData, placement);
			PlayPlacementSound();

			ShowSmoke();
			ShowHearts();
		}

		virtual protected void AddCreationData(Dictionary<string, object> list)
		{
		}

		virtual protected void AddRemovalData(Dictionary<string, object> list)
		{
		}

		virtual protected void AddUpdateData(Dictionary<string, object> list)
		{
		}

		public GameEntity GetEntity()
		{
			return Owner;
		}

		public virtual string GetName()
		{
			return Loca.Get(_template.game_object_type + "_name");
		}

		public void PlaySound()
		{
			PlaySound(_defaultSound);
		}

		public virtual void UpdateData(Newtonsoft.Json.Linq.JToken jToken)
		{
			if (jToken == null)
				return;

			// The token is serialized to compact JSON and used to populate the existing _data
			// object in place rather than replacing it.
			Core.WebServices.RemoteServices.Converter.PopulateObject(_data, jToken.ToString(Newtonsoft.Json.Formatting.None)); 
		}

		protected void PlayPlacementSound()
		{
			PlaySound(_defaultSound);
		}

		protected void PlaySound(string soundName)
		{
			Assets.Quatatia.Park.Factories.SoundModule soundModule = Owner.GetModule<Assets.Quatatia.Park.Factories.SoundModule>();
			// Entities without a SoundModule play nothing.
			if (soundModule != null)
			{
				soundModule.PlaySound(soundName);
			}
		}

		private void ShowHearts()
		{
			// The baby effect is shown only for an entity that has a BabyModule and is not grown
			// up.
			if (Owner.HasModule<GalsaNia.Quatatia.Park.EntityModules.BabyModule>() && !Owner.GetModule<GalsaNia.Quatatia.Park.EntityModules.BabyModule>().IsGrownUp())
			{
				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowEffectMessage(this, EffectType.BabyPlacementEffect) {GameCell = Owner.Spatial.Cell});
			}
		}

		private void ShowSmoke()
		{
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowEffectMessage(this, EffectType.PlacementSmokeEffect)
			{
				EffectTarget = Owner,
				GameCells = Owner.Spatial.OccupiedCells
			});
		}

		private void UpdatePosition()
		{
			// Without an owner, the stored position and flip state are left unchanged.
			if (Owner == null)
				return;

			_data.cell_x = Owner.Spatial.Cell.X;
			_data.cell_y = Owner.Spatial.Cell.Y;
			_data.flipped = Owner.Spatial.Flipped;
		}
	}
}
