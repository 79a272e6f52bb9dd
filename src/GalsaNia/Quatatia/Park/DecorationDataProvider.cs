/*
 * Keeps a placed decoration's template and server data, and for plants runs a watering cycle.
 * AdvanceSimulation lowers current_water by the park's plant_decay and shows a "water" pin once
 * the value reaches zero, and HasJob then reports a gardening job. DoJob (or a pin action) calls
 * CommitPinAction, which hides the pin, publishes an XP effect, queues a "handleDecorations" lazy
 * batch entry and refills water to 100. When the batch returns, ActionDone adds the number of
 * decorations in the result to the "plants_watered" statistic. The class also supplies plant
 * friend tasks and the remove, move and flip context menu buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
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
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Modules.Achievements;

namespace GalsaNia.Quatatia.Park
{
	public class DecorationDataProvider : ParkObjectDataProvider<VODecorationTemplate, VODecoration>, IFriendJobProvider,  IJobProvider, IContextMenuButtonProvider, ISimulationListener, IPinActionHandler
	{
		// TASK AND STATS IDS
		private const string STAT_WATER = "plants_watered";
		
		// OTHER STUFF
		private IStatistics _statistics;
		
		/// <summary>
		/// Raised by each constructor and lowered by the finalizer, so it counts instances that
		/// have not yet been finalized.
		/// </summary>
		public static int InstanceCount = 0;
	
		public DecorationDataProvider (GameEntity owner, VODecorationTemplate template, VODecoration deco, ExecutionBatchManager executionBatchManager) : base(owner, template, deco, GameEntityTypeZoo.DECORATIONS, executionBatchManager) {
			removalAction = "removeDecoration";
			updateAction = "updateDecoration";
			createAction = "createDecoration";
			
			_statistics = ServiceLocator.Instance.GetService<IStatistics>();
			
			_statistics.AddTaskStat(new TaskStat("water", STAT_WATER));
			InstanceCount++;
			if (DecorationType == DecorationType.PLANT)
				_defaultSound = "pflanze_platzieren_sound";
		}
		~DecorationDataProvider()
		{
			InstanceCount--;
		}
	
		
		public IEnumerable<FriendTask> GetPotentialFriendJobs() {
			if (DecorationType == DecorationType.PLANT) {
				yield return new FriendTask ("water", Owner, ServiceLocator.Instance.GetService<IMessageBus>(), new EffectConfig() {EffectType = EffectType.PinEffectWater}, PlayWaterSound);
			} 
		} 

		/// <summary>
		/// Returns the unit step toward the nearest occupied cell; from (2,7) with the closest cell
		/// at (5,3), x=3 becomes 1 and y=-4 becomes -1, giving (1,-1), and an axis that is already
		/// aligned stays 0.
		/// </summary>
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

			// A gardening job exists only for plants whose water is at or below zero; any other
			// job type gives false.
			return (jobType == JobType.Gardening) && data.current_water <= 0 && DecorationType == DecorationType.PLANT;
		}
		
		public void DoJob (JobType jobType) {
			if (data == null ) {
				Logger.Log("[Pin] Decoration has no data on DoJob", Core.Utils.LogLevel.Error);
				return;
			}

			if (jobType == JobType.Gardening && data.current_water <= 0) {
				CommitPinAction("water");
			}
		}

        public void AdvanceSimulation(ParkState state)
        {
            // Decay is subtracted on every step and the value is not clamped, so with
            // current_water 10 and plant_decay 4 it becomes -2 after three steps; the pin appears
            // only once the object is known to the server and has a PinModule.
            data.current_water -= state.ParkStateData.plant_decay;

			if(IsServerKnown && data.current_water <= 0 && Owner.HasModule(typeof(PinModule)))
			{
				Owner.GetModule<PinModule>().ShowPin("water", 1);
            }
        }

        public void CommitPinAction(string pinName)
        {			
            if (!Owner.HasModule<PinModule>())
            {                
                Logger.Log("[Pin] Decoration has no PinModule on commitPin", Core.Utils.LogLevel.Error);
            }
            else
            {
				IGameConstants constants = ServiceLocator.Instance.GetService<IGameConstants>();
				float xpWaterPlantsFactor = 1;
				// The constant is used only when it is above 1, so a missing constant or a value
				// of 1 or less leaves the factor at 1.
				if (constants.HasConstant("xp_water_plants_factor") && constants.GetNumber("xp_water_plants_factor") > 1){
					xpWaterPlantsFactor = constants.GetNumber("xp_water_plants_factor");
				}
				
				Owner.GetModule<PinModule>().HidePin("water", new EffectConfig() { EffectType = EffectType.PinEffectWater });
				IMessageBus _bus = ServiceLocator.Instance.GetService<IMessageBus>();
				// The XP shown is half of need_xp times the factor, rounded up, e.g. need_xp 9
				// with factor 1 gives ceil(4.5) = 5, and need_xp 10 with factor 1.5 gives
				// ceil(7.5) = 8.
				_bus.Publish(new ShowEffectMessage(this, EffectType.XpGainEffect) { Amount = (int)Math.Ceiling((Template.need_xp * xpWaterPlantsFactor) / 2f), GameCell = Owner.GetModule<PinModule>().GetPinCell()});
            }
			
            // This runs even when there is no PinModule, so the water is still reset and the
            // server action is still queued after the error is logged.
            if (data != null)
            {
				// The batch result comes back through ActionDone, which is where the watering
				// statistic is counted.
				_executionBatchManager.LazyBatch.AddEntityToMultiBatchAction(this, "handleDecorations", data.id, null);

                data.current_water = 100;

                PlayWaterSound();
            }
        }
		
		private void PlayWaterSound()
		{
			PlaySound("giessen_sound");
		}
		
		public override void ActionDone(ExecutionBatchResult result) {
			base.ActionDone(result);
			
			if (result.success && result.action == "handleDecorations" && result.objects["decorations"] != null) {
				// The count is the number of entries in the "decorations" collection of the
				// result.
				_statistics.IncrementStat(STAT_WATER, result.objects["decorations"].Count());
			}
		}
		
		public void UpdateSimulation() {
		}


		public DecorationType DecorationType { get { return (DecorationType) template.decoration_type; } }

		//contextmenu stuff
		public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
		{
			// no special context menu buttons so far: do nothing
			yield return null;
		}
		
		public IEnumerable<ContextMenuBaseButtonConfig> GetBaseButtonConfigs()
		{
			List<ContextMenuBaseButtonConfig> retList = new List<ContextMenuBaseButtonConfig>();
			string type = "deco";

			retList.Add(new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Remove, "tt_context_menu_"+type+"_inventory", true));
			retList.Add(new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Move, "tt_context_menu_"+type+"_move", true));
			retList.Add(new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Flip, "tt_context_menu_"+type+"_flip", true));

			return retList;
		}
	}
}
