/*
 * Response to a building zone expansion purchase. It adds the park data returned by the server to
 * the shared payment result fields.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Payment {
	public class ExpandBuildingZoneResponse : PaymentResponse
	{
		private VOPark _data;

		public VOPark data
		{
			set
			{
				try {
					_data = value;
					
				} catch (System.Exception e) {
					Debug.Log (e.InnerException+"   ");         
				}
				
			}
			
			get
			{
				return _data;
			}
		}
	}
}
