/*
 * Maps each of the four Happyness levels to a fixed smiley sprite name; any other value gives an
 * empty string.
 */
namespace GalsaNia.Quatatia.Modules.Moods
{
	public static class Smileys
	{		
		public static string GetSmiley(Happyness happyness)
		{
			switch (happyness) 
			{
			case Happyness.VERY_HAPPY: 
				return "smiley01_farbig";
			case Happyness.HAPPY: 
				return "smiley02_farbig";
			case Happyness.NEUTRAL: 
				return "smiley03_farbig";
			case Happyness.SAD: 
				return "smiley04_farbig";
			}
			return string.Empty;
		}
	}
}
