using System;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Npcs;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Games.ZooMobile
{
	/// <summary>
	/// The player's own park: once park and park state have arrived, it announces the park
	/// (ParkMessage), every park object becomes an entity of the park's entity manager (made by the
	/// factory of its kind), the loading screen hides, and the entrance, which gathers the visitors'
	/// money, is put at the park's entrance cell.
	/// </summary>
	public class ZooMobileParkManager : BaseParkManager
	{
		#region Private Members

		private static bool _inOwnPark = true;

		#endregion

		#region Constructor

		public ZooMobileParkManager(IGameEntityFactory factory, IMessageBus messageBus, ParkService parkService, IEntityManager entityManager, IUserManager userManager, IPathManager pathManager)
			: base(factory, messageBus, parkService, pathManager, entityManager, userManager)
		{
			// A (re)started game begins in the own park, even when the last one ended in a visit.
			_inOwnPark = true;
			messageBus.Subscribe<ParkSwitchedMessage>(OnParkSwitched);
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Whether the player is in the own park (false while a friend park is shown).
		/// </summary>
		public static bool InOwnPark
		{
			get { return _inOwnPark; }
		}

		#endregion

		#region Protected Methods

		protected override void HandleCompletePark(GetCompleteParkOfUserResponse response, Action callback)
		{
			base.HandleCompletePark(response, callback);
			_bus.Publish(new ParkMessage(this));
			ResizePark(response.park);
			_pathManager.LoadPaths(response.path);

			var factoryManager = ServiceLocator.Instance.GetService<IFactoryManager>();
			foreach (var package in response.GetAllObjectsPackageWise())
			{
				foreach (var data in package)
				{
					var entity = GetFactory(factoryManager, data).CreateEntity(data);
					// A definition missing for the object's type makes the factory give null.
					if (entity != null)
					{
						_entityManager.AddEntity(entity);
					}
				}
			}

			_bus.Publish(new HideLoadingScreenMessage(this));

			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// The park's objects read game constants when they are made.
		/// </summary>
		protected override IEnumerable<IInitializable> Dependencies
		{
			get { return new[] { (IInitializable)ServiceLocator.Instance.GetService<IGameConstants>() }; }
		}

		protected override void SpawnStatics()
		{
			// The cell the camera focuses as the park's entrance (InstanceManager).
			var entrance = CreateDeco("entrance", 74, 90);
			entrance.AddModule(new PinModule(_bus, UnityEngine.Vector2.zero));
			entrance.AddModule(new ParkEntranceModule(ParkData));
			_entityManager.AddEntity(entrance);
		}

		#endregion

		#region Private Methods

		private static IQuataTiaEntityFactory GetFactory(IFactoryManager factoryManager, VOParkObject data)
		{
			if (data is VOAnimal) return factoryManager.GetFactory<AnimalFactory>();
			if (data is VOBuilding) return factoryManager.GetFactory<BuildingFactory>();
			if (data is VODecoration) return factoryManager.GetFactory<DecorationFactory>();
			if (data is VOEnclosure) return factoryManager.GetFactory<EnclosureFactory>();
			if (data is VOEnclosureObject) return factoryManager.GetFactory<EnclosureObjectFactory>();
			if (data is VONpc) return factoryManager.GetFactory<NpcFactory>();
			return factoryManager.GetFactory<LandmarkFactory>();
		}

		private void OnParkSwitched(ParkSwitchedMessage message)
		{
			_inOwnPark = message.IsOwn;
		}

		#endregion
	}
}
