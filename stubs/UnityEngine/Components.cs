// Stand-in for the Unity engine's built-in components and assets: renderers, meshes, materials,
// cameras (real projection maths), audio, particles, animation, line renderers and text meshes.
// They hold the values set on them; nothing is drawn or heard. Timed ones (audio, animation)
// stop playing once their length has passed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader in this stub, unlike Unity, where Shader.Find returns null
		/// when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material() { shader = Shader.Find("Diffuse"); }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; mainTexture = source.mainTexture; colors = new Dictionary<string, Color>(source.colors); offsets = new Dictionary<string, Vector2>(source.offsets); }

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || colors.ContainsKey(name); }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetTextureOffset(string name, Vector2 o) { offsets[name] = o; }
		public Vector2 GetTextureOffset(string name) { Vector2 o; return offsets.TryGetValue(name, out o) ? o : Vector2.zero; }
	}

	public class Mesh : Object
	{
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];

		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
				return;
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices)
				b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;

		public Mesh sharedMesh { get { return shared ?? (shared = new Mesh()); } set { shared = value; } }
		public Mesh mesh { get { return sharedMesh; } set { shared = value; } }
	}

	public class Renderer : Component
	{
		Material[] shared = { new Material() };
		bool instanced;

		public bool enabled { get; set; } = true;
		public bool isVisible { get; set; } = true;
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; } }
		public Material[] sharedMaterials { get { return shared; } set { shared = value; } }
		public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }

		public Material material
		{
			get { return materials.Length > 0 ? shared[0] : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					shared = Array.ConvertAll(shared, m => m != null ? new Material(m) : null);
					instanced = true;
				}
				return shared;
			}
			set { shared = value; }
		}

		// The mesh's bounds (a unit box without a mesh) placed by the transform.
		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				Bounds local = mf != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				return Physics.WorldBounds(transform, local.center, local.size);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Color backgroundColor { get; set; }

		public float pixelWidth { get { return rect.width * Screen.width; } }
		public float pixelHeight { get { return rect.height * Screen.height; } }
		public float aspect { get { return pixelHeight > 0 ? pixelWidth / pixelHeight : 1; } }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		// Half extents of the view at one unit of distance (perspective) or absolute (orthographic).
		Vector2 HalfExtents
		{
			get
			{
				float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				return new Vector2(h * aspect, h);
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3((p.x - rect.x * Screen.width) / pixelWidth, (p.y - rect.y * Screen.height) / pixelHeight, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth + rect.x * Screen.width, v.y * pixelHeight + rect.y * Screen.height, v.z); }

		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector2 e = HalfExtents;
			float nx = v.x * 2 - 1, ny = v.y * 2 - 1;
			if (orthographic)
				return new Ray(transform.TransformPoint(new Vector3(nx * e.x, ny * e.y, nearClipPlane)), transform.forward);
			Vector3 dir = transform.TransformDirection(new Vector3(nx * e.x, ny * e.y, 1));
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			Vector2 e = HalfExtents;
			float d = orthographic ? 1 : l.z;
			if (Math.Abs(d) < 1e-9f)
				d = 1e-9f;
			return new Vector3((l.x / (d * e.x) + 1) * 0.5f, (l.y / (d * e.y) + 1) * 0.5f, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 e = HalfExtents;
			float d = orthographic ? 1 : v.z;
			return transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * e.x * d, (v.y * 2 - 1) * e.y * d, v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world) { return ViewportToScreenPoint(WorldToViewportPoint(world)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
	}

	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1;
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float startedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerVolume { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public float minDistance { get; set; } = 1;
		public float maxDistance { get; set; } = 500;
		public AudioClip lastOneShot { get; private set; }

		public float time { get { return playing ? Time.realtimeSinceStartup - startedAt : 0; } set { startedAt = Time.realtimeSinceStartup - value; } }

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && time >= clip.length)
					playing = false;
				return playing;
			}
		}

		public void Play()
		{
			playing = true;
			startedAt = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; }
		/// <summary>
		/// Pause does the same as Stop in this stub: time reads 0 afterwards and nothing of the
		/// playback position is kept, unlike Unity, where a paused source keeps its time so that
		/// playback can resume from there.
		/// </summary>
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; }
		public int particleCount { get; private set; }
		public int emitted { get; private set; }

		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		public void Clear(bool withChildren) { particleCount = 0; }
		/// <summary>
		/// The body is empty in this stub, so the particle count and play state stay as they were,
		/// unlike Unity, which advances the particle simulation by the given time.
		/// </summary>
		public void Simulate(float t) { }
		public void Emit(int count) { emitted += count; particleCount += count; }
	}

	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public bool emit { get; set; }
		public int particleCount { get; private set; }

		public void Emit() { particleCount++; }
		public void ClearParticles() { particleCount = 0; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1;
	}

	[Serializable]
	public class AnimationState
	{
		internal float startedAt = -1;
		public string name { get; internal set; }
		public float length { get; set; }
		public float speed { get; set; } = 1;
		public float time { get { return startedAt < 0 ? 0 : Time.time - startedAt; } set { startedAt = Time.time - value; } }
	}

	public class Animation : Behaviour
	{
		// Not read-only, so that a copy made by Instantiate keeps the clips.
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState current;

		public AnimationClip clip { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
					states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public void AddClip(AnimationClip clip, string newName) { this[newName].length = clip.length; }

		public bool isPlaying { get { return current != null && current.time < current.length; } }
		public bool IsPlaying(string name) { return current != null && current.name == name && isPlaying; }

		public bool Play() { return clip != null ? Play(clip.name) : false; }

		public bool Play(string animation)
		{
			current = this[animation];
			current.startedAt = Time.time;
			return true;
		}

		/// <summary>
		/// The named state starts at once in this stub, unlike Unity, which fades it in over a fade
		/// length while fading out the others.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void Stop() { current = null; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public string currentState { get; private set; }

		public void Play(string stateName) { currentState = stateName; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		/// <summary>
		/// A trigger stays true here until SetBool overwrites it, since the stub has no
		/// transitions, unlike Unity, which resets a trigger once a transition consumes it.
		/// </summary>
		public void SetTrigger(string name) { parameters[name] = true; }
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions { get; private set; } = { Vector3.zero, Vector3.forward };
		public Color startColor { get; private set; }
		public Color endColor { get; private set; }
		public float startWidth { get; private set; }
		public float endWidth { get; private set; }

		public void SetVertexCount(int count) { Vector3[] p = positions; Array.Resize(ref p, count); positions = p; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public TextAnchor anchor { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// The stub only runs the type's constructor, unlike Unity, which also sends Awake and
		/// OnEnable to a newly created ScriptableObject.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}
}
