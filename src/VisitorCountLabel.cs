/*
 * Unity component that shows the park simulator's current visitor count on its UILabel. It polls
 * every frame and rewrites the text only when the count changes.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class VisitorCountLabel : MonoBehaviour {

	private UILabel _label;
	private int _old;
	private ParkSimulator _parkSim;

	public void Awake() {
		_parkSim = ServiceLocator.Instance.GetService<ParkSimulator>();
		_label = gameObject.GetComponent<UILabel>();
		// Seeds _old from the label's initial text so that an equal count causes no rewrite.
		// Non-numeric text leaves _old at 0.
		int.TryParse(_label.text, out _old);
	}

	public void Update() {
		var visitors = 0;
		if(_parkSim != null) {
			visitors = _parkSim.GetCurrentParkState().CountVisitors();
		}
		
		if(_old != visitors) {
			_old = visitors;
			_label.text = visitors.ToString();
		}
	}
}
