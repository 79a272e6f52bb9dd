/*
 * Turns a server-sent number of seconds into an absolute point on Unity's realtimeSinceStartup
 * clock, so the remaining time keeps shrinking as the game runs. DeltaTimeConverter reads these
 * values from JSON integers or numeric strings, and writes back the seconds remaining at that
 * moment.
 */
using System;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// DeltaTime as sent from the server, includes the time when it was received
	/// </summary>
	public class DeltaTime 
	{
		private float floatDelta;

		public DeltaTime(int delta){
			// Fixes the target time at receipt; if the value arrives at 100 s with delta 30,
			// floatDelta is 130, and at 112 s GetRemainingSeconds returns 18 and later negative
			// values.
			floatDelta = Time.realtimeSinceStartup + delta;
		}

		public DateTime DateTime
		{
			get {
				// Converts to wall-clock time by adding the still-remaining seconds to the current
				// local time.
				return DateTime.Now.AddSeconds(floatDelta - Time.realtimeSinceStartup);
			}
		}
		
		internal void Add (TimeSpan timeSpan) {
			floatDelta += (float)timeSpan.TotalSeconds;
		}

		public int GetRemainingSeconds() {
			return Mathf.RoundToInt(floatDelta - Time.realtimeSinceStartup);
		}

		[Obsolete("Might return a wrong time? Use DateUtils.timeSpanString instead")]
		public string GetRemainingTimeString() {
			TimeSpan timeToFinish = TimeSpan.FromSeconds(floatDelta - Time.realtimeSinceStartup);

			if(timeToFinish.Ticks <= 0)
			{
				return "00:00";
			}
			
			// 3725 seconds formats as "01:02:05", while 125 seconds drops the hour part and
			// formats as "02:05".
			if(timeToFinish.TotalHours >= 1)
			{
				// TotalHours is fractional, so it is truncated to whole hours before going through
				// the "00" format.
				return string.Format("{0:00}:{1:00}:{2:00}", (int)timeToFinish.TotalHours, timeToFinish.Minutes, timeToFinish.Seconds);
			}
			else
			{
				return string.Format("{0:00}:{1:00}", timeToFinish.Minutes, timeToFinish.Seconds);
			}

		}

		internal int ToInt()
		{
			return Mathf.RoundToInt(floatDelta - Time.realtimeSinceStartup);
		}
	}

	public class DeltaTimeConverter : JsonConverter
	{
		public DeltaTimeConverter()
		{
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Writes the remaining seconds rather than the stored target, so reading the value
			// back re-anchors it to the reader's clock.
			writer.WriteValue(((DeltaTime)value).ToInt());
		}
		
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// A string that does not parse as an int, and any token that is neither a string nor
			// an integer, falls through to null.
			if (reader.TokenType == JsonToken.String){
				//I have to do this for server compaibility reasons...
				int parsedNumber = 0;
				string readString = (string)reader.Value;
				bool success = int.TryParse(readString, out parsedNumber);

				if(success) {
					return new DeltaTime(parsedNumber);
				}
			} else if (reader.TokenType == JsonToken.Integer) {
				return new DeltaTime(Convert.ToInt32(reader.Value)); 
			}
			return null;
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(DeltaTime) == objectType;
		}
	}
}
