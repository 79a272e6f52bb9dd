using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// Data provider of an object inside an enclosure (drinking trough, feeding place, toy,
	/// waterhole, lair); its type decides which animal need it serves and which breeding bonus it
	/// gives.
	/// </summary>
	public class EnclosureObjectDataProvider : ParkObjectDataProvider<VOEnclosureObjectTemplate, VOEnclosureObject>, IChargeable
	{
		#region Constructor

		public EnclosureObjectDataProvider(GameEntity owner, VOEnclosureObjectTemplate template, VOEnclosureObject data, ExecutionBatchManager executionBatchManager)
			: base(owner, template, data, GameEntityTypeZoo.ENCLOSURE_OBJECTS, executionBatchManager)
		{
			createAction = "createEnclosureObject";
			updateAction = "updateEnclosureObject";
			removalAction = "removeEnclosureObject";
		}

		#endregion

		#region Public Members

		public EnclosureObjectType EnclosureObjectType
		{
			get { return template.enclosure_object_type; }
		}

		public int Charges
		{
			get { return data.charges_left; }
		}

		#endregion
	}
}
