using Galsania.Quatatia.WebServices.DataTransfer;
using GalsaNia.Core.Game.Entities;

namespace Galsania.Quatatia.WebServices.Batches
{
	/// <summary>
	/// What a batch action is about: the entity it changes, and the handler of the server's
	/// answer to the action.
	/// </summary>
	public interface IExecutionBatchTarget
	{
		GameEntity GetEntity();

		void ActionDone(ExecutionBatchResult result);

		void ActionFailed(ExecutionBatchResult result);
	}
}
