/*
 * Keeps one Unity GameObject for each game entity on a single named layer and keeps those objects
 * in step with entity messages from the message bus. Added entities are queued in _toAdd and built
 * on the next TimedUpdate. Move, flip, state and deform messages reposition an object or tear down
 * and rebuild its visuals; removals and park switches destroy objects. Sprites and prefabs come
 * from repositories when they are already there; otherwise the object waits in a list keyed by
 * resource name while the pack loads, and a ResourceMessage from either repository then applies
 * the resource. Visual changes set a dirty flag that the update consumes by refreshing the
 * animator's visibilities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Resources;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Breeding;
using GalsaNia.Quatatia.Modules.Breeding.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using UnityEngine;

internal class EntityRenderComponent : MonoBehaviour, IUpdatable
{
	/// <summary>
	/// Handed as the same dictionary instance to every GameEntityPinComponent together with
	/// PinBaseSprites; clean, feed and occupy share index 3.
	/// </summary>
	protected readonly Dictionary<string, int> PinBackgroundRelations = new Dictionary<string, int>()
	{
		{ "collect", 0 },
		{ "water", 1 },
		{ "dispose_waste", 2 },
		{ "clean", 3 },
		{ "feed", 3 },
		{ "occupy", 3 }
	};

	/// <summary>
	/// Filled by OnEntityAdded and drained by TimedUpdate; removal messages also take entities out,
	/// so an entity added and removed within one tick never gets an object.
	/// </summary>
	private readonly List<GameEntity> _toAdd = new List<GameEntity>();

	/// <summary>
	/// Keyed by sprite name: objects that still need a sprite sheet after a pack load was
	/// requested, drained by UpdateSpritesheets.
	/// </summary>
	private readonly Dictionary<string, List<GameObject>> _gameObjectsWaitingForSpritesheets =
		new Dictionary<string, List<GameObject>>();

	private readonly Dictionary<string, List<GameObject>> _gameObjectsWaitingForPrefab =
		new Dictionary<string, List<GameObject>>();

	private IMessageBus _eventBus;
	private SpriteArrayRepository _spriteSheetRepo;
	private AnimationRepository _animationRepository;

	/// <summary>
	/// At most one object per entity; AddGameEntity skips keys already present, so this map also
	/// blocks duplicate objects.
	/// </summary>
	private Dictionary<GameEntity, GameObject> _objectsByEntity = new Dictionary<GameEntity, GameObject>();

	public Sprite[] PinSprites;
	public Sprite PinBase;
	public Sprite[] PinBaseSprites;
	public float PinFullSizeMultiplyer;
	public float PinBaseSizeMultiplyer;
	public float PinIconSizeMultiplyer;
	public Material SpriteMaterial;
	/// <summary>
	/// When set, the next TimedUpdate reassigns sorting orders and clears it.
	/// </summary>
	public bool Resort;
	public bool _visbilityDirty = false;

	private IResourceManager _resourceManager;
	private MasterSpriteAnimatorComponent _masterSpriteAnimator;
	private PrefabRepository _prefabRepo;

	protected IServiceLocator _serviceLocator;

	/// <summary>
	/// Only entities whose Renderer.Layer equals this are built; Init sets it after subscribing.
	/// </summary>
	protected string _layerName;

	private IInstanceManager _instanceManager;

	private void Awake()
	{
		Init();
	}

	/// <summary>
	/// Runs from Awake, so every service below must already be registered when the component wakes;
	/// an override that skips the base gets no subscriptions and no updates.
	/// </summary>
	protected virtual void Init()
	{
		_serviceLocator = ServiceLocator.Instance;

		_masterSpriteAnimator = GetComponent<MasterSpriteAnimatorComponent>();
		_spriteSheetRepo = _serviceLocator.GetService<SpriteArrayRepository>();

		_animationRepository = _serviceLocator.GetService<AnimationRepository>();

		_prefabRepo = _serviceLocator.GetService<PrefabRepository>();
		_resourceManager = _serviceLocator.GetService<IResourceManager>();

		_instanceManager = _serviceLocator.GetService<IInstanceManager>();

		_eventBus = _serviceLocator.GetService<IMessageBus>();
		_eventBus.Subscribe<EntitiesAddedMessage>(OnEntityAdded);
		_eventBus.Subscribe<EntityMovedMessage>(OnEntityMoved);
		_eventBus.Subscribe<EntityFlippedMessage>(OnEntityFlipped);
		_eventBus.Subscribe<EntitiesRemovedMessage>(OnEntityRemoved);
		_eventBus.Subscribe<EntityStateChangedMessage>(OnEntityStateChanged);
		_eventBus.Subscribe<EntityDeformedMessage>(OnEntityDeformed);
		_eventBus.Subscribe<ResourceMessage>(OnResourceMessage);

		_eventBus.Subscribe<ParkSwitchedMessage>(OnParkSwitched);
		_eventBus.Subscribe<HitTestMessage>(OnHitTest);
		_eventBus.Subscribe<DeInitializeApplicationMessage>(OnDeInitializeApp);

		SetUpdater(_serviceLocator.GetService<IUpdater>());

		_layerName = "GameObject";
	}

	/// <summary>
	/// Drops queued and waiting work only; objects already built and _objectsByEntity stay as they
	/// are.
	/// </summary>
	private void OnDeInitializeApp(DeInitializeApplicationMessage message)
	{
		_toAdd.Clear();
		_gameObjectsWaitingForPrefab.Clear();
		_gameObjectsWaitingForSpritesheets.Clear();
	}

	/// <summary>
	/// Walks entity components in hierarchy order, skipping any with no visible sprite renderer.
	/// Handled accumulates with |=, so the first entity that handles the ray stops the loop, and a
	/// message already handled is ignored. At most one wobble plays, on the first hit that did not
	/// itself handle the ray.
	/// </summary>
	private void OnHitTest(HitTestMessage obj)
	{
		if (obj.Handled)
		{
			return;
		}

		var playSound = false;
		var entities = GetComponentsInChildren<GameEntityComponent>();
		foreach (var entityComponent in entities)
		{
			var spriteRenderers = entityComponent.gameObject.GetComponentsInChildren<SpriteRenderer>();
			// Any on an empty array is false, so an entity with no sprite renderers is skipped as
			// well.
			if (!spriteRenderers.Any(each => each.isVisible))
			{
				continue;
			}

			var raycastResult = entityComponent.Intersects(obj.Ray);
			obj.Handled |= raycastResult.Handled;

			if (raycastResult.Hit)
			{
				obj.ConditionallyAddEntity(raycastResult.Entity);
				if (!playSound && !raycastResult.Handled)
				{
					var wobbleModule =
						entityComponent.GameEntity.GetModule<GameEntityWobbleModule>();
					if (wobbleModule != null)
					{
						wobbleModule.Play(entityComponent.gameObject);
						playSound = true;
					}
				}
			}

			if (obj.Handled)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Removes every tracked entity, destroys all remaining children, then builds the new park's
	/// entities on this layer at once instead of waiting for the next update.
	/// </summary>
	protected virtual void OnParkSwitched(ParkSwitchedMessage obj)
	{
		// Iterates a copy because RemoveGameEntity deletes from the dictionary.
		foreach (var entity in _objectsByEntity.Keys.ToArray())
		{
			RemoveGameEntity(entity);
		}

		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}

		// Destroy only takes effect at the end of the frame, so detaching keeps the doomed
		// children out of GetComponentsInChildren in hit tests and resorting until then.
		transform.DetachChildren();

		_objectsByEntity.Clear();
		_toAdd.Clear();
		try
		{
			// An exception here, for example from a null New or EntityManager, is swallowed, and
			// the loop below builds whatever reached _toAdd.
			_toAdd.AddRange(obj.New.EntityManager.GetEntities().Where(each => each.Renderer.Layer == _layerName));
		}
		catch (Exception)
		{
		}

		foreach (var entity in _toAdd)
		{
			AddGameEntity(entity);
		}

		_toAdd.Clear();
	}

	public void FlagVisibilitiesDirty()
	{
		_visbilityDirty = true;
	}

	private void OnEntityDeformed(EntityDeformedMessage obj)
	{
		RemoveAndRecreateVisuals(obj.Entity);
	}

	/// <summary>
	/// Entities are only queued here; they are built on the next TimedUpdate. Both the message
	/// layer and each entity's layer must match.
	/// </summary>
	private void OnEntityAdded(EntitiesAddedMessage message)
	{
		if (!_instanceManager.IsOwn)
		{
			return;
		}

		if (message.Layer != _layerName)
		{
			return;
		}

		foreach (var entity in message.Entities.Where(each => each.Renderer.Layer == _layerName))
		{
			_toAdd.Add(entity);
		}
	}

	private void OnEntityMoved(EntityMovedMessage message)
	{
		if (!_instanceManager.IsOwn)
		{
			return;
		}

		UpdatePositionOfEntity(message.Entity);
	}

	private void OnEntityFlipped(EntityFlippedMessage message)
	{
		if (!_instanceManager.IsOwn)
		{
			return;
		}

		UpdateFlipStateOfEntity(message.Entity);
	}

	private void OnEntityRemoved(EntitiesRemovedMessage message)
	{
		if (!_instanceManager.IsOwn)
		{
			return;
		}

		foreach (var entity in message.Entities)
		{
			// Dequeue first so a pending entity is never built; RemoveGameEntity does nothing when
			// no object exists yet.
			_toAdd.Remove(entity);
			RemoveGameEntity(entity);
		}
	}

	private void OnEntityStateChanged(EntityStateChangedMessage message)
	{
		if (!_instanceManager.IsOwn)
		{
			return;
		}

		UpdateStateOfEntity(message.Entity);
	}

	private void OnResourceMessage(ResourceMessage message)
	{
		// Only messages from the two repositories count; both waiting lists are checked with the
		// same SpriteName, since prefab and sprite waits share that key.
		if ((ReferenceEquals(message.Sender, _prefabRepo) || ReferenceEquals(message.Sender, _spriteSheetRepo)))
		{
			UpdatePrefabs(message.SpriteName);
			UpdateSpritesheets(message.SpriteName);
			FlagVisibilitiesDirty();
		}
	}

	public void SetUpdater(IUpdater updater)
	{
		updater.AddUpdatable(this);
	}

	/// <summary>
	/// Builds queued entities first, then refreshes visibilities, then resorts; always returns
	/// true.
	/// </summary>
	public virtual bool TimedUpdate(float dtime)
	{
		if (_toAdd.Count > 0)
		{
			foreach (var entity in _toAdd)
			{
				AddGameEntity(entity);
			}

			_toAdd.Clear();
		}

		if (_visbilityDirty)
		{
			UpdateVisibilities();
		}

		if (Resort)
		{
			ResortVisuals();
		}

		return true;
	}

	/// <summary>
	/// Gathers every Renderer below, sorts by x − z and numbers them 0, 1, 2…, so a larger x − z
	/// draws on top. Example: renderers at (1,0,0) and (0,0,2) have keys 1 and −2, so the second
	/// gets 0 and the first 1. List.Sort is not stable, so equal keys may swap order.
	/// </summary>
	private void ResortVisuals()
	{
		Resort = false;
		// Pin renderers are included, so their sorting orders set in AddGameEntityComponents are
		// overwritten here.
		var children = new List<Renderer>(GetComponentsInChildren<Renderer>());
		children.Sort(entitySort);
		var sortOrder = 0;
		foreach (var childComp in children)
		{
			childComp.sortingOrder = (sortOrder++);
		}
	}

	private int entitySort(Renderer comp1, Renderer comp2)
	{
		var compare1 = (comp1.transform.position.x - comp1.transform.position.z);
		var compare2 = (comp2.transform.position.x - comp2.transform.position.z);
		return compare1.CompareTo(compare2);
	}

	private void RemoveGameEntity(GameEntity ge)
	{
		var go = GetGameObjectByEntity(ge);

		if (go != null)
		{
			RemoveVisuals(go, ge);
			Destroy(go);

			_objectsByEntity.Remove(ge);
		}
	}

	/// <summary>
	/// Null and already tracked entities are ignored. The order matters: the object is mapped and
	/// parented before positioning, and visuals are built before pins, so RemoveVisuals on a later
	/// rebuild can spare the pin children by name.
	/// </summary>
	private void AddGameEntity(GameEntity entity)
	{
		if (entity == null || _objectsByEntity.ContainsKey(entity))
		{
			return;
		}

		var go = CreateGOForEntity(entity);

		if (go == null || _objectsByEntity == null)
		{
			return;
		}

		_objectsByEntity.Add(entity, go);

		go.transform.parent = transform;

		UpdatePositionOfEntity(entity, go);
		RecreateVisuals(go, entity);
		AddGameEntityComponents(entity, go);
	}

	/// <summary>
	/// For a PinModule entity, adds a PinBase child tilted by (30, −45, 0) holding a
	/// SpriteRenderer, and under it a PinIcon holding a GameEntityPinComponent. For an
	/// EnclosureBreedingModule entity, adds a separate PinBase carrying a BreedingPinComponent. An
	/// entity with both modules gets two PinBase children.
	/// </summary>
	protected virtual void AddGameEntityComponents(GameEntity entity, GameObject o)
	{
		if (entity != null && o != null)
		{
			if (entity.HasModule<PinModule>())
			{
				var pm = entity.GetModule<PinModule>();
				var pb = new GameObject("PinBase", typeof(SpriteRenderer))
				{
				};
				pb.transform.parent = o.transform;
				pb.transform.localPosition = Vector3.zero;
				pb.transform.rotation = Quaternion.Euler(30, -45, 0);

				if (entity.HasModule<NpcDataProvider>())
				{
					// NPC pin bases start at scale one and are set to (2, 2, 1) below; others use
					// the product of the two multipliers, e.g. 0.5 × 2 gives 1.
					pb.transform.localScale = Vector3.one;
				}
				else
				{
					pb.transform.localScale = new Vector3(PinBaseSizeMultiplyer * PinFullSizeMultiplyer,
						PinBaseSizeMultiplyer * PinFullSizeMultiplyer, 1);
				}

				var pbsrc = pb.GetComponent<SpriteRenderer>();

				if (pbsrc != null)
				{
					pbsrc.material = SpriteMaterial;
					pbsrc.sprite = PinBase;
					pbsrc.sortingOrder = 1;

					// PinIcon is created with no renderer; the material and sorting further down
					// apply only if a SpriteRenderer exists on it by then.
					var pi = new GameObject
					{
						name = "PinIcon",
					};
					pi.transform.parent = pb.transform;
					pi.transform.localPosition = new Vector3(0, 0, 0.1f);

					if (!entity.HasModule<NpcDataProvider>())
					{
						pi.transform.localScale = new Vector3(PinIconSizeMultiplyer, PinIconSizeMultiplyer, 1);
					}
					else
					{
						pb.transform.localScale = new Vector3(2f, 2f, 1f);
					}

					var pc = pi.AddComponent<GameEntityPinComponent>();
					pc.Sprites = new List<Sprite>(PinSprites);
					pc.BaseRenderer = pbsrc;
					pc.BackgroundSprites = new List<Sprite>(PinBaseSprites);
					pc.PinBackgroundRelations = PinBackgroundRelations;

					if (pm != null)
					{
						// Only "variant1pin" tints the base; "standardpin" and any other value
						// leave it untinted.
						switch (pm.Pinbasetype)
						{
							case "standardpin":
								break;
							case "variant1pin":
								pc.BaseRenderer.color = new Color(0.44f, 0.14f, 0.64f);
								break;
						}
					}

					var piSprite = pi.GetComponent<SpriteRenderer>();

					if (piSprite != null)
					{
						piSprite.material = SpriteMaterial;
						piSprite.sortingOrder = 1;
					}
				}
			}

			if (entity.HasModule<EnclosureBreedingModule>())
			{
				var pb = new GameObject("PinBase", typeof(SpriteRenderer))
				{
				};
				pb.transform.parent = o.transform;
				pb.transform.localPosition = Vector3.zero;
				pb.transform.rotation = Quaternion.Euler(30, -45, 0);

				pb.transform.localScale = new Vector3(2, 2, 1);

				var pbsrc = pb.GetComponent<SpriteRenderer>();
				if (pbsrc != null)
				{
					pbsrc.material = SpriteMaterial;
					pbsrc.sprite = PinBase;
					pbsrc.sortingOrder = 0;
				}

				var pc = pb.AddComponent<BreedingPinComponent>();
				pc.Sprites = PinSprites;
			}
			else if (entity.HasModule<NpcDataProvider>() &&
				GalsaNia.Quatatia.Games.ZooMobile.ZooMobileParkManager.InOwnPark
				)
			{
				// Finds the first GameEntityPinComponent under the new object o, if it has one.
				var pc = o.GetComponentInChildren<GameEntityPinComponent>();
				// Reached only for NPC entities without EnclosureBreedingModule while InOwnPark is
				// set; it replaces the list given above with a fresh copy of PinSprites.
				if (pc != null)
				{
					pc.Sprites = new List<Sprite>(PinSprites);
				}
			}
		}
	}

	/// <summary>
	/// Returns null when the entity has no Renderer, and AddGameEntity then adds nothing. The
	/// object is named after the sprite and linked back through GameEntityComponent; the editor
	/// component is added only when running in the editor.
	/// </summary>
	private GameObject CreateGOForEntity(GameEntity entity)
	{
		if (entity == null || entity.Renderer == null)
		{
			return null;
		}

		var go = new GameObject(entity.Renderer.SpriteName)
		{
			isStatic = true
		};

		var entityComponent = go.AddComponent<GameEntityComponent>();
		entityComponent.GameEntity = entity;

		if (Application.isEditor)
		{
			var editorComponent = go.AddComponent<GameEntityEditorComponent>();
			editorComponent.Subject = entity;
		}

		return go;
	}

	/// <summary>
	/// A flip is handled by a full visual rebuild; the protected overload taking ISpatialModule is
	/// separate and is not called from here.
	/// </summary>
	private void UpdateFlipStateOfEntity(GameEntity gameEntity)
	{
		RemoveAndRecreateVisuals(gameEntity);
	}

	/// <summary>
	/// Does nothing for untracked entities; pin children survive the rebuild.
	/// </summary>
	private void RemoveAndRecreateVisuals(GameEntity gameEntity)
	{
		var go = GetGameObjectByEntity(gameEntity);

		if (go != null)
		{
			RemoveVisuals(go, gameEntity);
			RecreateVisuals(go, gameEntity);
		}
	}

	private void UpdateStateOfEntity(GameEntity gameEntity)
	{
		RemoveAndRecreateVisuals(gameEntity);
	}

	/// <summary>
	/// Children are spared purely by the names PinIcon and PinBase, so renaming those objects would
	/// get pins destroyed on every rebuild. Destroy is deferred, so old children still exist while
	/// RecreateVisuals adds new ones.
	/// </summary>
	private void RemoveVisuals(GameObject go, GameEntity gameEntity)
	{
		//clear the animation of the gameobject
		if (_masterSpriteAnimator != null)
		{
			_masterSpriteAnimator.RemoveAnimation(go);
		}

		//remove all children that aren't the pin
		foreach (Transform child in go.transform)
		{
			if (child.gameObject.name != "PinIcon" &&
				child.gameObject.name != "PinBase")
			{
				Destroy(child.gameObject);
			}
		}
	}

	private void UpdatePositionOfEntity(GameEntity gameEntity)
	{
		var go = GetGameObjectByEntity(gameEntity);

		if (go != null)
		{
			UpdatePositionOfEntity(gameEntity, go);
		}
	}

	/// <summary>
	/// Maps spatial X to local x and Y to −z, with height fixed at 0. Agents shift by (−0.15,
	/// +0.15) and animals by (+0.1, −0.1), and the agent shift wins when both apply. Example: an
	/// animal at X=3, Y=2 ends at (3.1, 0, −2.1).
	/// </summary>
	protected virtual void UpdatePositionOfEntity(GameEntity entity, GameObject gameObject)
	{
		const float heightHack = 0;
		var xPos = entity.Spatial.X;
		var zPos = -entity.Spatial.Y;
		if (entity.HasModule<AgentModule>())
		{
			xPos -= 0.15f;
			zPos += 0.15f;
		}
		else if (entity.HasModule<AnimalDataProvider>())
		{
			xPos += 0.1f;
			zPos -= 0.1f;
		}

		var newPosition = new Vector3(xPos, heightHack, zPos);
		if (newPosition != gameObject.transform.localPosition)
		{
			gameObject.transform.localPosition = newPosition;
		}
	}

	protected void UpdateFlipStateOfEntity(ISpatialModule spatial, GameObject gameObject)
	{
		var visualElementComponents = gameObject.GetComponentsInChildren<VisualElementComponent>();
		foreach (var visualElementComponent in visualElementComponents)
		{
			visualElementComponent.Flipped = spatial.Flipped;
			visualElementComponent.Refresh();
		}
	}

	/// <summary>
	/// Returns null for untracked entities, which makes the per-entity handlers no-ops for them.
	/// </summary>
	public GameObject GetGameObjectByEntity(GameEntity gameEntity)
	{
		GameObject go;
		return _objectsByEntity.TryGetValue(gameEntity, out go) ? go : null;
	}

	/// <summary>
	/// Empty here and called by AddGameEntity and RemoveAndRecreateVisuals, so without an override
	/// entities get no visuals beyond the pin objects.
	/// </summary>
	protected virtual void RecreateVisuals(GameObject gameObject, GameEntity entity)
	{
	}

	/// <summary>
	/// With a null pack nothing is queued, so the object never gets this sheet. The same object may
	/// be queued twice, and each call requests a load.
	/// </summary>
	protected void QueryResourcePackForSpritesheet(GameObject gameObject, string spriteName, string resourcePack)
	{
		if (resourcePack == null)
		{

			return;
		}

		if (!_gameObjectsWaitingForSpritesheets.ContainsKey(spriteName))
		{
			_gameObjectsWaitingForSpritesheets[spriteName] = new List<GameObject>();
		}

		_gameObjectsWaitingForSpritesheets[spriteName].Add(gameObject);
		_resourceManager.LoadResource(resourcePack);
	}

	protected void QueryResourcePackForPrefab(GameObject gameObject, string resourceName, string resourcePack)
	{
		if (resourcePack == null)
		{

			return;
		}

		if (!_gameObjectsWaitingForPrefab.ContainsKey(resourceName))
		{
			_gameObjectsWaitingForPrefab[resourceName] = new List<GameObject>();
		}

		_gameObjectsWaitingForPrefab[resourceName].Add(gameObject);
		_resourceManager.LoadResource(resourcePack);
	}

	/// <summary>
	/// Looks up the entry once for all waiters; the key is removed even when nothing was waiting.
	/// </summary>
	private void UpdateSpritesheets(string spriteName)
	{
		if (_gameObjectsWaitingForSpritesheets.ContainsKey(spriteName))
		{
			var spriteDef = _spriteSheetRepo.GetEntry(spriteName);

			foreach (var go in _gameObjectsWaitingForSpritesheets[spriteName])
			{
				ApplySprites(go, spriteDef, Color.white);
			}
		}

		_gameObjectsWaitingForSpritesheets.Remove(spriteName);
	}

	/// <summary>
	/// Flags visibilities dirty even when nothing was waiting.
	/// </summary>
	private void UpdatePrefabs(string resourceName)
	{
		if (_gameObjectsWaitingForPrefab.ContainsKey(resourceName))
		{
			var prefab = _prefabRepo.GetEntry(resourceName);

			foreach (var go in _gameObjectsWaitingForPrefab[resourceName])
			{
				ApplyPrefab(go, prefab);
			}

			_gameObjectsWaitingForPrefab.Remove(resourceName);
		}

		FlagVisibilitiesDirty();
	}

	protected void TryToApplyPrefab(GameObject gameObject, string resourceName, string resourcePack)
	{
		if (_prefabRepo.Contains(resourceName))
		{
			ApplyPrefab(gameObject, (_prefabRepo.GetEntry(resourceName)));
		}
		else
		{
			QueryResourcePackForPrefab(gameObject, resourceName, resourcePack);
		}
	}

	/// <summary>
	/// Tries three sources in order: a single image from the animation repository, applied once its
	/// frame initializes; a loaded sheet; otherwise a pack load. A sheet entry whose frames are
	/// null counts as not loaded.
	/// </summary>
	protected void TryToApplySprites(GameObject gameObject, string spriteName, string resourcePack, Color color)
	{
		if (_animationRepository.HasImage(spriteName))
		{
			var setFrame = _animationRepository.GetImage(spriteName);
			// The callback ignores its argument and reads setFrame.Sprite.
			setFrame.AddInitializationTarget(sprite => { ApplySprite(gameObject, setFrame.Sprite, color); });
		}
		else if (_spriteSheetRepo.Contains(spriteName) && _spriteSheetRepo.GetEntry(spriteName).frames != null)

		{
			ApplySprites(gameObject, _spriteSheetRepo.GetEntry(spriteName), color);
		}
		else
		{
			QueryResourcePackForSpritesheet(gameObject, spriteName, resourcePack);
		}
	}

	protected void ApplyPrefab(GameObject gameObject, GameObject prefab)
	{
		// The Unity bool check also catches objects destroyed while they waited for a load.
		if (!gameObject)
		{
			return;
		}

		var go = Instantiate(prefab);
		go.transform.parent = gameObject.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;

		go.AddComponent<LegacyAnimator>();

		FlagVisibilitiesDirty();
	}

	private void ApplySprites(GameObject gameObject, SpriteArrayDefintion sprite, Color color)
	{
		var firstDefinedSprite = sprite.frames[0];
		if (gameObject == null)
		{
			return;
		}

		ApplySprite(gameObject, firstDefinedSprite, color);

		// A single-frame sheet stays static and is never handed to the animator.
		if (sprite.frames.Length > 1)
		{
			_masterSpriteAnimator.SetAnimation(gameObject, sprite);
		}
	}

	/// <summary>
	/// Reuses an existing SpriteRenderer or adds one.
	/// </summary>
	private void ApplySprite(GameObject gameObject, Sprite actualSprite, Color color)
	{
		if (!gameObject)
		{
			return;
		}

		var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		if (spriteRenderer == null)
		{
			spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		}

		spriteRenderer.sprite = actualSprite;

		ApplyMaterial(spriteRenderer, color);

		FlagVisibilitiesDirty();
	}

	/// <summary>
	/// White shares SpriteMaterial across renderers; any other colour makes a per-renderer copy
	/// with _Color set, so tinting one object never tints others.
	/// </summary>
	protected void ApplyMaterial(SpriteRenderer renderer, Color color)
	{
		if (color != Color.white)
		{
			renderer.material = Instantiate(SpriteMaterial);
			renderer.material.SetColor("_Color", color);
		}
		else
		{
			renderer.sharedMaterial = SpriteMaterial;
		}
	}

	private void UpdateVisibilities()
	{
		// Cleared before the animator call so a new flag raised during it is kept for the next
		// tick.
		_visbilityDirty = false;

		if (_masterSpriteAnimator)
		{
			_masterSpriteAnimator.UpdateVisibilities();
		}
	}
}
