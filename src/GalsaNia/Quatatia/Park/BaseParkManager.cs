/*
 * Loads a player's park from the web services and keeps it in sync. Initialize first makes sure
 * the attachment prototypes are available, taking them from a static field, the local DBCache or
 * the getGamePrototypes call. RefreshPark then fires the park request and the park-state request
 * in parallel. Whichever of OnPark and OnParkState answers second passes the complete park and the
 * stored initialize callback to HandleCompletePark, then spawns the static objects. The prototype
 * list sits in a static field shared by every instance until DeInitializeSelf clears it. Load also
 * parses game object definitions from a graph and registers them with the factory manager.
 */
namespace GalsaNia.Quatatia.Park
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Application;
    using Core.Game;
    using Core.Game.Entities;
    using Core.Messages;
    using Core.Resources;
    using Core.Service;
    using Core.Utils;
    using Core.WebServices;
    using GalsaNia.Quatatia.WebServices;
    using GalsaNia.Quatatia.WebServices.DataTransfer;
    using Messages;
    using UnityEngine;
    using User;
    using Simulation;
    using ValueObjects;
    using Logger = Core.Utils.Logger;

    public abstract class BaseParkManager : InitializableService, IInitializable, IGraphLoader, IParkManager
    {
        /// <summary>
        /// Static, so a later initialization or another manager reuses the prototypes without a new
        /// request; DeInitializeSelf resets it to null, which forces a fresh load the next time.
        /// </summary>
        private static List<VOAttachementTemplate> _attachementTemplates;
        protected readonly IEntityManager _entityManager;
        private readonly IGameEntityFactory _factory;
        private readonly IUserManager _userManager;
        /// <summary>
        /// Kept until both park responses have arrived, then passed to HandleCompletePark and
        /// cleared so it is handed over once.
        /// </summary>
        private Action _currentInitializeCallback;
        private VOPark _parkData;
        /// <summary>
        /// Null from RefreshPark until getCompleteParkOfUser answers; together with
        /// _parkStateResponse being non-null it marks the park as complete.
        /// </summary>
        private GetCompleteParkOfUserResponse _parkResponse;
        protected ParkService _parkService;
        /// <summary>
        /// Null from RefreshPark until getParkState answers; TotalVisitors reads it directly.
        /// </summary>
        private GetForeignParkStateResponse _parkStateResponse;
        protected IPathManager _pathManager;

        protected BaseParkManager(IGameEntityFactory factory, IMessageBus messageBus, ParkService parkService,
            IPathManager pathManager, IEntityManager entityManager, IUserManager userManager) : base(messageBus)
        {
            _factory = factory;
            _parkService = parkService;
            _pathManager = pathManager;
            _entityManager = entityManager;
            _userManager = userManager;
        }

        protected virtual int ParkId
        {
            // By default the park is the logged-in user's own; an override makes RefreshPark load
            // a different park.
            get { return _userManager.User.Id; }
        }

        public void Load(IGraphSerializer element)
        {
            // load all the game objects
            foreach (var childElement in element.GetChildNodes("gameobject"))
            {
                LoadElement(childElement);
            }
        }

        // the current park data
        public VOPark ParkData
        {
            get { return _parkData; }
        }

        /// <summary>
        /// Copies the server features onto the park data and writes the highest enclosure rating
        /// back into the state; it returns silently while either the state or the park data is
        /// still null, for example before HandleCompletePark has run.
        /// </summary>
        public void UpdateParkState(ParkState state)
        {
            // validate
            if (state == null || _parkData == null)
            {
                return;
            }

            // set the features on park data
            _parkData.CanAdminister = state.HasFeature("administration");
            _parkData.CanBreed = state.HasFeature("breeding");
            _parkData.CanTrade = state.HasFeature("transport");

            // find out the biggest enclosure
            var influenceModules = from entity in _entityManager.GetEntities()
                select entity.GetModule<EnclosureInfluenceModule>()
                into each
                where each != null
                select each;
            // The appended 0 keeps Max from throwing on an empty sequence and also acts as a
            // floor: ratings 3.5 and 7 give 7, no enclosures give 0, and ratings that are all
            // negative also give 0.
            var maxRating = influenceModules.Select(influenceModule => influenceModule.GetRawRating())
                .Concat(new float[] { 0 })
                .Max();

            state.bestEnclosureRating = maxRating;
        }

        public void Initialize(Action callback)
        {
            // Stored before any asynchronous call so that whichever response handler completes the
            // park can pick it up.
            _currentInitializeCallback = callback;
            // first, set the attachement templates
            if (_attachementTemplates != null)
            {
                // Fast path: the templates are already loaded from an earlier initialization, so
                // only the park itself is requested again.
                SetAttachementTemplates(_attachementTemplates);
                RefreshPark();
            }
            else
            {
                // load the prototypes
            
                if (DBCache.Instance.CheckVersion() && !Application.isEditor)
                {
                    // The local cache is read only when its version check passes and the game runs
                    // outside the Unity editor; in the editor the prototypes are always requested
                    // from the server.
                    bool cached;
                    var response = DBCache.Instance.Fetch<GetGamePrototypesResponse>(DBCache.Table.Prototypes, out cached);
                    if (cached)
                    {
                        // Fetch returns a collection, and its first entry is processed as the
                        // prototypes response.
                        ProcessPrototypes(response.First());
                    }
                    else
                    {
                        // On a cache miss, OnPrototypesRead stores the fresh response in the cache
                        // before processing it.
                        _parkService.getGamePrototypes.Call(OnPrototypesRead, OnError);
                    }
                }
                else
                {
                    _parkService.getGamePrototypes.Call(OnPrototypesRead, OnError);
                }
            }
        }

        public virtual void ResizePark(VOPark newData)
        {
            Logger.Log("Resize");
            // The path manager is resized before the new data is stored and the message published,
            // so ParkResizeMessage listeners see both the new grid and the new ParkData.
            _pathManager.ResizePark(newData.cell_x, newData.cell_y, newData.cell_width, newData.cell_height);
            _parkData = newData;
            _bus.Publish(new ParkResizeMessage(this));
        }

        // the total number of visitors
        public int TotalVisitors
        {
            // Reads the last state response, which RefreshPark sets back to null; a value is only
            // available once getParkState has answered.
            get { return _parkStateResponse.visitors_current; }
        }

        protected override void InitializeSelf()
        {
            // load the current park
            LoadParkOnInit();
        }

        protected virtual void LoadParkOnInit()
        {
            // Passes a null callback, so nothing is notified when the initial load completes.
            Initialize(null);
        }

        #region service handlers

        private void OnPark(GetCompleteParkOfUserResponse parkResponse)
        {
            _parkResponse = parkResponse;
            // The two requests can finish in either order; OnParkState makes the same check, so
            // the completion work runs on the second arrival.
            if (_parkResponse != null && _parkStateResponse != null)
            {
                HandleCompletePark(parkResponse, _currentInitializeCallback);
                _currentInitializeCallback = null;
                SpawnStatics();
            }

            // The service is marked initialized as soon as the park response arrives, whether or
            // not the state response has come in yet.
            IsInitializedSelf = true;
        }

        private void OnParkState(GetForeignParkStateResponse response)
        {
            _parkStateResponse = response;
            if (_parkResponse != null && _parkStateResponse != null)
            {
                HandleCompletePark(_parkResponse, _currentInitializeCallback);
                _currentInitializeCallback = null;
                SpawnStatics();
            }
        }

        private void OnPrototypesRead(GetGamePrototypesResponse prototypesResponse)
        {
            DBCache.Instance.Insert(DBCache.Table.Prototypes, prototypesResponse);
            ProcessPrototypes(prototypesResponse);
        }

        private void ProcessPrototypes(GetGamePrototypesResponse prototypesResponse)
        {
            OverrideTemplates(prototypesResponse);
            // After initialization, newly read prototypes only update the templates and factory
            // definitions; the park is not reloaded.
            if (!IsInitialized)
            {
                RefreshPark();
            }
        }

        private void SetAttachementTemplates(IEnumerable<VOAttachementTemplate> templates)
        {
            _pathManager.SetTemplates(templates);
        }

        private void OverrideTemplates(GetGamePrototypesResponse prototypesResponse)
        {
            if (_attachementTemplates == null)
            {
                // The first load copies the attachments; later loads merge into the existing
                // static list through UpdateOrExtendTemplates.
                _attachementTemplates = prototypesResponse.attachments.ToList();
            }
            else
            {
                VOAttachementTemplate.UpdateOrExtendTemplates(_attachementTemplates,
                    prototypesResponse.attachments);
            }

            // The path manager receives only this response's attachments, not the merged static
            // list.
            _pathManager.SetTemplates(prototypesResponse.attachments);
            // override the templates
            ServiceLocator.Instance.GetService<IInitializableFactoryManager>()
                .HandlePrototypes(prototypesResponse);
        }
        #endregion

        private void RefreshPark()
        {
            // Both responses are cleared first so the completion check waits for the answers of
            // this round.
            _parkResponse = null;
            _parkStateResponse = null;
            // start loading the park data
            _parkService.getCompleteParkOfUser.Call(OnPark, OnError, ParkId);
            // start loading the park state
            _parkService.getParkState.Call(OnParkState, OnError, ParkId);
        }

        protected override void DeInitializeSelf()
        {
            // Removes every entity, shuts down the path manager and drops the static templates,
            // any pending callback and the factory prototypes, so the next Initialize starts from
            // scratch.
            _entityManager.RemoveEntities(_entityManager.GetEntities());
            _pathManager.DeInitialize();
            _attachementTemplates = null;
            _currentInitializeCallback = null;

            ServiceLocator.Instance.GetService<IInitializableFactoryManager>()
                .ClearProtoypes();
        }

        /// <summary>
        /// Hook called right after HandleCompletePark; it does nothing here.
        /// </summary>
        protected virtual void SpawnStatics()
        {
        }

        // logs a failed web service call
        private static void OnError(WebError error)
        {
            Logger.Log(error);
        }

        protected virtual void HandleCompletePark(GetCompleteParkOfUserResponse response, Action callback)
        {
            // The base handling only stores the park data and does not invoke the callback
            // argument.
            _parkData = response.park;
        }


        protected GameEntity CreateDeco(string spriteName, int x, int y)
        {
            var entity = _factory.CreateEntity(spriteName);
            // Places the new entity on cell (x, y) before returning it.
            entity.Spatial.MoveTo(Cell.GetCell(x, y));

            return entity;
        }

        #region definition parsing

        private void LoadElement(IGraphSerializer element)
        {
            var id = element.GetAttribute("id", string.Empty);
            var type = element.GetAttribute("type", string.Empty);
            var def = new GameObjectDefinition { type = type, occupation = LoadCellSet(element.GetChildNode("occupation")) };
            var influenceNode = element.GetChildNode("influence");
            def.influence = LoadCellSet(influenceNode);
            if (influenceNode != null)
            {
                // spotrange defaults to 0 when the influence node has no such attribute; without
                // an influence node it keeps its initial value.
                def.spotrange = int.Parse(influenceNode.GetAttribute("spotrange", "0"));
            }

            def.Components = new List<GameObjectComponentRef>();
            foreach (var componentRefNode in element.GetChildNodes("component"))
            {
                var componentRef = LoadComponentRef(componentRefNode);
                if (componentRef != null)
                {
                    def.Components.Add(componentRef);
                }
            }

            // The definition is registered under its type and id through
            // ConditionallyAddGameObjectDefinition.
            ServiceLocator.Instance.GetService<IInitializableFactoryManager>()
                .ConditionallyAddGameObjectDefinition(type, id, def);
        }

        private static CellSet LoadCellSet(IGraphSerializer cellSetNode)
        {
            // A missing node yields null rather than an empty set.
            CellSet cellSet = null;
            if (cellSetNode != null)
            {
                cellSet = new CellSet(0, 0, 0, 0);
                foreach(var rectNode in cellSetNode.GetChildNodes("rect"))
                {
                    // x, y, width and height must be integer attributes; a missing one parses the
                    // empty default, and int.Parse throws a FormatException.
                    var cellX = int.Parse(rectNode.GetAttribute("x", string.Empty));
                    var cellY = int.Parse(rectNode.GetAttribute("y", string.Empty));
                    var width = int.Parse(rectNode.GetAttribute("width", string.Empty));
                    var height = int.Parse(rectNode.GetAttribute("height", string.Empty));
                    cellSet.Add(cellX, cellY, width, height);
                }

                // After all rects, each single cell is added as a 1x1 rect at its coordinates.
                foreach (var cellNode in cellSetNode.GetChildNodes("cell"))
                {
                    var cellX = int.Parse(cellNode.GetAttribute("x", string.Empty));
                    var cellY = int.Parse(cellNode.GetAttribute("y", string.Empty));
                    cellSet.Add(cellX, cellY, 1, 1);
                }
            }
            return cellSet;
        }

        private GameObjectComponentRef LoadComponentRef(IGraphSerializer componentRefNode)
        {
            var componentRef = new GameObjectComponentRef
            {
                id = componentRefNode.GetAttribute("id", string.Empty)
            };
            // Only a component with id "constructionsite" defaults its state to
            // "under_construction"; any other component gets null when it has no state attribute.
            componentRef.state = componentRefNode.GetAttribute("state", componentRef.id == "constructionsite" ? "under_construction" : null);
            componentRef.type = componentRefNode.GetAttribute("type", string.Empty);
            componentRef.compref = componentRefNode.GetAttribute("compref", string.Empty);
            componentRef.skin = componentRefNode.GetAttribute("skin", string.Empty);
            componentRef.resourcePack = componentRefNode.GetAttribute("resourcepack", string.Empty);

            return componentRef;
        }
        #endregion
    }
}
