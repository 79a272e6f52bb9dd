/*
 * Keeps the player's park instance and at most one friend park instance, tracks which is current
 * and switches between them on the two switch messages. The own instance is built in the
 * constructor, and its park manager goes to the initializer in InitPhase. A friend instance is
 * built per request and becomes current only once its park manager finishes initializing.
 * _switching drops further requests while a switch runs, and each completed switch publishes
 * ParkSwitchedMessage and a FocusMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Paths;
using GalsaNia.Quatatia.Modules.Visitors;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.WebServices;
using UnityEngine;

namespace GalsaNia.Quatatia.Park
{
    class InstanceManager: IInitializable, IInstanceManager
    {
        private readonly IMessageBus _messageBus;
        private readonly IGameEntityFactory _factory;
        private readonly ExecutionBatchManager _executionBatchManager;
        private readonly ParkService _parkService;
        private readonly IUserManager _userManager;

        private Instance _own;
        private Instance _friend;
        /// <summary>
        /// Either _own or _friend; IsOwn and the Current property read it.
        /// </summary>
        private Instance _current;
        private bool _switching;

		/// <summary>
		/// Fixed cell sent in a FocusMessage after every switch.
		/// </summary>
		private readonly Cell _entranceCell;
		
        public InstanceManager(IMessageBus messageBus, IGameEntityFactory factory, ExecutionBatchManager executionBatchManager, ParkService parkService, IUserManager userManager)
        {
            _messageBus = messageBus;
            _factory = factory;
            _executionBatchManager = executionBatchManager;
            _parkService = parkService;
            _userManager = userManager;
            // _own is still null here, so CreateInstance builds the own park; the -1 park id
            // reaches only the friend branch, which is not taken.
            _own = CreateInstance(messageBus, factory,executionBatchManager, parkService, userManager, -1);
			_current = _own;

            messageBus.Subscribe<SwitchToFriendParkMessage>(OnSwitchToFriendPark);
            messageBus.Subscribe<SwitchToOwnParkMessage>(OnSwitchToOwnPark);
			
			_entranceCell = Cell.GetCell(74,90);
        }

        public InitPriority Priority { get { return InitPriority.Default; } }		
        public virtual void InitPhase(InitPriority phase)
        {
            if (phase == Priority)
            {
                // The own park loads as an initializable of its own, once what it needs is ready.
                ServiceLocator.Instance.GetService<IInitializer>().RegisterInitializable((IInitializable)_own.ParkManager, 0);
            }
        }

        public bool Switching { get { return _switching; } }
        private static readonly System.Random _random = new System.Random();

        private Instance CreateInstance(IMessageBus messageBus, IGameEntityFactory factory, ExecutionBatchManager executionBatchManager, ParkService parkService, IUserManager userManager, int parkId)
        {
            // The first call, made while _own is unset, builds the own park with an EntityManager
            // and a ZooMobileParkManager. Every later call builds a friend park with a
            // SilentEntityManager and a FriendParkManager given parkId.
            bool isOwn = _own == null;

            var entityManager = isOwn
                ? (IEntityManager)new EntityManager(messageBus)
                    : new SilentEntityManager(messageBus);

            IPathManager pathManager = new PathManager(entityManager, factory, executionBatchManager);
            PathNetwork pathNetwork = new PathNetwork(messageBus, entityManager);

			IParkManager parkManager = isOwn 
				? new GalsaNia.Quatatia.Games.ZooMobile.ZooMobileParkManager(factory, messageBus, parkService, entityManager, userManager, pathManager) 
				    : new GalsaNia.Quatatia.Games.ZooMobile.FriendParkManager(factory, messageBus, parkService, entityManager, userManager, pathManager, parkId);

            return new Instance(entityManager, parkManager, pathManager, pathNetwork, isOwn);
            
        }

        private void OnSwitchToOwnPark(SwitchToOwnParkMessage m)
        {
            if (_switching) return;
            _switching = true;
            Instance oldPark = _friend;

            // The own park becomes current before the friend instance is disposed and before
            // ParkSwitchedMessage goes out, so listeners already see the new state.
            _current = _own;
            _friend = null;
            oldPark.Dispose();
            
            _messageBus.Publish(new ParkSwitchedMessage(oldPark, _own, this, true));

			_messageBus.Publish(new FocusMessage(_entranceCell, this));
            
            // The friends window opens in a coroutine after the message's delay, while the switch
            // itself completes synchronously and clears _switching before the callback runs.
            ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine(WaitAndShowFriends(m.FriendsWindowDelay));
            _switching = false;

            if (m.Callback != null) m.Callback();
        }

        private IEnumerator WaitAndShowFriends(float delay)
        {
            yield return new WaitForSeconds(delay);
            _messageBus.Publish(new Navigate(this, typeof(FriendsWindow), NavigateAction.Show, WindowMode.FullyModal, null, true));
        }

        private void OnSwitchToFriendPark(SwitchToFriendParkMessage m)
        {
            if (_switching) return;
            // Unlike the switch back, this one completes in the Initialize callback, so _switching
            // stays true and later requests are dropped until then.
            _switching = true;

            Instance newInstance = CreateInstance(_messageBus, _factory, _executionBatchManager, _parkService, _userManager, m.ParkId);
            // Only one friend park is kept. The previous friend instance is disposed once the new
            // one becomes current.
            Instance oldFriend = _friend;
            // _friend points at the new instance at once, while _current still names the park on
            // screen until loading ends.
            _friend = newInstance;
                
            newInstance.ParkManager.Initialize(() =>
		    {              
                VisitorFactory visitorFactory = ServiceLocator.Instance.GetService<VisitorFactory>();

                _current = _friend;
                if (oldFriend != null) oldFriend.Dispose();
                // The path network is built from the entities the park manager loaded, before
                // visitors are added, so visitors can be placed on its cells.
                newInstance.PathNetwork.Initialize(newInstance.EntityManager.GetEntities());

                // Adds TotalVisitors visitors, each built from an id in
                // VisitorManager.gameObjectIds and moved to a random path cell.
                for (int i = 0; i < newInstance.ParkManager.TotalVisitors; i++)
                {
                    var gameEntity = visitorFactory.CreateEntity(VisitorManager.gameObjectIds[_random.Next(VisitorManager.gameObjectIds.Length - 1)], newInstance.PathNetwork);
                    newInstance.EntityManager.AddEntity(gameEntity);  
                    visitorFactory.MoveCharacterToRandomPathCell(gameEntity);            
                }

			    _messageBus.Publish(new ParkSwitchedMessage(_own, _friend, this, false));

                // Here the caller's callback runs before the focus message, the reverse of the
                // order in the switch to the own park.
                if (m.Callback != null) m.Callback();

                _messageBus.Publish(new FocusMessage(_entranceCell, this));

                _switching = false;
            });
        }
		
		public Instance Own { get { return _own; } }
		public Instance Friend { get { return _friend; } }
		public Instance Current { get { return _current; } }
		
		public IEnumerable<Instance> Instances
		{
			get
			{
				// Evaluated lazily, so the fields are read when the caller enumerates: own first,
				// then the friend if one exists.
				yield return _own;
				
				if (_friend != null)
					yield return _friend;
			}
		}

        public bool IsOwn { get { return _current == _own; } }
        public bool IsInitialized { get { return _own != null && _own.ParkManager.IsInitialized; } }

        public void Initialize()
        {
			_own.ParkManager.Initialize();
        }

        public void DeInitialize()
        {
            // A friend park is disposed, and if it was current the own park becomes current with a
            // ParkSwitchedMessage, before the own park manager is deinitialized.
            if (_friend != null)
            {
                Instance oldInst = _friend;
                _friend = null;
                oldInst.Dispose();
                if (_current != _own)
                {
                    _current = _own;
                    _messageBus.Publish(new ParkSwitchedMessage(oldInst, _own, this, true));
                }

                _switching = false;
            }

            _own.ParkManager.DeInitialize();
        }


		public Instance GetInstanceByGameEntity(GameEntity Owner)
		{
			
			// Matches by EntityManager reference; an entity belonging to neither instance gives
			// null.
			if (Owner.EntityManager == _own.EntityManager)
				return _own;
			else if (_friend != null && Owner.EntityManager == _friend.EntityManager)
				return _friend;
			
			return null;
		}


    }
}
