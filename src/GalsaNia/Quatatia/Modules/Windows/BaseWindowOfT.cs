
/*
 * Adds a typed window action to BaseWindow; the untyped setter lets callers pass a base action.
 */
namespace GalsaNia.Quatatia.Modules.Windows
{
	public interface IWindowActionProvider<in WindowActionType> : IWindowActionProvider where WindowActionType : BaseWindowAction
	{
		void SetWindowAction(WindowActionType action);
	}

	public class BaseWindow<WindowActionType> : BaseWindow, IWindowActionProvider<BaseWindowAction> where WindowActionType : BaseWindowAction
	{
		protected WindowActionType _windowAction;

		public BaseWindow()
		{
		}

		public void SetWindowAction(WindowActionType action)
		{
			_windowAction = action;
		}

		public void SetWindowAction(BaseWindowAction action)
		{
			// The cast throws InvalidCastException for an action of another type.
			_windowAction = (WindowActionType) action;
		}
	}
}
