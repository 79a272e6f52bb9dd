/*
 * Counts how many different cards the park's decorations of one decoration type come from, reading
 * the park's entities anew on each call.
 */
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// The number of different decorations (cards) in the park of one decoration type.
	/// </summary>
	public class BuildNewDecorationProgress : ParkObjectTaskProgress
	{
		private readonly string _decorationType;

		public BuildNewDecorationProgress(IEntityManager entityManager, string decorationType) : base(entityManager)
		{
			_decorationType = decorationType;
		}

		public override float GetCount()
		{
			// Distinct on CardId: three decorations made from two cards give 2. Objects lacking
			// the decoration-typed data module fail the pattern and drop out.
			return GetObjects(GameEntityTypeZoo.DECORATIONS).Where(each => each is ParkObjectDataProvider<VODecorationTemplate, VODecoration> decoration && decoration.Template.decoration_type == _decorationType).Select(each => each.CardId).Distinct().Count();
		}
	}
}
