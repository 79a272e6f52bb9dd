using Galsania.Quatatia.WebServices.Batches;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// The data module of a park object: its card and the batch its create, update and removal
	/// actions go to.
	/// </summary>
	public interface IGameEntityDataProvider
	{
		int CardId { get; }

		ExecutionBatch StandardExecutionBatch { get; }

		void CommitEntityRemoval();
	}
}
