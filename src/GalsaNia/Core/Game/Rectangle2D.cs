namespace GalsaNia.Core.Game
{
	/// <summary>
	/// A rectangle of cells: X, Y of its corner, Width and Height.
	/// </summary>
	public struct Rectangle2D
	{
		public Rectangle2D(int x, int y, int width, int height) : this()
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public int X { get; private set; }

		public int Y { get; private set; }

		public int Width { get; private set; }

		public int Height { get; private set; }
	}
}
