// Engine stand-in: audio, renderer, material, texture, animation, particle, line, trail, camera and
// GUI-texture parts. Nothing is heard or drawn; each part holds its state (clip playing and for how
// long, material offsets, line positions) so the game's scripts and the host can read it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class AudioClip : Object {
		public float length = 1f;
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, playOnAwake = true, mute;
		float startedAt = -1f;
		/// <summary>The last clip played as a one-shot, and the names of all played so far.</summary>
		public AudioClip LastOneShot;
		public List<string> Played = new List<string>();

		public bool isPlaying { get { return clip != null && startedAt >= 0f && (loop || Time.time - startedAt < clip.length / Mathf.Max(pitch, 0.01f)); } }
		public float time { get { return startedAt < 0 ? 0f : Time.time - startedAt; } }
		public void Play() { startedAt = Time.time; if (clip != null) Played.Add(clip.name); }
		public void Play(ulong delay) { Play(); }
		public void Stop() { startedAt = -1f; }
		/// <summary>
		/// Pausing here forgets the start time, so time drops to 0 and a later Play starts over;
		/// Unity's Pause keeps the playback position and resumes from it.
		/// </summary>
		public void Pause() { startedAt = -1f; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { LastOneShot = clip; if (clip != null) Played.Add(clip.name); }
	}

	public class AudioListener : Behaviour {
		public static float volume = 1f;
		public static bool pause;
	}

	public class Texture : Object {
		public int width, height;
	}
	public class Texture2D : Texture {
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = pixels[(y + j) * width + x + i];
			return block;
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) {
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
		}
		public void Apply() { }
	}

	public class Shader : Object { }
	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		public Material() { }
		/// <summary>
		/// Only name, color, texture and shader are copied, so texture offsets and scales fall back
		/// to their defaults; Unity's copy constructor copies every property of the source
		/// material.
		/// </summary>
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
		public Vector2 GetTextureOffset(string property) { Vector2 v; return offsets.TryGetValue(property, out v) ? v : new Vector2(0, 0); }
		public void SetTextureScale(string property, Vector2 scale) { scales[property] = scale; }
		public Vector2 GetTextureScale(string property) { Vector2 v; return scales.TryGetValue(property, out v) ? v : new Vector2(1, 1); }
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		public Material sharedMaterial;
		bool instanced;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>As in the engine: the first read makes this renderer's own copy of the shared material.</summary>
		public Material material {
			get {
				if (!instanced) { sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial); instanced = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}
		/// <summary>
		/// Visible here only means enabled and active in the hierarchy; Unity's isVisible is true
		/// only while some camera actually renders the object.
		/// </summary>
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class LineRenderer : Renderer {
		public Vector3[] Positions = new Vector3[2];
		public bool useWorldSpace = true;
		public void SetPosition(int index, Vector3 position) { Positions[index] = position; }
		public void SetVertexCount(int count) { System.Array.Resize(ref Positions, count); }
		/// <summary>
		/// The widths are ignored in this stub; Unity sets the line's start and end width.
		/// </summary>
		public void SetWidth(float start, float end) { }
	}
	public class TrailRenderer : Renderer { public float time = 1f, startWidth, endWidth; }

	public class ParticleSystem : Component {
		public bool playOnAwake = true, loop;
		public float duration = 1f, startLifetime = 1f;
		public bool enableEmission = true;
		float playedAt = -1f;
		public int Emitted;
		public bool isPlaying { get { return playedAt >= 0f && (loop || Time.time - playedAt < duration + startLifetime); } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { playedAt = Time.time; }
		public void Stop() { playedAt = -1f; }
		public void Clear() { }
		public void Emit(int count) { Emitted += count; playedAt = Time.time; }
		public bool IsAlive(bool withChildren) { return isPlaying; }
	}

	public class AnimationClip : Object { public float length = 1f; public WrapMode wrapMode; }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public class AnimationState { public string name; public float speed = 1f, time, weight; public bool enabled; public AnimationClip clip; }

	public class Animation : Behaviour, System.Collections.IEnumerable {
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public List<AnimationClip> Clips = new List<AnimationClip>();
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		/// <summary>The clip last played or faded to.</summary>
		public string Current;
		public AnimationState this[string name] {
			get {
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name, clip = Clips.Concat(new[] { clip }).FirstOrDefault(c => c != null && c.name == name) };
				return s;
			}
		}
		public bool isPlaying { get { return Current != null; } }
		public bool Play() { return Play(clip != null ? clip.name : null); }
		/// <summary>
		/// Any non-null name succeeds here, even with no matching clip, where Unity returns false
		/// for an unknown animation; and only Stop ends playback, whereas Unity's isPlaying turns
		/// false once a non-looping clip finishes.
		/// </summary>
		public bool Play(string name) { Current = name; return name != null; }
		public void CrossFade(string name) { Current = name; }
		public void CrossFade(string name, float fadeLength) { Current = name; }
		public void Stop() { Current = null; }
		public bool IsPlaying(string name) { return Current == name; }
		public System.Collections.IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main {
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}
	}
	public class Light : Behaviour { public float intensity = 1f; public Color color = Color.white; }
	public class GUITexture : Behaviour { public Texture texture; public Rect pixelInset; public Color color; }
	public class GUIText : Behaviour { public string text; }
	public class MeshFilter : Component { public Mesh mesh, sharedMesh; }
	public class Mesh : Object { }
}
