// Stand-in for NGUI's UIWidget: size, pivot, colour, depth and aspect ratio of a UI element.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public Color color = Color.white;

	int _width = 100;
	int _height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { var c = color; c.a = value; color = c; }
	}

	public virtual Material material { get; set; }

	public int width
	{
		get { return _width; }
		set
		{
			_width = value;
			if (keepAspectRatio == AspectRatioSource.BasedOnWidth)
				_height = Mathf.RoundToInt(_width / aspectRatio);
			else if (keepAspectRatio == AspectRatioSource.Free && _height != 0)
				aspectRatio = _width / (float)_height;
		}
	}

	public int height
	{
		get { return _height; }
		set
		{
			_height = value;
			if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
				_width = Mathf.RoundToInt(_height * aspectRatio);
			else if (keepAspectRatio == AspectRatioSource.Free && _height != 0)
				aspectRatio = _width / (float)_height;
		}
	}

	public void SetDimensions(int w, int h)
	{
		_width = w;
		_height = h;
		if (keepAspectRatio == AspectRatioSource.Free && h != 0)
			aspectRatio = w / (float)h;
	}

	/// <summary>Sizes the widget to its art; widgets without art keep their size.</summary>
	public virtual void MakePixelPerfect()
	{
	}

	/// <summary>
	/// Empty here. In NGUI, SetDirty marks the widget's draw call for a rebuild so the next frame
	/// redraws it.
	/// </summary>
	public void SetDirty()
	{
	}
}
