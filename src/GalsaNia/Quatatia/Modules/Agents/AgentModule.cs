using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Agents
{
	/// <summary>
	/// Moves an agent (visitor, helper) through its job queue: the running job is updated every
	/// tick; when it is done the next one starts, and an empty queue is refilled by the behaviours
	/// in their order. An agent in a park without a view gets a blank one with the legacy animator
	/// that every character view carries (the walk job plays and turns it). It stops, and drops
	/// that view, when its entity leaves its entity manager.
	/// </summary>
	public class AgentModule : IGameEntityModule, IUpdatable
	{
		#region Fields

		private readonly Queue<IBehaviourJob> _jobs = new Queue<IBehaviourJob>();
		private IBehaviourJob _currentJob;
		private GameEntity _owner;
		private LegacyAnimator _view;

		#endregion

		#region Constructors

		public AgentModule(IEnumerable<IAgentBehaviour> behaviours)
		{
			Behaviours = new List<IAgentBehaviour>(behaviours);
		}

		#endregion

		#region Properties

		public IEnumerable<IAgentBehaviour> Behaviours { get; private set; }

		/// <summary>
		/// The animator of the agent's view.
		/// </summary>
		public IAnimator Animator { get; set; }

		public GameEntity Owner
		{
			get { return _owner; }
			set
			{
				_owner = value;
				if (_owner != null && ServiceLocator.Instance != null)
				{
					SetUpdater(ServiceLocator.Instance.GetService<IUpdater>());
				}
			}
		}

		#endregion

		#region IUpdatable

		public void SetUpdater(IUpdater updater)
		{
			updater.AddUpdatable(this);
		}

		public bool TimedUpdate(float dtime)
		{
			if (_owner == null || !_owner.IsInPark)
			{
				// Not in a park (yet); keep waiting until it is added. Once it has left, its view goes.
				if (_view != null)
				{
					UnityEngine.Object.Destroy(_view.gameObject);
					_view = null;
					return false;
				}
				return _owner != null;
			}

			if (Animator == null)
			{
				_view = new UnityEngine.GameObject(_owner.Renderer.SpriteName).AddComponent<LegacyAnimator>();
				Animator = _view;
			}

			if (_currentJob != null && _currentJob.IsDone(_owner, Animator))
			{
				_currentJob = null;
			}

			if (_currentJob == null)
			{
				if (_jobs.Count == 0)
				{
					foreach (var behaviour in Behaviours)
					{
						behaviour.FillQueue(_jobs, _owner, dtime);
					}
				}

				if (_jobs.Count > 0)
				{
					_currentJob = _jobs.Dequeue();
					_currentJob.Start(_owner, Animator);
				}
			}

			if (_currentJob != null)
			{
				_currentJob.Update(_owner, Animator, dtime);
			}

			return true;
		}

		#endregion
	}
}
