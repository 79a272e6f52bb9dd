namespace GalsaNia.Quatatia.Modules.Rewards
{
	/// <summary>
	/// Kind of a reward; the server sends the name in lower case ("card", "booster", ...).
	/// </summary>
	public enum RewardType
	{
		Money,
		Premium,
		Xp,
		Card,
		Booster,
		GiftCard,
		RandomCardLevel,
		StoredMoney,
		UserTask
	}
}
