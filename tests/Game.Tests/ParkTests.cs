/*
 * Exercises the entity manager, its silent variant and the path network without a running game.
 * Place builds a plain sprite entity with a w by h footprint at (x, y) on a given layer and adds
 * it to a manager. The tests check which cells a footprint occupies and that ground-layer entities
 * are left out of non-ground lookups. They also check that the silent manager publishes no
 * EntitiesAddedMessage and that a strolling agent keeps to the path cells.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Paths;
using Xunit;

public class ParkTests
{
	private static GameEntity Place(IEntityManager manager, string layer, int x, int y, int w, int h)
	{
		var entity = new GameEntity { Renderer = new SpriteRenderModule { SpriteName = "test", Layer = layer } };
		entity.Spatial = new SpatialModule(entity);
		// The CellSet starts at (0, 0) and is placed at (x, y), so 2x3 at (4, 4) covers x 4..5 and
		// y 4..6.
		entity.Spatial.Reset(x, y, new CellSet(0, 0, w, h));
		manager.AddEntity(entity);
		return entity;
	}

	[Fact]
	public void PlacedObjectOccupiesItsFootprintButPathsDoNot()
	{
		var added = new List<EntitiesAddedMessage>();
		var bus = new MessageBus();
		bus.Subscribe<EntitiesAddedMessage>(added.Add);
		var manager = new EntityManager(bus);
		var path = Place(manager, EntityManager.GroundLayer, 5, 5, 1, 1);
		var enclosure = Place(manager, "GameObject", 4, 4, 2, 3);

		// The ground-layer path at (5, 5) is left out and only the enclosure returned; (6, 4) lies
		// one column past the 2-wide footprint.
		Assert.Equal(new[] { enclosure }, manager.GetNonGroundEntitiesAt(Cell.GetCell(5, 5)));
		Assert.Empty(manager.GetNonGroundEntitiesAt(Cell.GetCell(6, 4)));
		Assert.Same(manager, path.EntityManager);
		// Each of the two additions published one EntitiesAddedMessage.
		Assert.Equal(2, added.Count);

		// Moving and flipping carry the footprint along: 2x3 at (4,4) flipped is 3x2 at (8,1).
		enclosure.Spatial.MoveTo(Cell.GetCell(8, 1));
		enclosure.Spatial.Flip();
		Assert.Empty(manager.GetNonGroundEntitiesAt(Cell.GetCell(5, 5)));
		// The flipped 3x2 at (8, 1) covers x 8..10 and y 1..2: (10, 2) is inside and (8, 3) lies
		// one row below.
		Assert.Single(manager.GetNonGroundEntitiesAt(Cell.GetCell(10, 2)));
		Assert.Empty(manager.GetNonGroundEntitiesAt(Cell.GetCell(8, 3)));

		// Removal clears the entity's cells and marks it as out of the park.
		manager.RemoveEntity(enclosure);
		Assert.Empty(manager.GetNonGroundEntitiesAt(Cell.GetCell(10, 2)));
		Assert.False(enclosure.IsInPark);
	}

	[Fact]
	public void FriendParkEntitiesStayQuiet()
	{
		var added = new List<EntitiesAddedMessage>();
		var bus = new MessageBus();
		bus.Subscribe<EntitiesAddedMessage>(added.Add);
		var manager = new SilentEntityManager(bus);
		Place(manager, "GameObject", 0, 0, 1, 1);
		// The silent manager holds the entity without publishing anything.
		Assert.Empty(added);
		Assert.Single(manager.GetEntities());
	}

	[Fact]
	public void StrollingVisitorWalksAlongThePathOnly()
	{
		var bus = new MessageBus();
		var manager = new EntityManager(bus);
		var network = new PathNetwork(bus, manager);
		// Path cells x 10..12 on row 20; the GameObject-layer entity at (13, 20) is not part of
		// the network.
		for (int x = 10; x < 13; x++)
		{
			Place(manager, EntityManager.GroundLayer, x, 20, 1, 1);
		}
		Place(manager, "GameObject", 13, 20, 1, 1);
		var visitor = new GameEntity();
		visitor.Spatial = new SimpleSpatialModule(visitor);
		visitor.Spatial.MoveTo(Cell.GetCell(10, 20));
		var agent = new AgentModule(new IAgentBehaviour[] { new StrollBehaviour(network) })
		{
			Animator = new UnityEngine.GameObject("visitor").AddComponent<LegacyAnimator>()
		};
		visitor.AddModule(agent);
		manager.AddEntity(visitor);

		var cells = new HashSet<Cell>();
		// 400 updates of 0.1 seconds give 40 seconds of strolling, and each visited cell is
		// recorded.
		for (int i = 0; i < 400; i++)
		{
			agent.TimedUpdate(0.1f);
			cells.Add(visitor.Spatial.Cell);
		}

		// Reaching (12, 20) proves the visitor walked, and every visited cell must stay on row 20
		// within x 10..12.
		Assert.Contains(Cell.GetCell(12, 20), cells);
		Assert.All(cells, cell => Assert.True(cell.Y == 20 && cell.X >= 10 && cell.X <= 12, cell.ToString()));
	}
}
