/*
 * Entity module that makes a GameObject pulse. One linear iTween grows its scale by Magnitude over
 * Duration, and a second tween, delayed by Duration, returns it to the rest scale. A static
 * counter rises in the constructor and falls in the finalizer.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Utils;
using UnityEngine;

namespace GalsaNia.Quatatia.Park.Simulation
{
	public class GameEntityWobbleModule : IGameEntityModule
	{
		private GameEntity _owner;

		private Vector3 _originalScale;

		public static int InstanceCount;

		public Vector3 Magnitude { get; set; }

		public float Duration { get; set; }

		public GameEntity Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				_owner = value;
			}
		}

		public GameEntityWobbleModule(Vector3 magnitude, float duration = 0.1f)
		{
			Magnitude = magnitude;
			Duration = duration;
			InstanceCount++;
		}

		~GameEntityWobbleModule()
		{
			InstanceCount--;
		}

		public void Play(GameObject gameObject)
		{
			// Caching the first scale seen stops repeated plays from compounding growth that is
			// still mid-tween.
			if (_originalScale == Vector3.zero)
			{
				_originalScale = gameObject.transform.localScale;
			}
			Vector3 targetScale = _originalScale + Magnitude;
			iTween.ScaleTo(gameObject, iTween.Hash("time", Duration, "scale", targetScale, "easeType", "linear"));
			iTween.ScaleTo(gameObject, iTween.Hash("time", Duration, "delay", Duration, "scale", _originalScale, "easeType", "linear"));
		}
	}
}
