/*
 * While started, reports the change of the named statistic counter, so a task adds each increase
 * to its progress.
 */
using System;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Statistics.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Fires with the change of one statistic counter.
	/// </summary>
	public class StatisticChangedTrigger : ITaskTrigger
	{
		private readonly IMessageBus _bus;
		private readonly string _statField;
		private Action<float> _onTriggered;

		public StatisticChangedTrigger(IMessageBus bus, string statField)
		{
			_bus = bus;
			_statField = statField;
		}

		public void Start(Action<float> onTriggered)
		{
			_onTriggered = onTriggered;
			_bus.Subscribe<StatisticChangedMessage>(OnStatisticChanged);
		}

		public void Stop()
		{
			_bus.Unsubscribe<StatisticChangedMessage>(OnStatisticChanged);
		}

		private void OnStatisticChanged(StatisticChangedMessage message)
		{
			if (message.Name == _statField)
			{
				// The amount is the difference, not the new value: going from 3 to 5 reports 2,
				// and a drop reports a negative amount.
				_onTriggered(message.Value - message.OldValue);
			}
		}
	}
}
