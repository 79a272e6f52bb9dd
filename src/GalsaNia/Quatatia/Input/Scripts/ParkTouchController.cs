using System.Collections.Generic;
using System.Linq;
using Galsania.Quatatia.Input.Scripts;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using UnityEngine;

namespace GalsaNia.Quatatia.Input.Scripts
{
	/// <summary>
	/// Turns a touch on the own park into the park's actions. While a placement, move or enclosure
	/// extension runs, it is dropped on the touched cell. Otherwise the renderers are asked what lies
	/// under the touch (HitTestMessage); unless an icon took it, the context menu opens for the entity
	/// hit, or for the smallest entity with a menu occupying the touched cell when no renderer hit
	/// one. A touch on nothing closes the menu. In a friend's park a touch does a friend job instead.
	/// A touch on a modal window's or popup's overlay does not reach the park.
	/// </summary>
	public class ParkTouchController : MonoBehaviour
	{
		#region Private Members

		private IInputManager _input;
		private IInstanceManager _instanceManager;
		private IMessageBus _bus;

		/// <summary>
		/// The friend jobs done on the running visit, as entity and job name.
		/// </summary>
		private readonly HashSet<KeyValuePair<GameEntity, string>> _friendJobsDone = new HashSet<KeyValuePair<GameEntity, string>>();
		private IFriendsUiSubject _visit;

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
			if (UnityEngine.Input.GetMouseButtonUp(0) && Camera.main != null && !Covered())
			{
				Touch(Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition));
			}
		}

		/// <summary>
		/// A modal window or popup lays its overlay over the park, which takes the touch.
		/// </summary>
		private static bool Covered()
		{
			return (Navigator.Instance != null && Navigator.Instance.ModalOverlay.gameObject.activeInHierarchy)
				|| (PopupManager.Instance != null && PopupManager.Instance.ModalOverlay.gameObject.activeInHierarchy);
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
			if (!_instanceManager.IsOwn)
			{
				DoFriendJob(cell);
				return;
			}

			var placement = _input.CurrentMode as IPlacementInputMode;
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
					.Where(each => each.HasModule<IContextMenuButtonProvider>())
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

		/// <summary>
		/// Does the first friend job, not yet done on this visit, of the entities on the touched cell
		/// (the smallest first): its pin goes with the task's effect, its sound plays and the visit
		/// counts it.
		/// </summary>
		private void DoFriendJob(Cell cell)
		{
			var visit = FriendVisitUi.Instance.Subject;
			if (visit != _visit)
			{
				_visit = visit;
				_friendJobsDone.Clear();
			}

			var task = _instanceManager.Current.EntityManager.GetNonGroundEntitiesAt(cell)
				.OrderBy(each => each.Spatial.OccupiedCells.Count)
				.SelectMany(each => each.GetModules<IFriendJobProvider>())
				.SelectMany(each => each.GetPotentialFriendJobs())
				.FirstOrDefault(each => !_friendJobsDone.Contains(new KeyValuePair<GameEntity, string>(each.Entity, each.Name)));
			if (task == null)
			{
				return;
			}

			_friendJobsDone.Add(new KeyValuePair<GameEntity, string>(task.Entity, task.Name));
			if (task.Entity.HasModule<PinModule>())
			{
				task.Entity.GetModule<PinModule>().HidePin(task.Name, task.Effect);
			}
			task.PlaySound();
			visit.JobDone();
		}

		#endregion
	}
}
