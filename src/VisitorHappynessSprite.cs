/*
 * Switches its UISprite to one of SpriteNames according to the park state's happiness level, which
 * is recalculated whenever that state raises onDataReceived. The handler is attached in Awake and
 * detached in OnDestroy, so both use the state returned by GetCurrentParkState.
 */
using GalsaNia.Core.Service;
using UnityEngine;
using System;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Simulation;

[RequireComponent(typeof(UISprite))]
public class VisitorHappynessSprite : MonoBehaviour {
	
	public string[] SpriteNames;
	public float roundUpAt = 0.5f;

	private int _old;
	private UISprite _sprite;

	private ParkSimulator _parkSim;

	public void Awake() {
		_parkSim = ServiceLocator.Instance.GetService<ParkSimulator>();
		_sprite = gameObject.GetComponent<UISprite>();
		// The value -1 never matches a real index, so the first event always sets a sprite.
		_old = -1;
		_parkSim.GetCurrentParkState().onDataReceived += OnVisitorsChanged;
	}

	public void OnDestroy() {
		_parkSim.GetCurrentParkState().onDataReceived -= OnVisitorsChanged;
	}

	public void OnVisitorsChanged() {
		var index = GetSpriteIndex(_parkSim.GetCurrentParkState().CalcHappynessLevel());
		if(_old == index) {
			return;
		}
		_old = index;
		_sprite.spriteName = SpriteNames[index];
	}

	private int GetSpriteIndex (float happyness) {
		if (happyness >= 1f) {
			return SpriteNames.Length - 1;
		}
		// Worked example with 4 sprites. At 0.6, 0.6 × 4 = 2.4, the fraction 0.4 is not above 0.5,
		// so the index is 2. At 0.65, 0.65 × 4 = 2.6, the fraction 0.6 is above 0.5, so the index
		// is 3. Any value of 1.0 or more returns the last index.
		float ratioAfterDecimalPoint = happyness * SpriteNames.Length % 1;
		var roundUp = ratioAfterDecimalPoint > roundUpAt;
		var index = (int) (happyness * SpriteNames.Length) + (roundUp ? 1 : 0);
		// Clamps the result, because rounding up near the top could otherwise give an index equal
		// to the array length.
		return Math.Min(index, SpriteNames.Length - 1);
	}
}
