namespace GalsaNia.Core.Game
{
	/// <summary>
	/// Tile types of a TileChunk: one bit per open side of a cell (edges), two neighbouring
	/// bits for an outer corner (tips), and one bit each for the inner corners. 0 is a cell
	/// with no open side.
	/// </summary>
	public static class TileTerminator
	{
		#region Constants

		/// <summary>
		/// Open toward -Y (the row above the cell is outside).
		/// </summary>
		public const int NE = 1;

		/// <summary>
		/// Open toward +X.
		/// </summary>
		public const int SE = 2;

		/// <summary>
		/// Open toward +Y.
		/// </summary>
		public const int SW = 4;

		/// <summary>
		/// Open toward -X.
		/// </summary>
		public const int NW = 8;

		public const int TIP_N = NE | NW;
		public const int TIP_E = NE | SE;
		public const int TIP_S = SE | SW;
		public const int TIP_W = SW | NW;

		/// <summary>
		/// Inner corners: every side closed, only the diagonal neighbour in that direction is
		/// outside (S = +X+Y, W = -X+Y, N = -X-Y, E = +X-Y).
		/// </summary>
		public const int INNER_S = 16;
		public const int INNER_W = 32;
		public const int INNER_N = 64;
		public const int INNER_E = 128;

		#endregion
	}
}
