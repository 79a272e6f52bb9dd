/*
 * Places a spawned smiley over its game cell when one is set, and otherwise uses the base world
 * position; SmileyManager counts its lifetime down.
 */
namespace GalsaNia.Quatatia.Modules.Moods
{
    using UnityEngine;

	public class SmileyBehaviour : MoveToGameObject
	{
        public GalsaNia.Core.Game.Cell cell;
		public float lifetime;

        protected override Vector3 GetWorldPosition()
        {
            if(cell != null)
            {
                return cell.ToVector3();
            }

            return base.GetWorldPosition();
        }
	}
}
