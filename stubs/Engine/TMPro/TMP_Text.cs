// Stand-in for TextMeshPro (TMPro): the text components and their alignment enum.
using UnityEngine;

namespace TMPro
{
	public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public abstract class TMP_Text : MonoBehaviour
	{
		public string text { get; set; } = "";
		public Color color = Color.white;
		public float fontSize = 36f;
		public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
	}

	public class TextMeshPro : TMP_Text
	{
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
