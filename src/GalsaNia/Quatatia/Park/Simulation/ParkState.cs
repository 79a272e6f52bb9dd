/*
 * Holds the latest park simulation response and the values derived from it. Assigning
 * ParkStateData copies the response into counts, modifiers and per-job need and coverage tables,
 * caps the pending trash, then raises onDataReceived. HasFeature and GetBuildingCoverage read the
 * stored response directly, so ParkStateData must be set before they are used.
 */
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Park.Simulation
{
	public class ParkState
	{
		public const string PARK_FEATURE_ADMINISTRATION = "administration";

		public const string PARK_FEATURE_TRANSPORT = "transport";

		public const string PARK_FEATURE_BREEDING = "breeding";

		/// <summary>
		/// Unhappy-visitor count per job type, filled by ApplyNeedCounts and summed by
		/// GetNormalizedNeedCount.
		/// </summary>
		private Dictionary<JobType, int> _array = new Dictionary<JobType, int>();

		private Dictionary<JobType, float> _coverages = new Dictionary<JobType, float>();

		private GetParkSimulationResponse _data;

		public float bestEnclosureRating;

		public int AlltimeMaxVisitorCount { get; set; }

		public int TargetVisitorCount;

		public int TotalVisitorCount { get; set; }

		public int AngryCount { get; set; }

		public int SadCount { get; set; }

		public int NeutralCount { get; set; }

		public int HappyCount { get; set; }

		public int VeryHappyCount { get; set; }

		public float ParkIncome { get; set; }

		public float IncomeModifier { get; set; }

		public float AnimalNeedModifier { get; set; }

		public float PlantDecay { get; set; }

		public float TrimnessFactor { get; set; }

		public int WasteCount { get; set; }

		/// <summary>
		/// Adds up across responses instead of being replaced, and is capped in the ParkStateData
		/// setter.
		/// </summary>
		public float TrashToSpawn;

		public float TrashFillModifier { get; set; }

		public OnDataReceived onDataReceived;

		public GetParkSimulationResponse ParkStateData
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
				// Angry visitors are left out of the visitor target.
				TargetVisitorCount = _data.visitors - _data.AngryCount;
				ApplyNeedCounts();
				ApplyHappynessCounts();
				IncomeModifier = _data.income_modifier;
				ParkIncome = _data.park_income;
				AnimalNeedModifier = _data.animal_need_modifier;
				PlantDecay = _data.plant_decay;
				TrashToSpawn += _data.trash_in_park;
				TrimnessFactor = _data.trimness_factor;
				// Existing waste plus pending trash may not exceed 10% of the target plus 10. E.g.
				// target 200, waste 25 and pending 10 exceed 30, so pending becomes 30 - 25 = 5.
				// If the waste alone is above the cap, the result is negative.
				if (WasteCount + TrashToSpawn > TargetVisitorCount * 0.1 + 10.0)
				{
					TrashToSpawn = (int)((float)TargetVisitorCount * 0.1f + 10f) - WasteCount;
				}
				TrashFillModifier = _data.trash_fill_modifier;
				// The callback fires only after every field has been updated.
				if (onDataReceived != null)
				{
					onDataReceived();
				}
			}
		}

		private void ApplyHappynessCounts()
		{
			VeryHappyCount = _data.VeryHappyCount;
			HappyCount = _data.HappyCount;
			NeutralCount = _data.NeutralCount;
			SadCount = _data.SadCount;
			AngryCount = _data.AngryCount;
			TotalVisitorCount = _data.total_visitors;
			AlltimeMaxVisitorCount = _data.alltime_max_visitors;
		}

		/// <summary>
		/// Weights very happy 1, happy 0.75, neutral 0.5 and sad 0.25, averages them and subtracts
		/// 0.25, so the result runs from 0 (all sad) to 0.75; angry visitors are not counted. E.g.
		/// 2 very happy and 2 sad give 2.5 / 4 - 0.25 = 0.375. With no counted visitors it returns
		/// 1.
		/// </summary>
		public float CalcHappynessLevel()
		{
			int total = HappyCount + NeutralCount + SadCount + VeryHappyCount;
			if (total == 0)
			{
				return 1f;
			}
			float level = 0f;
			level += (float)(VeryHappyCount * 1);
			level += (float)HappyCount * 0.75f;
			level += (float)NeutralCount * 0.5f;
			level += (float)SadCount * 0.25f;
			level = level / (float)total - 0.25f;
			return level;
		}

		private void ApplyNeedCounts()
		{
			_array[JobType.Souvenirs] = _data.unhappy_visitors_souvenir;
			_array[JobType.Toilets] = _data.unhappy_visitors_toilet;
			_array[JobType.Wastebins] = _data.unhappy_visitors_trash;
			_array[JobType.Food] = _data.unhappy_visitors_food;
			_array[JobType.Enclosures] = _data.unhappy_visitors_animal;
			_array[JobType.Decorations] = _data.unhappy_visitors_decoration;
			_coverages[JobType.Souvenirs] = _data.coverage_souvenir;
			_coverages[JobType.Toilets] = _data.coverage_toilet;
			_coverages[JobType.Wastebins] = _data.coverage_trash;
			_coverages[JobType.Food] = _data.coverage_food;
			_coverages[JobType.Enclosures] = _data.coverage_animal;
			_coverages[JobType.Decorations] = _data.coverage_decoration;
		}

		/// <summary>
		/// A feature is present when its coverage is positive. The cases match the PARK_FEATURE
		/// constants, and unknown names give false.
		/// </summary>
		public bool HasFeature(string feature)
		{
			switch (feature)
			{
			case "administration":
				return _data.coverage_administration > 0;
			case "breeding":
				return _data.coverage_breeding > 0;
			case "transport":
				return _data.coverage_transport > 0;
			default:
				return false;
			}
		}

		/// <summary>
		/// Shares half of the visible visitors among the needs in proportion to their unhappy
		/// counts, rounding up, then caps the result by this need's own count and by the visible
		/// count. E.g. need 6 of total 12 with 20 visible gives ceil(6 * 20 * 0.5 / 12) = 5. If no
		/// one is unhappy, the result is 0.
		/// </summary>
		public int GetNormalizedNeedCount(JobType need, int visualVisitorCount)
		{
			int total = 0;
			foreach (JobType key in _array.Keys)
			{
				total += _array[key];
			}
			int count = 0;
			if (total != 0)
			{
				count = (int)Math.Ceiling((float)_array[need] * (float)visualVisitorCount * 0.5f / (float)total);
			}
			return Math.Min(Math.Min(count, _array[need]), visualVisitorCount);
		}

		public float GetBuildingCoverage(BuildingType buildingType)
		{
			// Compares the type's string with each building type constant. Types without a
			// coverage field give 0.
			if ((BuildingType)buildingType.TypeString == BuildingType.TRASH)
			{
				return _data.coverage_trash;
			}
			if ((BuildingType)buildingType.TypeString == BuildingType.FOOD)
			{
				return _data.coverage_food;
			}
			if ((BuildingType)buildingType.TypeString == BuildingType.SOUVENIR)
			{
				return _data.coverage_souvenir;
			}
			if ((BuildingType)buildingType.TypeString == BuildingType.TOILET)
			{
				return _data.coverage_toilet;
			}
			if ((BuildingType)buildingType.TypeString == BuildingType.ADMINISTRATION)
			{
				return _data.coverage_administration;
			}
			if ((BuildingType)buildingType.TypeString == BuildingType.BREEDING)
			{
				return _data.coverage_breeding;
			}
			if ((BuildingType)buildingType.TypeString == BuildingType.TRANSPORT)
			{
				return _data.coverage_transport;
			}
			return 0f;
		}

		/// <summary>
		/// Uses the same four groups as CalcHappynessLevel, so angry visitors are left out.
		/// </summary>
		public int CountVisitors()
		{
			return HappyCount + NeutralCount + SadCount + VeryHappyCount;
		}
	}
}
