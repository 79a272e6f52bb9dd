// Stand-in for NGUI's UIButtonMessage: the editor's way to have a click on a widget call a method of
// another object (target.SendMessage(functionName, this gameObject)).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		// A disabled button's collider is off in NGUI, so it gets no click.
		UIButton button = GetComponent<UIButton>();
		if (target == null || string.IsNullOrEmpty(functionName) || (button != null && !button.isEnabled))
			return;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
