// Stand-in for NGUI's UIInput: an editable text field; `value` is the typed text, shown on its label.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum OnReturnKey { Default, Submit, NewLine }

	public UILabel label;
	public OnReturnKey onReturnKey = OnReturnKey.Default;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	/// <summary>Run whenever the value changes.</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string _value = "";
	string _defaultText = "";

	public string value
	{
		get { return _value; }
		set
		{
			string old = _value;
			_value = value ?? "";
			ShowText();
			if (old != _value)
				EventDelegate.Execute(onChange);
		}
	}

	public string defaultText
	{
		get { return _defaultText; }
		set { _defaultText = value ?? ""; ShowText(); }
	}

	/// <summary>Runs the onSubmit list, as NGUI does on Return.</summary>
	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}

	/// <summary>Nothing holds the keyboard focus in this stand-in.</summary>
	public void RemoveFocus()
	{
	}

	void ShowText()
	{
		if (label != null)
			label.text = _value.Length > 0 ? _value : _defaultText;
	}
}
