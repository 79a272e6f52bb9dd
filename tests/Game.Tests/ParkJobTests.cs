using System;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Park;
using GameHost;
using GameServerStub;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Job 25 through the game's own classes and the server stand-in: a card placed in the own park is
	/// created by executeBatch, takes the id the server gives, and is part of the saved park after.
	/// </summary>
		public class ParkJobTests : JobTest
	{
		[Fact]
		public void PlacedDecorationGetsItsIdFromTheServerAndStaysInThePark()
		{
			StartGame( "park-test-device" );
			var instances = ServiceLocator.Instance.GetService<IInstanceManager>();

			// The definition files are not served; the decoration's footprint is given the way the
			// definition loader hands it over.
			ServiceLocator.Instance.GetService<IInitializableFactoryManager>().ConditionallyAddGameObjectDefinition(
				"decoration", "decoration", new GameObjectDefinition { type = "decoration", occupation = new CellSet( 0, 0, 1, 1 ), Components = new System.Collections.Generic.List<GameObjectComponentRef>() } );
			ICard card = ServiceLocator.Instance.GetService<ICardManager>().GetCard( 301 );
			var entity = ServiceLocator.Instance.GetService<IFactoryManager>().CreateNewEntityFromCard( card );
			instances.Own.EntityManager.AddEntity( entity );
			entity.Spatial.MoveTo( Cell.GetCell( 60, 61 ) );
			var provider = entity.GetModule<ParkObjectDataProvider>();
			provider.CommitEntityCreation();

			Assert.True( Player.RunUntil( () => provider.Id != 0, 20 ) );
			var saved = _server.State.LastLogin.Objects["decorations"];
			Assert.Contains( saved, o => (int)o["id"] == provider.Id && (int)o["cell_x"] == 60 && (int)o["cell_y"] == 61 );
		}
	}
}
