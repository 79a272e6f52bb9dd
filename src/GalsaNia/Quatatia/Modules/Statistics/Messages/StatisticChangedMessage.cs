using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Statistics.Messages
{
	/// <summary>
	/// A statistic counter changed from OldValue to Value.
	/// </summary>
	public class StatisticChangedMessage : MessageBase
	{
		public StatisticChangedMessage(object sender, string name, float oldValue, float value) : base(sender)
		{
			Name = name;
			OldValue = oldValue;
			Value = value;
		}

		public string Name { get; private set; }

		public float OldValue { get; private set; }

		public float Value { get; private set; }
	}
}
