using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;

namespace GalsaNia.Core.Game.Input
{
	/// <summary>
	/// Placing an enclosure extension (attachment card) at an enclosure: the attachment's 4x4 cells,
	/// their corner on the dropped cell, join the enclosure they border, and the enclosure sends
	/// the extension itself (createEnclosureAttachement). A refused extension gives the enclosure
	/// its cells back.
	/// </summary>
	public class EnclosureExtensionPlacementInputMode : InputMode, IPlacementInputMode
	{
		#region Private Members

		private GameEntity _enclosure;
		private CellSet _startCells;

		#endregion

		#region Constructor

		/// <summary>
		/// The shop passes true for the flag; its use is not known from the game.
		/// </summary>
		public EnclosureExtensionPlacementInputMode(ICard card, bool flag)
		{
			Card = card;
		}

		#endregion

		#region Public Members

		public ICard Card { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// A spot that borders no enclosure, or that the grown enclosure may not cover, keeps the
		/// mode running (false); a valid one is committed and waits for the server.
		/// </summary>
		public bool Drop(Cell cell)
		{
			var attachment = new CellSet(cell.X, cell.Y, 4, 4);
			_enclosure = ServiceLocator.Instance.GetService<IInstanceManager>().Own.EntityManager.GetEntitiesOfType(GameEntityTypeZoo.ENCLOSURES)
				.FirstOrDefault(each => !attachment.Any(each.Spatial.OccupiedCells.Contains) && attachment.Any(inner =>
					new[] { inner.Translated(1, 0), inner.Translated(-1, 0), inner.Translated(0, 1), inner.Translated(0, -1) }.Any(each.Spatial.OccupiedCells.Contains)));
			if (_enclosure == null)
			{
				return false;
			}

			var spatial = _enclosure.Spatial;
			_startCells = spatial.LocalCells;
			var grown = _startCells.Clone();
			foreach (var each in attachment)
			{
				grown.Add(each.Translated(-spatial.Cell.X, -spatial.Cell.Y));
			}
			spatial.Reset(spatial.X, spatial.Y, grown);
			IEnumerable<NotPlacableReason> reasons;
			if (_enclosure.GetModules<IPlacableModule>().Any(each => each.GetInvalidCells(out reasons).Any()))
			{
				spatial.Reset(spatial.X, spatial.Y, _startCells);
				return false;
			}

			var template = ServiceLocator.Instance.GetService<IFactoryManager>().GetFactory<EnclosureFactory>().GetAttachmentTemplate(Card);
			_enclosure.GetModule<EnclosureDataProvider>().CommitEnclosureExtension(template.id, this);
			return true;
		}

		public void ServerConfirmed()
		{
			Finish();
		}

		public void ServerCanceled()
		{
			_enclosure.Spatial.Reset(_enclosure.Spatial.X, _enclosure.Spatial.Y, _startCells);
			Finish();
		}

		#endregion
	}
}
