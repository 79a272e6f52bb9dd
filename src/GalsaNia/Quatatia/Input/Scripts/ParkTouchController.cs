using System.Linq;
using Galsania.Quatatia.Input.Scripts;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using UnityEngine;

namespace GalsaNia.Quatatia.Input.Scripts
{
	/// <summary>
	/// Turns a touch on the own park into the park's actions. While a placement or move runs, the
	/// entity is dropped on the touched cell. Otherwise the renderers are asked what lies under the
	/// touch (HitTestMessage); unless an icon took it, the context menu opens for the entity hit, or
	/// for the smallest entity occupying the touched cell when no renderer hit one. A touch on
	/// nothing closes the menu.
	/// </summary>
	public class ParkTouchController : MonoBehaviour
	{
		#region Private Members

		private IInputManager _input;
		private IInstanceManager _instanceManager;
		private IMessageBus _bus;

		#endregion


		#region Unity

		private void Awake()
		{
			var service = ServiceLocator.Instance;
			_input = service.GetService<IInputManager>();
			_instanceManager = service.GetService<IInstanceManager>();
			_bus = service.GetService<IMessageBus>();
		}

		private void Update()
		{
			if (UnityEngine.Input.GetMouseButtonUp(0) && Camera.main != null && _instanceManager.IsOwn)
			{
				Touch(Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition));
			}
		}

		#endregion


		#region Private Methods

		/// <summary>
		/// The ground is the plane y = 0; cell X,Y spans X to X+1 and -Y to -Y-1 there.
		/// </summary>
		private void Touch(Ray ray)
		{
			var ground = ray.GetPoint(-ray.origin.y / ray.direction.y);
			var cell = Cell.GetCell(Mathf.FloorToInt(ground.x), Mathf.FloorToInt(-ground.z));
			var placement = _input.CurrentMode as MoveEntityInputMode;
			if (placement != null)
			{
				placement.Drop(cell);
				return;
			}

			var hitTest = new HitTestMessage(this, ray);
			_bus.Publish(hitTest);
			if (hitTest.Handled)
			{
				return;
			}

			var entity = hitTest.Entities.FirstOrDefault()
				?? _instanceManager.Own.EntityManager.GetNonGroundEntitiesAt(cell)
					.OrderBy(each => each.Spatial.OccupiedCells.Count).FirstOrDefault();
			if (entity != null)
			{
				ContextMenuBase.Instance.Show(entity, cell);
			}
			else
			{
				ContextMenuBase.Instance.Hide();
			}
		}

		#endregion
	}
}
