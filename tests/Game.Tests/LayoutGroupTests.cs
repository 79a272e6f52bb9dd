/*
 * Checks how LayoutGroup places two child widgets in a horizontal row with a gap between them.
 */
using GalsaNia.Scripts.Layout;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>LayoutGroup lays out a row of widgets (popup buttons and the like) end to end.</summary>
	public class LayoutGroupTests
	{
		[Fact]
		public void HorizontalRowPutsChildrenEndToEndWithGapAndSizesTheWidget()
		{
			Player.Reset();
			var row = new GameObject("row");
			var widget = row.AddComponent<UIWidget>();
			var group = row.AddComponent<LayoutGroup>();
			group.gap = 5;
			var a = AddChild(row, "a", 10);
			var b = AddChild(row, "b", 20);

			group.Reposition();
			Player.Frame();

			// The width is 10 + 5 + 20: the two child widths plus one gap between them.
			Assert.Equal(35, widget.width);
			// The positions are centres: a at 10 / 2 = 5, b at 10 + 5 + 20 / 2 = 25, and y at -10
			// / 2 for the height of 10.
			Assert.Equal(5f, a.localPosition.x);
			Assert.Equal(25f, b.localPosition.x);
			Assert.Equal(-5f, b.localPosition.y);
		}

		private static Transform AddChild(GameObject parent, string name, int width)
		{
			var child = new GameObject(name);
			child.transform.parent = parent.transform;
			child.AddComponent<UIWidget>().SetDimensions(width, 10);
			return child.transform;
		}
	}
}
