namespace GalsaNia.Core.Game
{
	/// <summary>
	/// One cell of a TileChunk with its TileTerminator type.
	/// </summary>
	public class Tile
	{
		#region Fields

		public int x;
		public int y;
		public int type;

		#endregion

		#region Constructors

		public Tile(int x, int y, int type)
		{
			this.x = x;
			this.y = y;
			this.type = type;
		}

		#endregion

		#region Methods

		/// <summary>
		/// An outer corner: two neighbouring sides open.
		/// </summary>
		public bool isTip()
		{
			return type == TileTerminator.TIP_N || type == TileTerminator.TIP_E || type == TileTerminator.TIP_S || type == TileTerminator.TIP_W;
		}

		/// <summary>
		/// An inner corner.
		/// </summary>
		public bool isCorner()
		{
			return type == TileTerminator.INNER_S || type == TileTerminator.INNER_W || type == TileTerminator.INNER_N || type == TileTerminator.INNER_E;
		}

		/// <summary>
		/// A straight border piece: exactly one side open.
		/// </summary>
		public bool isEdge()
		{
			return type == TileTerminator.NE || type == TileTerminator.SE || type == TileTerminator.SW || type == TileTerminator.NW;
		}

		#endregion
	}
}
