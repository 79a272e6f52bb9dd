// Stand-in for UnityEngine's render-side components (Camera, Renderer, SpriteRenderer, ParticleSystem, Animation,
// AudioSource, Collider, TextMesh ...): plain components that keep the values set on them; nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				Camera[] cameras = Object.FindObjectsOfType<Camera>();
				// Falls back to any enabled camera when none is tagged MainCamera, and takes a
				// tagged camera even when it is disabled, unlike Unity, which gives only an
				// enabled tagged camera or null.
				return Array.Find(cameras, c => c.tag == "MainCamera") ?? Array.Find(cameras, c => c.enabled);
			}
		}
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public RenderTexture targetTexture { get; set; }
		public Color backgroundColor { get; set; }
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;

		public void Render()
		{
		}

		/// <summary>
		/// Both give the point back unchanged, unlike Unity, which projects it through the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) => p;
		public Vector3 ScreenToWorldPoint(Vector3 p) => p;

		/// <summary>
		/// The camera looks on the park's ground along its view (straight down while it is not turned
		/// down), one screen unit a world unit: screen point (x, y) is the ray, from 100 units high,
		/// that meets the ground in the middle of park cell x,y, at (x + 0.5, 0, -y - 0.5).
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 view = transform.forward.y < 0f ? transform.forward : Vector3.down;
			return new Ray(new Vector3(p.x + 0.5f, 0f, -p.y - 0.5f) - view * (100f / -view.y), view);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		public virtual Material material { get => sharedMaterial; set => sharedMaterial = value; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;
		public float startDelay { get; set; }
		public float startSize { get; set; } = 1f;
		public float duration { get; set; } = 5f;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Play(bool withChildren) => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Clear()
		{
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }

		public void SampleAnimation(GameObject go, float time)
		{
		}
	}

	public class Animation : Behaviour
	{
		string _playing;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public bool isPlaying => _playing != null;

		public bool Play() => Play(clip?.name ?? "");

		public bool Play(string animation)
		{
			_playing = animation;
			return true;
		}

		public bool IsPlaying(string name) => _playing == name;

		public void Stop() => _playing = null;

		public void Rewind()
		{
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Stays playing until Stop or Pause, unlike Unity, where a clip that does not loop stops
		/// by itself when it ends; PlayOneShot below does nothing.
		/// </summary>
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}
}
