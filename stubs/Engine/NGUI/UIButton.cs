// Stand-in for NGUI's UIButton: a click (the OnClick message) runs its onClick list while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIWidgetContainer
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color defaultColor = Color.white;
	public string hoverSprite;
	public string pressedSprite;

	bool _isEnabled = true;
	string _normalSprite;
	string _disabledSprite;

	public bool isEnabled
	{
		get { return enabled && _isEnabled; }
		set { _isEnabled = value; ShowSprite(); }
	}

	public string normalSprite
	{
		get { return _normalSprite; }
		set { _normalSprite = value; ShowSprite(); }
	}

	public string disabledSprite
	{
		get { return _disabledSprite; }
		set { _disabledSprite = value; ShowSprite(); }
	}

	void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}

	/// <summary>Shows the sprite of the button's state on its own UISprite.</summary>
	void ShowSprite()
	{
		string name = !_isEnabled && !string.IsNullOrEmpty(_disabledSprite) ? _disabledSprite : _normalSprite;
		var sprite = GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(name))
			sprite.spriteName = name;
	}
}
