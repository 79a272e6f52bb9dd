// Stand-in for NGUI's UIPopupList: a drop-down of string items and the chosen one.
using System.Collections.Generic;

public class UIPopupList : UIWidgetContainer
{
	public List<string> items = new List<string>();

	public string value { get; set; }
}
