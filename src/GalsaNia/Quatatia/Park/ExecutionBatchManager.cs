using System;
using Galsania.Quatatia.WebServices.Batches;
using Galsania.Quatatia.WebServices.DataTransfer;
using System.Collections.Generic;
using GalsaNia.Quatatia.WebServices.DataTransfer;

using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.User;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Core.Application;

namespace GalsaNia.Quatatia.Park
{
	
	/// <summary>
	/// Processes the batch entries and the results sent and received from the server. Manages two batches - 
	/// 1. Top priority batch that is sent with high priority executed immidiatly on batch add
	/// 2. Lazy batch tha gets executed on low priority and timeout
	/// </summary>
	public class ExecutionBatchManager : InitializableService, IUpdatable
	{
		/// <summary>
		/// Seconds between lazy batch flushes.
		/// </summary>
		private const int BATCH_TIMER_DELAY = 5;

		private ParkService _parkService;
		private ICardManager _cardManager;
		private IBalanceProvider _paymentManager;
		private IInputManager _inputManager;

		private ExecutionBatch _executionBatch;
		private ExecutionBatch _lazyBatch;
		private IUserLevelProvider _levelProvider;

		public ExecutionBatchManager(IMessageBus messageBus,
									 ParkService parkService,
									 ICardManager cardManager,
									 IBalanceProvider paymentManager,
									 IInputManager inputManager,
									 IUserLevelProvider levelProvider)
			: base(messageBus)
		{
			_parkService = parkService;
			_cardManager = cardManager;
			_paymentManager = paymentManager;
			_inputManager = inputManager;
			_levelProvider = levelProvider;
			
			// The main batch takes 1 and the lazy batch 30, which by the class summary governs how
			// soon each one executes.
			_executionBatch = new ExecutionBatch(1, "main");
			_executionBatch.ExecutionDelegate = this.ExecuteBatch;
			
			_lazyBatch = new ExecutionBatch(30, "lazy");
			_lazyBatch.ExecutionDelegate = this.ExecuteBatch;
		}

		/// <summary>
		/// Determine initialization priority
		/// </summary>
		public override InitPriority Priority
		{
			get
			{
				return InitPriority.HIGH;
			}
		}

		/// <summary>
		/// Publicly enumarates the immideate batch.
		/// </summary>
		public ExecutionBatch ImmediateBatch
		{
			get { return _executionBatch; }
		}

		/// <summary>
		/// Publicly enumarates the lazy batch.
		/// </summary>
		public ExecutionBatch LazyBatch
		{
			get { return _lazyBatch; }
		}
		
		/// <summary>
		/// Executes the batch to the web API
		/// </summary>
		/// <param name="batch">Batch.</param>
		/// <param name="data">Data.</param>
		public void ExecuteBatch(ExecutionBatch batch, List<Dictionary<string, object>> data)
		{
			_parkService.ExecuteBatch(data, batch.Id);
		}

		/// <summary>
		/// Set the generic updater service
		/// </summary>
		/// <param name="updater">Updater.</param>
		public void SetUpdater(IUpdater updater)
		{
			updater.AddUpdatable(this);
		}

		private float _lazyBatchTimer;

		/// <summary>
		/// Updates the service per time tick.
		/// </summary>
		/// <returns><c>true</c>, if update was timed, <c>false</c> otherwise.</returns>
		/// <param name="dtime">Dtime.</param>
		public bool TimedUpdate(float dtime)
		{
			// Accumulates frame time; once it reaches 5 seconds the lazy batch is flushed and the
			// timer restarts, dropping any overshoot.
			_lazyBatchTimer += dtime;

			if (_lazyBatchTimer >= BATCH_TIMER_DELAY)
			{
				_lazyBatch.Execute();
				_lazyBatchTimer = 0f;
			}
			
			return true;
		}

		/// <summary>
		/// Initializes the service.
		/// </summary>
		protected override void InitializeSelf()
		{
			_parkService.executeBatch.OnComplete += executeBatch_OnComplete;
			_parkService.executeBatch.OnError += OnError;

			this.IsInitializedSelf = true;
		}

		/// <summary>
		/// De-initializes the service.
		/// </summary>
		protected override void DeInitializeSelf()
		{
			_parkService.executeBatch.OnComplete -= executeBatch_OnComplete;
			_parkService.executeBatch.OnError -= OnError;

			_executionBatch.DeInitialize();
			_lazyBatch.DeInitialize();
		}
		
		private void OnError(WebError error)
		{
			// Any web error on a batch ends the game rather than retrying.
			_bus.Publish(new TerminateGameMessage(this, TerminateError.UncaughtException, error));
		}
		
		/// <summary>
		/// Handles the request from the webservice. It searches for the query that matches the response and fills it correctly. Classes that register with the OnCompleter delegate will receive the updates from the server. This method also updates any balance or card updated msgs that result from the server response
		/// </summary>
		/// <param name="data">Event result.</param>
		private void executeBatch_OnComplete(ExecuteBatchResponse data)
		{
			// Replies are matched to a batch by id; replies with neither id are ignored.
			if (data.batch_id == _executionBatch.Id)
			{
				ProcessBatchResult(data, _executionBatch);
			}
			else if (data.batch_id == _lazyBatch.Id)
			{
				ProcessBatchResult(data, _lazyBatch);
			}
		}

		private void ProcessBatchResult(ExecuteBatchResponse eventResult, ExecutionBatch executedBatch)
		{
			// Results are matched to entries by position, so the server must answer in the same
			// order and count as the batch was sent.
			int index = 0;

			foreach (ExecutionBatchResult currentResult in eventResult.batch)
			{
				var batch = executedBatch.ExecutingBatch;
				var batchEntry = batch[index];
				var currentEntity = batchEntry.Target;
				var cellX = batchEntry.CellX;
				var cellY = batchEntry.CellY;
				GameEntity targetEntity = currentEntity == null ? null : currentEntity.GetEntity();

				//Received XP handling. There's only one row with the XP value.
				var xpReceived = (currentResult.granted_xp != null && currentResult.granted_xp.XpGranted > 0);

			
				if (xpReceived)
				{
					XpGranted (cellX, cellY, currentResult.granted_xp);
				}
				
				if (currentResult.objects != null)
				{
					UpdateObjects(currentResult.objects, currentResult.action);
				}
				
				if (currentResult.card != null)
				{					
					_cardManager.UpdateUserCard(currentResult.card);
				}

				if (currentResult.cards != null)
				{
					foreach (VOCard eachCard in currentResult.cards)
					{
						_cardManager.UpdateUserCard(eachCard);
					}
				}
				
				// Entity success or failure handling runs after XP, objects and cards are applied.
				if (targetEntity != null)
				{
					UpdateTargetEntity(targetEntity, currentResult, batchEntry);
				}
				
				if (currentResult.balance != null)
				{
					BalanceGranted (cellX, cellY, currentResult.balance);
				}


				// Placements are confirmed or rolled back by each result's success flag.
				if (batchEntry.Placement != null)
				{
					if (currentResult.success)
					{
						batchEntry.Placement.ServerConfirmed();
					}
					else
					{
						batchEntry.Placement.ServerCanceled();
					}
				}

				index++;
			}

			// The batch is reset only after all results are processed.
			executedBatch.Reset();
		}

		protected virtual void XpGranted(int cellX, int cellY, ReceivedXp xp)
		{
			_levelProvider.GrantedXp (xp);
		}

		protected virtual void BalanceGranted(int cellX, int cellY, BalanceChange balanceChange)
		{
			_paymentManager.UpdateBalance(balanceChange);
		}

		protected virtual void ActionDone(string action, GameEntity targetEntity, Modules.Cards.VOCard c, ReceivedXp xp)
		{
			// Actions are matched by prefix; an "update" action always takes the moved branch, so
			// the later "update" branch is never reached.
			if (action.StartsWith("create", StringComparison.Ordinal) || action.StartsWith("build", StringComparison.Ordinal))
			{
				// The built message notes whether any XP object came back, even one granting zero.
				_bus.Publish(new GameEntityBuiltMessage(this, targetEntity, c, xp != null ? true : false));
			}
			else if (action.StartsWith("update", StringComparison.Ordinal))
			{
				_bus.Publish(new GameEntityMovedMessage(this, targetEntity, c));
			}
			else if (action.StartsWith("remove", StringComparison.Ordinal))
			{
				_bus.Publish(new GameEntityRemovingMessage(this, targetEntity, c));
				// Removal is announced first so listeners still see the entity before it leaves
				// the manager.
				targetEntity.EntityManager.RemoveEntity(targetEntity);
			}
			else if (action.StartsWith("update", StringComparison.Ordinal))
			{
				_bus.Publish(new GameEntityUpdatedMessage(this, targetEntity, c));
			}
			else if (action == "useBulldozer")
			{
			}

		}

		protected virtual void ActionFailed(string action, ExecutionBatchEntry entry)
		{
			if (action.StartsWith("create", StringComparison.Ordinal) || action.StartsWith("build", StringComparison.Ordinal))
			{
			}
			else if (action.StartsWith("update", StringComparison.Ordinal))
			{
			}
			else if (action == "useBulldozer")
			{
			}
		}

		protected virtual void UpdateTargetEntity(GameEntity targetEntity, ExecutionBatchResult currentResult, ExecutionBatchEntry batchEntry)
		{
			if (currentResult.success)
			{
				batchEntry.Target.ActionDone(currentResult);
				ActionDone(currentResult.action, targetEntity, currentResult.card, currentResult.granted_xp);
			}
			else
			{
				batchEntry.Target.ActionFailed(currentResult);
				ActionFailed(currentResult.action, batchEntry);
			}
		}

		/// <summary>
		/// The action name is unused here; subclasses may use it.
		/// </summary>
		protected virtual void UpdateObjects(Newtonsoft.Json.Linq.JToken objects, string action)
		{
			UpdateEntitiesWithData(objects);
		}
		
		private IInstanceManager InstanceManager
		{
			get { return ServiceLocator.Instance.GetService<IInstanceManager>(); }
		}

		/// <summary>
		/// Each property name in the object is an entity type whose array entries are matched by
		/// "id" to existing entities; entries with no match are skipped.
		/// </summary>
		private void UpdateEntitiesWithData(Newtonsoft.Json.Linq.JToken token)
		{
			foreach (var data in token)
			{
				// The property name is cast directly to an entity type.
				var type = ((Newtonsoft.Json.Linq.JProperty)data).Name;
				
				foreach (var eachEntry in token[type])
				{					
					var dataId = eachEntry.Value<int>("id");
					
					foreach (var entity in InstanceManager.Own.EntityManager.GetEntitiesOfType((GameEntityType)type))
					{
						var dataProvider = entity.GetModule<ParkObjectDataProvider>();
						if (dataProvider.Id == dataId)
						{
							dataProvider.UpdateData(eachEntry);
							break;
						}
					}
				}
			}
		}
	}
}
