/*
 * Holds the state of one animal instance in the park and reads it from JSON with a hand-written
 * converter. VOAnimal stores its template link, enclosure ids, three need levels, growth dates,
 * gender and name, and the converter also fills the id, cell and flipped values set on it. Its
 * constructor binds three adapters that expose food, fun and care through the shared INeedData
 * property CurrentNeed, reading and writing straight through to the animal's fields.
 * VOAnimalConverter walks the tokens of a single object, accepts numbers sent either as JSON
 * numbers or as quoted text, and assigns each known property through the normal setters. Side
 * effects such as the adult date offset therefore also apply while loading.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.ValueObjects
{
    /// <summary>
    /// Keeps no copy of the need: CurrentNeed reads and writes current_food on the wrapped animal,
    /// so a change made through either side is seen by the other at once. The animal is also handed
    /// to StubData.
    /// </summary>
    public class FoodData : StubData, INeedData
	{
		VOAnimal _deco;
		
		public FoodData(VOAnimal deco) : base( deco )
		{
			_deco = deco;
		}
				
		public float CurrentNeed {
			get{
				return _deco.current_food;
			}
			set{
				_deco.current_food = value;
			}
		}
	}

	/// <summary>
	/// Same pass-through pattern as FoodData, bound to current_fun.
	/// </summary>
	public class FunData : StubData, INeedData
	{
		VOAnimal _deco;
		
		public FunData(VOAnimal deco) : base (deco)
		{
			_deco = deco;
		}
				
		public float CurrentNeed {
			get{
				return _deco.current_fun;
			}
			set{
				_deco.current_fun = value;
			}
		}
	}
	
	/// <summary>
	/// Same pass-through pattern, bound to current_care.
	/// </summary>
	public class CareData : StubData, INeedData
	{
		VOAnimal _deco;
		
		public CareData(VOAnimal deco)  : base (deco)
		{
			_deco = deco;
		}
		
		public float CurrentNeed {
			get{
				return _deco.current_care;
			}
			set{
				_deco.current_care = value;
			}
		}
	}
	
	/// <summary>
	/// The attribute makes Json.NET deserialize this type through VOAnimalConverter instead of its
	/// default property mapping.
	/// </summary>
	[JsonConverter(typeof(VOAnimalConverter))]
    public class VOAnimal : VOParkObject, IBabyData
	{
        public int animal_id { get; set; }

        public int? enclosure_instance_id { get; set; }

        public float current_food { get; set; }
        public float current_care { get; set; }
        public float current_fun { get; set; }

        [JsonProperty("adult_date")]
        public DateTime? AdultDate { get; set; }  //YYYY-MM-DD hh:mm:ss

        /// <summary>
        /// Backing value for adult_date_delta; it holds the received delta already shifted by the
        /// startup time at the moment it was set.
        /// </summary>
        int? deltaTime;
        public int? adult_date_delta
        {
            get
            {
                return deltaTime;
            }
            set
            {
                // Adds the whole seconds since app start to the delta. For example, setting 3600
                // at 120.7 s stores 3600 + 120 = 3720, and the getter then returns 3720, not 3600.
                // Null stays null, and each new assignment is shifted again.
                deltaTime = value.HasValue ? value + (int)Time.realtimeSinceStartup : (int?)null;
            }
        }

        public DateTime? born { get; set; }

        AnimalGender _gender;

        /// <summary>
        /// Write-only entry for the server's gender text. The assignment goes through
        /// AnimalGender's implicit string conversion, which throws InvalidCastException for any
        /// text other than the registered names.
        /// </summary>
        [JsonProperty("gender")]
        public string gender_server
        {
            set
            {
                _gender = value;
            }
        }

        public string name { get; set; }

        public int? enclosure_building_instance_id { get; set; }

        /// <summary>
        /// The template id of an animal is its animal_id, not its instance id.
        /// </summary>
        public override int TemplateId
        {
            get
            {
                return animal_id;
            }
        }

        public INeedData FoodData { get; private set; }
		public INeedData CareData { get; private set; }
		public INeedData FunData { get; private set; }

		/// <summary>
		/// Each adapter is bound to this instance, and the setters are private, so FoodData,
		/// FunData and CareData stay tied to the same object for its lifetime.
		/// </summary>
		public VOAnimal ()
		{
			FoodData = new FoodData	(this);
			FunData  = new FunData	(this);
			CareData = new CareData	(this);
		}
	
		public AnimalGender Gender { get { return _gender; } set { _gender = value; } }
	}

    public class VOAnimalConverter : JsonCreationConverter<VOAnimal>
    {
        /// <summary>
        /// Returns an empty animal without reading the JObject; ReadJson below creates its own
        /// instance and does not call this method.
        /// </summary>
        protected override VOAnimal Create(Type objectType, Newtonsoft.Json.Linq.JObject jObject)
        {
            return new VOAnimal();
        }

        // Custom deserialize - converter otherwise tryes to get it as from JSON object
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Each call reads one object and returns a new VOAnimal, ignoring existingValue and
            // the serializer. Unknown property names and JSON nulls are skipped, so those fields
            // keep their default values.
            var data = new VOAnimal();

            // Holds the most recent property name; every value token that follows is matched
            // against it until the next name replaces it.
            var propertyName = string.Empty;

            // Json.NET calls ReadJson with the reader on the object's StartObject, so the first
            // Read moves onto the first property name.
            while (reader.Read())
            {
                // StartObject, EndObject and JSON null carry no Value and are passed over here, so
                // a null leaves its field unchanged.
                if (reader.Value != null)
                {
                    if (reader.TokenType == JsonToken.PropertyName)
                    {
                        propertyName = reader.Value.ToString();
                    }

                    // Numbers may arrive quoted as strings; the parsing here uses the invariant
                    // culture and throws on text that is not a number.
                    if(reader.TokenType == JsonToken.String)
                    {
                        if (propertyName == "id")
                        {
                            data.id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "cell_x")
                        {
                            data.cell_x = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "cell_y")
                        {
                            data.cell_y = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "flipped")
                        {
                            // Only the exact text "1" counts as true; "0", "true" or any other
                            // text sets false.
                            data.flipped = reader.Value.ToString() == "1";
                        }  
                        else if (propertyName == "animal_id")
                        {
                            data.animal_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "enclosure_instance_id")
                        {
                            data.enclosure_instance_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "current_food")
                        {
                            data.current_food = float.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture);
                        }
                        else if (propertyName == "current_care")
                        {
                            data.current_care = float.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture);
                        }
                        else if (propertyName == "current_fun")
                        {
                            data.current_fun = float.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture);
                        }
                        else if (propertyName == "adult_date")
                        {
                            data.AdultDate = DateTime.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "adult_date_delta")
                        {
                            // Goes through the property setter, so the parsed delta is shifted by
                            // the current realtimeSinceStartup while it is loaded.
                            data.adult_date_delta = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "born")
                        {
                            data.born = DateTime.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "gender")
                        {
                            // Assigns through gender_server, so an unknown gender text makes the
                            // whole deserialization throw InvalidCastException.
                            data.gender_server = reader.Value.ToString();
                        }
                        else if (propertyName == "name")
                        {
                            data.name = reader.Value.ToString();
                        }
                        else if (propertyName == "enclosure_building_instance_id")
                        {
                            data.enclosure_building_instance_id = int.Parse(reader.Value.ToString());
                        }                        
                    }
                    else if (reader.TokenType == JsonToken.Integer)
                    {
                        // Integer tokens carry a boxed 64-bit value. Going through ToString and
                        // int.Parse throws OverflowException for values outside the int range.
                        // Gender and name are read only from string tokens.
                        if (propertyName == "id")
                        {
                            data.id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "cell_x")
                        {
                            data.cell_x = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "cell_y")
                        {
                            data.cell_y = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "flipped")
                        {
                            // Integer 1 sets true; 0 or any other number sets false.
                            data.flipped = reader.Value.ToString() == "1";
                        }
                        else if (propertyName == "animal_id")
                        {
                            data.animal_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "enclosure_instance_id")
                        {
                            data.enclosure_instance_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "current_food")
                        {
                            // Convert.ToSingle turns the whole number into a float, e.g. 80
                            // becomes 80f.
                            data.current_food = Convert.ToSingle(reader.Value);
                        }
                        else if (propertyName == "current_care")
                        {
                            data.current_care = Convert.ToSingle(reader.Value);
                        }
                        else if (propertyName == "current_fun")
                        {
                            data.current_fun = Convert.ToSingle(reader.Value);
                        }
                        else if (propertyName == "adult_date")
                        {
                            data.AdultDate = DateTime.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "adult_date_delta")
                        {
                            data.adult_date_delta = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "born")
                        {
                            data.born = DateTime.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "enclosure_building_instance_id")
                        {
                            data.enclosure_building_instance_id = int.Parse(reader.Value.ToString());
                        }
                    }
                    else if (reader.TokenType == JsonToken.Float)
                    {
                        // Float tokens are accepted only for the three need values; a fractional
                        // id or cell value is ignored and its field keeps its previous value.
                        if (propertyName == "current_food")
                        {
                            data.current_food = float.Parse(reader.Value.ToString());
                        }
                        if (propertyName == "current_care")
                        {
                            data.current_care = float.Parse(reader.Value.ToString());
                        }
                        if (propertyName == "current_fun")
                        {
                            data.current_fun = float.Parse(reader.Value.ToString());
                        }
                    }
                    else if (reader.TokenType == JsonToken.Boolean)
                    {
                        // A JSON true or false is also accepted for flipped, alongside the "1"
                        // text and the integer form.
                        if (propertyName == "flipped")
                        {
                            data.flipped = bool.Parse(reader.Value.ToString());
                        }
                    }    
                }

                // Reading stops at the first EndObject, which closes this animal's object while
                // its values are flat; the reader is left on that token for the caller.
                if (reader.TokenType == JsonToken.EndObject)
                {
                    break;
                }
            }
            return data;
        }
    }
}
