/*
 * Rates an enclosure by its animals' popularity and mood, and on each simulation step sets the
 * enclosure influence to that rating divided by the park's best enclosure rating.
 */
using System;
using System.Linq;
using GalsaNia.Quatatia.Modules.Influence;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Modules.Jobs;

namespace GalsaNia.Quatatia.Park
{
	public class EnclosureInfluenceModule : InfluenceModule, ISimulationListener
	{
		public static int InstanceCount = 0;
		
		public EnclosureInfluenceModule(IInfluenceMap influenceMap, InfluenceData influenceData) : base(influenceMap, influenceData) 
		{
			InstanceCount++;
		}
		~EnclosureInfluenceModule()
		{
			InstanceCount--;
		}
		
		
		public void AdvanceSimulation (ParkState state) {
			float enclosureColorIndex = state.bestEnclosureRating;
			if(enclosureColorIndex > 0) {
				// Scaling by the best rating puts the best enclosure at 1, e.g. a raw rating of
				// 0.5 against a best of 2 gives 0.25; when the best rating is 0 or below, the
				// influence is left unchanged.
				float modifiedInfluence = GetRawRating() / state.bestEnclosureRating;
				SetInfluenceValue(JobType.Enclosures, modifiedInfluence);
			}
		}	
		
		public float GetRawRating() {
			float popularity = 1;
			EnclosureContainerModule container = Owner.GetModule<EnclosureContainerModule>();
			foreach(AnimalDataProvider animalProvider in container.ContainedUnits.Select(containedUnit => containedUnit.GetModule<AnimalDataProvider>()).Where(each => each != null)) {
				popularity += animalProvider.Popularity * animalProvider.CurrentMoodFactor;
			}
			// Starting at 1 keeps an empty enclosure at log10(1) = 0; two animals with popularity
			// 4.5 and mood factor 1 give log10(10) = 1.
			return (float)Math.Log10(popularity);
		}
		
		public void UpdateSimulation() { 
			
		}
	}
}
