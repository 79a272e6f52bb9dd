namespace GalsaNia.Quatatia.Modules.Effects
{
	/// <summary>
	/// The effects ShowEffectMessage can show.
	/// </summary>
	public enum EffectType
	{
		XpGainEffect,
		MoneyGainEffect,
		EventCurrencyEffect,
		RewardText,
		AnimalPinEffect,
		PinEffectWater,
		PlacementSmokeEffect,
		BabyPlacementEffect,
		RechargeEffect,
		CardFlipEffect
	}
}
