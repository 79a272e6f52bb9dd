using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Tutorial.Messages;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Tutorial
{
	/// <summary>
	/// Follows the tutorial progress (seeded by the start data): the first unfinished tutorial is
	/// the current one; on each new step its step actions run and the tutorial providers refresh.
	/// </summary>
	public class TutorialManager : InitializableService, ITutorialManager
	{
		private readonly TutorialService _service;
		private string _shownStep;
		private bool _started;

		public TutorialManager(IMessageBus bus, TutorialService service) : base(bus)
		{
			_service = service;
			_service.getTutorialProgress.OnComplete += OnProgressReceived;
		}

		public bool InTutorial
		{
			get { return Current != null; }
		}

		public TutorialProgress Current { get; private set; }

		/// <summary>
		/// Once the park is there, because step actions focus park objects and open windows.
		/// </summary>
		public override InitPriority Priority
		{
			get { return InitPriority.NEUTRAL; }
		}

		/// <summary>
		/// The park and the card catalog (the shop that a step opens lists its cards).
		/// </summary>
		protected override IEnumerable<IInitializable> Dependencies
		{
			get { return new[] { ServiceLocator.Instance.GetService<IInstanceManager>() as IInitializable, ServiceLocator.Instance.GetService<ICardManager>() as IInitializable }; }
		}

		protected override void InitializeSelf()
		{
			_started = true;
			_service.GetTutorialProgress();
		}

		protected override void DeInitializeSelf()
		{
			_started = false;
		}

		private void OnProgressReceived(List<TutorialProgress> progress)
		{
			Current = progress == null ? null : progress.FirstOrDefault(each => !each.Finished);
			// The start data brings the progress before the park and the cards are there: the steps run from InitializeSelf on.
			if (!_started)
			{
				return;
			}
			string step = Current == null ? null : Current.Id + "/" + Current.Step;
			// A step's actions run once, also when the same progress is read again.
			if (step != null && step != _shownStep && Current.Actions != null)
			{
				foreach (var pair in Current.Actions)
				{
					new TutorialStepAction(_bus) { Name = pair.Key, Value = pair.Value }.execute();
				}
			}
			_shownStep = step;
			_bus.Publish(new RefreshTutorialProviderMessage(this, step));
			IsInitializedSelf = true;
		}
	}
}
