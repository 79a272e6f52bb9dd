/*
 * Sends NPC actions (add, remove and use) to the backend through the immediate execution batch and
 * applies the results when they come back. Trigger appends the used entity to a FIFO queue before
 * sending useNpc. ActionDone hands a successful use's rewards to the entity at the head of that
 * queue, so results must arrive in the order the uses were sent. ActionDone also shows granted XP,
 * creates entities for added NPCs, and publishes an NpcMessage with the NPC's cooldown after a
 * use.
 */
using System.Collections.Generic;
using System.Linq;

using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using Galsania.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.Modules.Cards;

using Galsania.Quatatia.WebServices.DataTransfer;

using UnityEngine;


namespace GalsaNia.Quatatia.Modules.Npcs
{
    public class NpcManager : InitializableService, ISimulationListener, IExecutionBatchTarget
    {
        private readonly ExecutionBatchManager executionBatchManager;
        private readonly IMessageBus messageBus;
        /// <summary>
        /// Entities whose useNpc request is still pending, oldest first; ActionDone and
        /// ActionFailed both remove entries from the front.
        /// </summary>
        private readonly LinkedList<GameEntity> usedNpcs;        

        public NpcManager(IMessageBus messageBus)
            : base(messageBus)
        {
            executionBatchManager = ServiceLocator.Instance.GetService<ExecutionBatchManager>();
            this.messageBus = messageBus;
            this.usedNpcs = new LinkedList<GameEntity>();
        }        

        #region IExecutionBatchTarget Members

        public void ActionDone(ExecutionBatchResult result)
        {
            if (result.granted_xp != null)
            {
                // Zero XP shows nothing; a nonzero amount shows the XP gain effect at cell 0,0.
                if (result.granted_xp.XpGranted != 0)
                {                    
                    this.messageBus.Publish<ShowEffectMessage>(new ShowEffectMessage(this, EffectType.XpGainEffect)
                    {
                        GameCell = Cell.GetCell(0, 0),
                        Amount = result.granted_xp.XpGranted
                    });
                }
            }

            if (result.action == "addNpc")
            {
                // The factory builds the entity from the card, and then the server's npc record
                // replaces the entity's empty data.
                var entity = ServiceLocator.Instance.GetService<IFactoryManager>().CreateNewEntityFromCard(result.card);
                
                entity.GetModule<NpcDataProvider>().SetData(result.npc);
            }
            else if (result.action == "useNpc")
            {
                // Only a successful use reaches here; a failed one leaves the queue in ActionFailed.
                if(result.success == true)
                {                    
                    // Each reward entry adds its type as the key and its value as the value, so
                    // entries {type: coins, value: 50} and {type: xp, value: 10} give {coins: 50,
                    // xp: 10}. Types must be distinct, because Dictionary.Add throws on a repeated
                    // key.
                    var rewards = result.rewards["rewards"].ToArray();
                    var rewardDictionary = new Dictionary<string, object>();

                    for (int i = 0; i < rewards.Length; i++)
                    {
                        var reward = rewards[i];
                        rewardDictionary.Add(reward["type"].ToString(), reward["value"]);
                    }

                    usedNpcs.First.Value.GetModule<NpcDataProvider>().OnShowReward(rewardDictionary);
                    usedNpcs.RemoveFirst();
                }

                // Published for every useNpc result that reaches this point, carrying the server's
                // cooldown delta and the NPC id.
                messageBus.Publish<NpcMessage>(new NpcMessage(this, result.npc.cooldown_expires_delta, result.npc.id));
            }                        
        }

        public void ActionFailed(ExecutionBatchResult result)
        {
            // Only a failed use is handled: its helper leaves the queue, so the next reward goes
            // to the helper used after it.
            if (result.action == "useNpc" && usedNpcs.Count > 0)
            {
                // Count is checked first because LinkedList.RemoveFirst throws on an empty list.
                usedNpcs.RemoveFirst();
            }
        }

        #endregion

        #region ISimulationListener Members

        public void AdvanceSimulation(GalsaNia.Quatatia.Park.Simulation.ParkState state)
        {
            
        }

        public GameEntity GetEntity()
        {
            // Returns a new entity whose EntityManager is set to the current instance's; it is not
            // passed to AddEntity here.
            return new GameEntity() { EntityManager = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager };
        }

        public void Remove(VONpc npc)
        {
            var actionParameter = new Dictionary<string, object>()
            {
                {"action", "removeNpc"},
                {"id", npc.id}
            };
            
            // All three NPC actions use 0,0 as the position arguments; the result comes back
            // through ActionDone or ActionFailed on this object.
            this.executionBatchManager.ImmediateBatch.AddBatchActionForEntity(this, 0, 0, actionParameter);
        }

        public void Spawn(ICard card)
        {
            var actionParameter = new Dictionary<string, object>()
            {
                {"action", "addNpc"},
                {"card_id", card.Id}
            };
            
            this.executionBatchManager.ImmediateBatch.AddBatchActionForEntity(this, 0, 0, actionParameter);
        }

        public void Trigger(GameEntity entity)
        {
            if (entity.HasModule<NpcDataProvider>())
            {
                // The entity is queued before its request is added, so it is already in the queue
                // when the result arrives.
                this.usedNpcs.AddLast(entity);

                var npc = entity.GetModule<NpcDataProvider>().Data;

                Dictionary<string, object> actionParameter = new Dictionary<string, object>() 
                {
                     {"action", "useNpc"},
                     {"id", npc.id}
                };

                this.executionBatchManager.ImmediateBatch.AddBatchActionForEntity(this, 0, 0, actionParameter);
            }
        }

        public void UpdateSimulation()
        {
        }

        #endregion

        #region InitializableService Members

        protected override void DeInitializeSelf()
        {
            // Pending uses are dropped when the service deinitializes.
            usedNpcs.Clear();
        }

        protected override void InitializeSelf()
        {
        }

        #endregion
    }
}
