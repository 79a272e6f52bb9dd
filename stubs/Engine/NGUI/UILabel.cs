// Stand-in for NGUI's UILabel: the text and its look.
using UnityEngine;

public class UILabel : UIWidget
{
	public Color effectColor = Color.black;
	public int fontSize = 16;

	string _text = "";

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}
}
