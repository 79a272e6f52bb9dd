namespace GalsaNia.Core.Game.Entities.Modules
{
	/// <summary>
	/// What draws an entity: the sprite (resource) name, the render layer ("GameObject", "Agent",
	/// "Ground", "NGUI" ...) and a visual state such as "female".
	/// </summary>
	public class SpriteRenderModule
	{
		public string SpriteName { get; set; }

		public string Layer { get; set; }

		public string State { get; set; }
	}
}
