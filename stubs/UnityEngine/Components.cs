// Stands in for the engine's built-in components and assets. Nothing is drawn or heard:
// Animation and AudioSource track what plays for the clip's length in game time, the rest keep
// the values they are given (Renderer, Material, TextMesh, GUITexture, Camera, ParticleSystem).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend, Additive }
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return (object)exists != null; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal AnimationClip mClip;
		internal bool mEnabled;
		double mStart;
		float mTime, mSpeed = 1f;
		public string name { get; internal set; }
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public AnimationClip clip { get { return mClip; } }
		public float length { get { return mClip.length; } }
		public bool loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; } }
		public float speed
		{
			get { return mSpeed; }
			set { mTime = time; mStart = Time.sTime; mSpeed = value; }
		}
		public float time
		{
			get { return mEnabled ? mTime + (float)(Time.sTime - mStart) * mSpeed : mTime; }
			set { mTime = value; mStart = Time.sTime; }
		}
		// A state plays while enabled; one that does not loop stops at the clip's end.
		public bool enabled
		{
			get
			{
				if (mEnabled && !loops && (mSpeed >= 0 ? time >= length : time <= 0))
					enabled = false;
				return mEnabled;
			}
			set
			{
				if (value == mEnabled)
					return;
				mTime = time;
				mStart = Time.sTime;
				mEnabled = value;
			}
		}
		/// <summary>
		/// This does nothing here, unlike Unity, which limits the state to that transform and its
		/// children.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		List<AnimationClip> clips = new List<AnimationClip>();
		Dictionary<string, AnimationState> mStates;
		List<KeyValuePair<string, double>> mQueue = new List<KeyValuePair<string, double>>();

		Dictionary<string, AnimationState> States()
		{
			if (mStates == null)
			{
				mStates = new Dictionary<string, AnimationState>();
				foreach (AnimationClip c in clips)
					AddClip(c, c.name);
				if (clip != null && !mStates.ContainsKey(clip.name))
					AddClip(clip, clip.name);
			}
			// Queued states start when the ones before them end.
			while (mQueue.Count > 0 && mQueue[0].Value <= Time.sTime)
			{
				KeyValuePair<string, double> q = mQueue[0];
				mQueue.RemoveAt(0);
				PlayNow(q.Key);
				mStates[q.Key].time = (float)(Time.sTime - q.Value);
			}
			return mStates;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (mStates == null)
				States();
			if (!clips.Contains(clip))
				clips.Add(clip);
			mStates[newName] = new AnimationState { name = newName, mClip = clip, weight = 1f, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode };
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				return States().TryGetValue(name, out s) ? s : null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States().Values)
					if (s.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			mQueue.Clear();
			return PlayNow(animation);
		}
		bool PlayNow(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in mStates.Values)
				if (s != state && s.layer == state.layer)
				{
					s.enabled = false;
					s.time = 0;
				}
			state.time = 0;
			state.weight = 1f;
			state.enabled = true;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// The fade length is ignored and the clip plays at once, unlike Unity, which blends over
		/// fadeLength.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return null;
			double start = Time.sTime;
			foreach (AnimationState s in mStates.Values)
				if (s.enabled && !s.loops && s.speed > 0)
					start = Math.Max(start, Time.sTime + (s.length - s.time) / s.speed);
			mQueue.Add(new KeyValuePair<string, double>(animation, start));
			States();
			return state;
		}
		/// <summary>
		/// The fade length is ignored here, unlike Unity, which fades the queued clip in over it.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }

		public void Stop()
		{
			mQueue.Clear();
			foreach (AnimationState s in States().Values)
			{
				s.enabled = false;
				s.time = 0;
			}
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(States().Values).GetEnumerator(); }

		internal override void OnLive()
		{
			if (playAutomatically && enabled && clip != null)
				Play();
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public bool mute;
		public float volume = 1f;
		double mEnd = -1;

		public bool isPlaying { get { return mEnd > Time.sTime || (mEnd >= 0 && loop); } }
		/// <summary>
		/// This stays at the value last set and does not advance while playing, unlike Unity, where
		/// it reports the playback position.
		/// </summary>
		public float time { get; set; }
		public void Play()
		{
			mEnd = clip == null ? -1 : Time.sTime + clip.length - time;
		}
		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null)
				mEnd = Math.Max(mEnd, Time.sTime + clip.length);
		}
		public void Stop()
		{
			mEnd = -1;
			time = 0;
		}

		internal override void OnLive()
		{
			if (playOnAwake && enabled && clip != null)
				Play();
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		object mOwnMaterial;

		// Like the engine, the first use of material gives this renderer its own copy.
		public Material material
		{
			get
			{
				if (mOwnMaterial == null && sharedMaterial != null)
				{
					sharedMaterial = new Material(sharedMaterial);
					mOwnMaterial = sharedMaterial;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				mOwnMaterial = value;
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class LineRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		Dictionary<string, Vector2> mOffsets = new Dictionary<string, Vector2>();
		Dictionary<string, float> mFloats = new Dictionary<string, float>();

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mOffsets = new Dictionary<string, Vector2>(source.mOffsets);
			mFloats = new Dictionary<string, float>(source.mFloats);
		}
		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			mOffsets.TryGetValue(propertyName, out v);
			return v;
		}
		public void SetTextureOffset(string propertyName, Vector2 offset) { mOffsets[propertyName] = offset; }
		public void SetFloat(string propertyName, float value) { mFloats[propertyName] = value; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
		public void Release() { }
	}

	public class Font : Object
	{
		public Material material = new Material();
	}

	public class GUISkin : Object
	{
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Font font;
	}

	public sealed class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public Texture texture;
	}

	public sealed class GUIText : Behaviour
	{
		public string text = "";
	}

	public sealed class Camera : Behaviour
	{
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		public float depth;

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.tag == "MainCamera")
						return c;
				return null;
			}
		}
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> found = new List<Camera>();
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled)
						found.Add(c);
				return found.ToArray();
			}
		}
		public void Render() { }
	}

	public sealed class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop;
		public bool playOnAwake = true;
		double mStart = -1;

		public bool isStopped { get { return mStart < 0 || (!loop && Time.sTime >= mStart + duration); } }
		public bool isPlaying { get { return !isStopped; } }
		public bool IsAlive() { return !isStopped; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { mStart = Time.sTime; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { mStart = -1; }
		public void Clear() { }

		internal override void OnLive()
		{
			if (playOnAwake)
				Play();
		}
	}
}
