/*
 * Drives the park simulation from two timers fed by TimedUpdate. About every 3 seconds of
 * accumulated time it calls UpdateSimulation on each registered listener and publishes a
 * GameTickMessage. About every 60 seconds it asks the park service for a fresh simulation and
 * publishes a SimTickMessage. Ticking starts only after the AssetProvider phase, when a coroutine
 * waits 5 seconds, then publishes a first sim tick and makes the first request. A completed
 * request fills one shared ParkState, which goes to the park manager and each listener's
 * AdvanceSimulation; any employee work in it is then spent on job-providing entities.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalsaNia.Core.WebServices;

namespace GalsaNia.Quatatia.Park
{
	public class ParkSimulator : InitializableService, IUpdatable
	{
		public const int GameTickTime = 3; //seconds
		public const int SimTickTime = 60; //seconds

		private ParkState _mainParkState;
		private readonly ParkService _parkService;
		private readonly IInstanceManager _instanceManager;

		private float _gameTickDelta;
		private float _simTickDelta;
		private bool timerStarted;
		/// <summary>
		/// A set, so registering the same module twice leaves one entry, and removing an absent
		/// module changes nothing.
		/// </summary>
		private HashSet<ISimulationListener> _simulationListeners;

		public ParkSimulator(IMessageBus messageBus, ParkService service, IInstanceManager instanceManager) : base(messageBus)
		{
			_parkService = service;
			_instanceManager = instanceManager;
			_mainParkState = new ParkState();
			_simulationListeners = new HashSet<ISimulationListener>();
		}

		public override InitPriority Priority
		{
			get { return InitPriority.DataProvider; }
		}

		protected override void InitializeSelf()
		{
			_parkService.getParkSimulation.OnComplete += getParkSimulation_OnComplete;
			_parkService.getParkSimulation.OnError += onError;

			AddSubscribtionForCleanup(_bus.Subscribe<EntitiesAddedMessage>(OnEntityAdded));
			AddSubscribtionForCleanup(_bus.Subscribe<EntitiesRemovedMessage>(OnEntityRemoved));
			AddSubscribtionForCleanup(_bus.Subscribe<GameResumedMessage>(OnGameResumed));

			IsInitializedSelf = true;
		}

		private void OnGameResumed(GameResumedMessage msg)
		{
			if (IsInitialized)
			{
				Logger.Log("[Game:b]Park Simulator resuming - Getting state from server", LogLevel.UniverseCore);
				// Setting the full interval makes the next TimedUpdate run a sim tick and server
				// request at once, provided the timer has started.
				_simTickDelta = SimTickTime;
			}
		}
		
		public override void InitPhase(InitPriority phase)
		{
			base.InitPhase(phase);
			if (phase == InitPriority.AssetProvider)
			{
				// The coroutine runs on the Bootstrap instance, since this service is not a
				// MonoBehaviour itself.
				Bootstrap.Instance.StartCoroutine(StartTickAssync());
			}
		}

		private System.Collections.IEnumerator StartTickAssync()
		{
			yield return new WaitForSeconds(5);
			timerStarted = true;
			_bus.Publish(new SimTickMessage(this));
			RefreshMainParkSimulation();

		}

		protected override void DeInitializeSelf()
		{
			_parkService.getParkSimulation.OnComplete -= getParkSimulation_OnComplete;
			_parkService.getParkSimulation.OnError -= onError;
		}

		public void RegisterSimulationListener(ISimulationListener module)
		{
			if (!_simulationListeners.Contains(module))
			{
				_simulationListeners.Add(module);
			}
		}

		public void DeregisterSimulationListener(ISimulationListener module)
		{
			if (_simulationListeners.Contains(module))
			{
				_simulationListeners.Remove(module);
			}
		}

		public void SetUpdater(IUpdater updater)
		{
			updater.AddUpdatable(this);
		}

		public bool TimedUpdate(float dtime)
		{
			// Before initialization or the start coroutine finishes, no time accumulates, so there
			// is no backlog of ticks to catch up.
			if (IsInitialized && timerStarted)
			{
				_gameTickDelta += dtime;
				_simTickDelta += dtime;
				if (_gameTickDelta >= GameTickTime)
				{
					GameTick();
					// Subtracting keeps the remainder, so 3.5 seconds leaves 0.5 toward the next
					// tick. At most one game tick runs per call: 7 seconds gives one tick and
					// leaves 4.
					_gameTickDelta -= GameTickTime;
				}

				// This delta is reset inside RefreshMainParkSimulation, not here.
				if (_simTickDelta >= SimTickTime)
				{
					Logger.Log("SIMTICK", LogLevel.UniverseCore);
					RefreshMainParkSimulation();
					_bus.Publish<SimTickMessage>(new SimTickMessage(this));
				}
			}

			return true;
		}

		public ParkState GetCurrentParkState()
		{
			return _mainParkState;
		}

		private void GameTick()
		{
			UpdateSimulationListeners();

			_bus.Publish(new GameTickMessage(this));
		}

		private void RefreshMainParkSimulation()
		{
			// The reset happens before the request, so the next interval counts from when it is
			// sent, not when it is answered.
			_simTickDelta = 0;

			_parkService.GetParkSimulation();
		}

		private void getParkSimulation_OnComplete(GetParkSimulationResponse result)
		{
			// The same ParkState instance is reused, so callers already holding
			// GetCurrentParkState see the new data.
			_mainParkState.ParkStateData = result;
			_instanceManager.Own.ParkManager.UpdateParkState(_mainParkState);

			//Set the CurrentParkState to take data from the new Mainsimulation
			AdvanceSimulationListeners(_mainParkState);

			if (result.EmployeeData != null)
			{
				ExecuteAbsenceEmployeeWork(result.EmployeeData);
			}
		}

		private void onError(WebError error)
		{
		}

		private void OnEntityAdded(EntitiesAddedMessage message)
		{
			foreach (var entity in message.Entities)
			{
				foreach (var module in entity.GetModules<ISimulationListener>())
				{
					RegisterSimulationListener(module);
				}
			}
		}

		private void OnEntityRemoved(EntitiesRemovedMessage message)
		{
			foreach (var entity in message.Entities)
			{
				foreach (var module in entity.GetModules<ISimulationListener>())
				{
					DeregisterSimulationListener(module);
				}
			}
		}

		private void UpdateSimulationListeners()
		{
			foreach (var listener in _simulationListeners)
			{
				listener.UpdateSimulation();
			}
		}

		private void AdvanceSimulationListeners(ParkState state)
		{
			foreach (var listener in _simulationListeners)
			{
				listener.AdvanceSimulation(state);
			}
		}


		private void ExecuteAbsenceEmployeeWork(Dictionary<string, int> employeeWork)
		{
			List<GameEntity> entityModules = _instanceManager.Own.EntityManager.GetEntities().Where(each => each.HasModule<IJobProvider>()).ToList();
			// Each entity is picked at most once, because it is removed at the end of the pass.
			// The loop ends when every count is zero or no candidates remain.
			while (employeeWork.Values.Sum() > 0 && entityModules.Count > 0)
			{
				//Select random Module and perpare working hands
				var rand = (int)Mathf.Min(UnityEngine.Random.value * entityModules.Count, entityModules.Count - 1);
				var entity = entityModules[rand];
				foreach (var workModule in entity.GetModules<IJobProvider>())
				{
					// The keys are copied first because the counts are changed inside the loop.
					string[] employeeWayKeys = employeeWork.Keys.ToArray();
					//Check all Jobs
					foreach (var usedJob in employeeWayKeys)
					{
						JobType usedJobType = usedJob;
						//Do the Job and reduce needed Hands till it's done or no hands are free
						while (employeeWork[usedJob] > 0 && workModule.HasJob(usedJobType))
						{
							// This decrements the response's own dictionary, so EmployeeData holds
							// only the unused counts afterward.
							employeeWork[usedJob]--;
							workModule.DoJob(usedJobType);
						}
					}
				}

				entityModules.RemoveAt(rand);
			}
		}
	}
}
