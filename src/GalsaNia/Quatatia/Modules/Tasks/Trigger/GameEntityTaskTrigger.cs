using System;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Fires with 1 for each park object of the message type (built, finished ...) that the
	/// trigger counts. With onlyWithXp a build counts only when it granted experience, so placing
	/// an object again (from the stock, after removing it) is no new build.
	/// </summary>
	public abstract class GameEntityTaskTrigger<TMessage> : ITaskTrigger where TMessage : GameEntityMessage
	{
		#region Private Members

		private readonly IMessageBus _bus;
		private readonly bool _onlyWithXp;
		private Action<float> _onTriggered;

		#endregion


		#region Constructor

		protected GameEntityTaskTrigger(IMessageBus bus, bool onlyWithXp)
		{
			_bus = bus;
			_onlyWithXp = onlyWithXp;
		}

		#endregion


		#region ITaskTrigger Members

		public void Start(Action<float> onTriggered)
		{
			_onTriggered = onTriggered;
			_bus.Subscribe<TMessage>(OnMessage);
		}

		public void Stop()
		{
			_bus.Unsubscribe<TMessage>(OnMessage);
		}

		#endregion


		#region Protected

		/// <summary>
		/// Whether the park object (its data module given) is one the task counts.
		/// </summary>
		protected abstract bool Matches(GameEntity entity, ParkObjectDataProvider data);

		/// <summary>
		/// The catalog card of the park object; null when unknown.
		/// </summary>
		protected static ICard GetCard(ParkObjectDataProvider data)
		{
			return ServiceLocator.Instance.GetService<ICardManager>().GetCard(data.CardId);
		}

		/// <summary>
		/// Whether the park object's catalog card is of the category.
		/// </summary>
		protected static bool IsOfCategory(ParkObjectDataProvider data, int categoryId)
		{
			ICard card = GetCard(data);
			return card != null && card.category == categoryId;
		}

		protected static TTemplate GetTemplate<TTemplate, TData>(GameEntity entity)
			where TTemplate : VOParkObjectTemplate
			where TData : VOParkObject
		{
			var provider = entity.GetModule<ParkObjectDataProvider<TTemplate, TData>>();
			return provider == null ? null : provider.Template;
		}

		#endregion


		#region Private

		private void OnMessage(TMessage message)
		{
			var built = message as GameEntityBuiltMessage;
			if (message.GameEntity == null || (_onlyWithXp && built != null && !built.XpGained))
			{
				return;
			}
			var data = message.GameEntity.GetModule<ParkObjectDataProvider>();
			if (data != null && Matches(message.GameEntity, data))
			{
				_onTriggered(1f);
			}
		}

		#endregion
	}
}
