/*
 * Turns MoodChanged messages into short-lived smiley sprites over the affected cell. Awake
 * subscribes to the bus and builds a table from transition keys to sprite names. Each mood change
 * is turned into a key and looked up, and a hit spawns a smiley. Update then ages every live
 * smiley and destroys it once its lifetime runs out. ParkSwitchedMessage turns spawning on or off
 * as a whole.
 */
namespace GalsaNia.Quatatia.Modules.Moods
{
	using System.Collections.Generic;
	
	using UnityEngine;

	using Core.Messages;
	using Core.Service;

	using GalsaNia.Quatatia.Park;
	
	public class SmileyManager : MonoBehaviour 
	{
		private IMessageBus _messageBus;
		/// <summary>
		/// Keys come from GetHappynessTransitionName. Only the six single-step transitions set up
		/// in Awake have an entry.
		/// </summary>
		private Dictionary<string, string> _spriteNames = new Dictionary<string, string>();
		/// <summary>
		/// Starts true. After the first park switch it follows IsOwn, so mood changes produce
		/// smileys only while the player is in their own park.
		/// </summary>
		private bool _showChanges = true;


        public GameObject SmileyPrefab;

		public string HAPPY_to_VERY_HAPPY = "up_mood01";
		public string NEUTRAL_to_HAPPY = "up_mood02";
		public string SAD_to_NEUTRAL = "up_mood03";

		public string VERY_HAPPY_to_HAPPY = "down_mood02";
		public string HAPPY_to_NEUTRAL = "down_mood03";
		public string NEUTRAL_to_SAD = "down_mood04";

		public Camera GameCam;
		public Camera UICam;

		public float lifetime;

		private List<SmileyBehaviour> _smileys = new List<SmileyBehaviour>();
		
		private void Awake()
		{
			IServiceLocator s = ServiceLocator.Instance;
			_messageBus = s.GetService<IMessageBus>();
			_messageBus.Subscribe<MoodChanged>(OnMoodChanged);
			_messageBus.Subscribe<ParkSwitchedMessage>(OnParkSwitched);
			// The public sprite-name fields are read once, here, after Unity has applied their
			// inspector values. Changing them later has no effect on the table.
			_spriteNames[GetHappynessTransitionName(Happyness.HAPPY, Happyness.VERY_HAPPY)] = HAPPY_to_VERY_HAPPY;
			_spriteNames[GetHappynessTransitionName(Happyness.NEUTRAL, Happyness.HAPPY)] = NEUTRAL_to_HAPPY;
			_spriteNames[GetHappynessTransitionName(Happyness.SAD, Happyness.NEUTRAL)] = SAD_to_NEUTRAL;
			
			_spriteNames[GetHappynessTransitionName(Happyness.VERY_HAPPY, Happyness.HAPPY)] = VERY_HAPPY_to_HAPPY;
			_spriteNames[GetHappynessTransitionName(Happyness.HAPPY, Happyness.NEUTRAL)] = HAPPY_to_NEUTRAL;
			_spriteNames[GetHappynessTransitionName(Happyness.NEUTRAL, Happyness.SAD)] = NEUTRAL_to_SAD;
		}

		void Update()
		{
            if(_smileys.Count > 0)
            {
                float difference = Time.deltaTime;

                // Smileys are only destroyed inside the loop. Removing them from the list during
                // the foreach would invalidate the enumerator, so removal waits for the RemoveAll
                // below.
                foreach(SmileyBehaviour beh in _smileys)
                {
                    beh.lifetime -= difference;
                    if(beh.lifetime <= 0)
                    {
                        NGUITools.Destroy(beh.gameObject);
                    }
                }

                // Drops every entry whose lifetime reached zero, which is the same set destroyed
                // in the loop above.
                _smileys.RemoveAll(each => each.lifetime <= 0);
            }
        }
		
		private void OnParkSwitched(ParkSwitchedMessage m)
		{
			_showChanges = m.IsOwn;
		}
		
		private void OnMoodChanged(MoodChanged moodChanged)
		{
			if(_showChanges == false) {
				return;
			}
			
			string spriteName = SelectSpriteName(moodChanged.oldMood, moodChanged.newMood);
			if(spriteName != null)
			{
				SpawnSmiley(spriteName, moodChanged.location);
			}
		}
		
		private string SelectSpriteName(Happyness from, Happyness to)
		{
			string key = GetHappynessTransitionName(from, to);
			if(_spriteNames.ContainsKey(key))
			{
				return _spriteNames[key];
			}
			// Transitions with no entry, such as SAD to HAPPY (skipping a step) or an unchanged
			// mood, get null, and no smiley is spawned.
			return null;
		}
		
		private string GetHappynessTransitionName(Happyness from, Happyness to)
		{
			// Enum ToString gives the member name, so HAPPY to VERY_HAPPY yields
			// "HAPPY_to_VERY_HAPPY".
			return from.ToString() + "_to_" + to.ToString();   
		}
		
		private void SpawnSmiley(string spriteName, GalsaNia.Core.Game.Cell location)
		{
			// The prefab instance becomes a child of this manager's object. The chosen sprite name
			// goes to the first UISprite found under it.
			GameObject go = NGUITools.AddChild(this.gameObject, this.SmileyPrefab);

			go.GetComponentInChildren<UISprite>().spriteName = spriteName;
			// The behaviour is added at runtime. It gets this manager's cameras and lifetime, then
			// joins the list that Update ages.
			SmileyBehaviour beh = go.AddComponent<SmileyBehaviour>();
			beh.GameCam = GameCam;
			beh.UICam = UICam;
            beh.cell = location;
            beh.lifetime = lifetime;

			_smileys.Add(beh);
		}
	}
}
