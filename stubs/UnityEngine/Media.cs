// Stand-in for the Unity engine (not rebuilt): rendering, sound, animation, particles, physics
// and cameras only hold the values set on them; nothing is drawn, played or simulated.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { public int width, height; public FilterMode filterMode; public TextureWrapMode wrapMode; }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
		public Texture2D(int w, int h, TextureFormat f, bool mip) : this(w, h) { }
		/// <summary>
		/// Coordinates outside the texture are always clamped to the nearest edge pixel, whatever
		/// wrapMode holds. Unity repeats them when the wrap mode is Repeat.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public void ReadPixels(Rect r, int x, int y) { }
		public void Apply() { }
		/// <summary>
		/// Returns an empty array in this stub, where Unity returns the pixels encoded as PNG
		/// bytes.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
		/// <summary>
		/// Any non-empty array counts as success without being decoded, so width, height and pixels
		/// stay as they were. Unity decodes the image and resizes the texture to match it.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}
	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int w, int h, int depth) { width = w; height = h; }
		public void Create() { }
		public void Release() { }
	}
	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t, rect = r }; }
	}
	public class Shader : Object
	{
		public static Dictionary<string, object> globals = new Dictionary<string, object>();
		/// <summary>
		/// Any name gives a new shader here. Unity returns null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void SetGlobalColor(string n, Color c) { globals[n] = c; }
		public static void SetGlobalFloat(string n, float f) { globals[n] = f; }
		public static void SetGlobalVector(string n, Vector4 v) { globals[n] = v; }
		public static void SetGlobalTexture(string n, Texture t) { globals[n] = t; }
		public static void SetGlobalMatrix(string n, Matrix4x4 m) { globals[n] = m; }
		public static int PropertyToID(string n) { return n.GetHashCode(); }
	}
	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public int renderQueue;
		public Material(Shader s) { shader = s; }
		public Material(Material m) { shader = m.shader; color = m.color; mainTexture = m.mainTexture; mainTextureOffset = m.mainTextureOffset; mainTextureScale = m.mainTextureScale; props = new Dictionary<string, object>(m.props); }
		public void SetColor(string n, Color c) { props[n] = c; if (n == "_Color") color = c; }
		public Color GetColor(string n) { object v; return props.TryGetValue(n, out v) ? (Color)v : n == "_Color" ? color : Color.white; }
		public void SetFloat(string n, float f) { props[n] = f; }
		public float GetFloat(string n) { object v; return props.TryGetValue(n, out v) ? (float)v : 0; }
		public void SetVector(string n, Vector4 f) { props[n] = f; }
		public Vector4 GetVector(string n) { object v; return props.TryGetValue(n, out v) ? (Vector4)v : Vector4.zero; }
		public void SetTexture(string n, Texture t) { props[n] = t; if (n == "_MainTex") mainTexture = t; }
		public Texture GetTexture(string n) { object v; return props.TryGetValue(n, out v) ? (Texture)v : n == "_MainTex" ? mainTexture : null; }
		public void SetTextureOffset(string n, Vector2 o) { if (n == "_MainTex") mainTextureOffset = o; props[n + "_ST_o"] = o; }
		public Vector2 GetTextureOffset(string n) { object v; return props.TryGetValue(n + "_ST_o", out v) ? (Vector2)v : n == "_MainTex" ? mainTextureOffset : Vector2.zero; }
		public void SetTextureScale(string n, Vector2 o) { if (n == "_MainTex") mainTextureScale = o; }
		/// <summary>
		/// Always true here. Unity returns false for a name that the material's shader does not
		/// define.
		/// </summary>
		public bool HasProperty(string n) { return true; }
		public void SetPass(int p) { }
	}
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public int vertexCount { get { return vertices.Length; } }
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		/// <summary>
		/// Normals and bounds are never computed in this stub, so both keep whatever was assigned
		/// to them. Unity recomputes them from the vertices and triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void MarkDynamic() { }
		public void Optimize() { }
		public void SetTriangles(int[] t, int sub) { triangles = t; }
	}
	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 c, Vector3 s) { center = c; size = s; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}
	public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }
	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;
		public Material[] sharedMaterials = new Material[0];
		internal override void on_clone() { if (_material != null) _material = new Material(_material); }
		public Material material { get { if (_material == null) _material = new Material((Shader)null); return _material; } set { _material = value; } }
		/// <summary>
		/// Both properties return the same instance here. In Unity, reading material copies the
		/// shared material for this renderer alone, while sharedMaterial is the asset that other
		/// renderers may also use.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return sharedMaterials.Length > 0 ? sharedMaterials : new Material[] { material }; } set { sharedMaterials = value; if (value.Length > 0) _material = value[0]; } }
		public bool isVisible = true;
		public int sortingOrder;
		public Bounds bounds;
		public bool castShadows, receiveShadows;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class LineRenderer : Renderer { public void SetPosition(int i, Vector3 p) { } public void SetVertexCount(int n) { } }
	public class TrailRenderer : Renderer { public float time; }
	public class ParticleRenderer : Renderer { }
	public class TextMesh : Component { public string text = ""; public Color color = Color.white; public int fontSize; }
	public class Font : Object { }

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public static List<Camera> allCameras = new List<Camera>();
		public static Camera main { get { foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.CompareTag("MainCamera")) return c; return null; } }
		public static Camera current { get { return main; } }
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth, aspect = 16f / 9f;
		public bool orthographic;
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } set { } }
		public void Render() { }
		public void ResetProjectionMatrix() { }
		// A perspective projection of world points onto the screen, and back.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			// This is always a perspective projection from fieldOfView and aspect. orthographic,
			// rect and the clip planes have no effect here, though Unity takes them into account.
			Vector3 l = transform.InverseTransformPoint(p);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (l.z == 0 ? 1e-5f : l.z);
			return new Vector3((l.x / (h * aspect) * 0.5f + 0.5f) * Screen.width, (l.y / h * 0.5f + 0.5f) * Screen.height, l.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * s.z;
			return transform.TransformPoint(new Vector3((s.x / Screen.width - 0.5f) * 2 * h * aspect, (s.y / Screen.height - 0.5f) * 2 * h, s.z));
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
		public Ray ScreenPointToRay(Vector3 s) { Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1)); return new Ray(transform.position, far - transform.position); }
	}
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 o, Vector3 d) { origin = o; direction = d.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}
	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor, ambientLight;
		public static float fogDensity, fogStartDistance, fogEndDistance;
		public static FogMode fogMode;
		public static Material skybox;
	}
	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
	public static class QualitySettings { public static int vSyncCount, antiAliasing; public static int GetQualityLevel() { return 0; } public static void SetQualityLevel(int l) { } }
	public static class Graphics { public static void Blit(Texture s, RenderTexture d) { } public static void Blit(Texture s, RenderTexture d, Material m) { } }
	public class Light : Behaviour { public Color color; public float intensity, range; }
	public class Projector : Behaviour { public Material material; public float orthographicSize; }
	public static class GL
	{
		public static void Clear(bool depth, bool color, Color c) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void LoadPixelMatrix() { }
	}
	public class Flare : Object { }
	public class Skybox : Behaviour { public Material material; }

	public class AudioClip : Object { public float length; public int samples, frequency = 44100, channels = 1; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time, spatialBlend, panStereo, minDistance = 1, maxDistance = 500;
		public bool loop, mute, playOnAwake;
		bool playing;
		/// <summary>
		/// Once Play has set it, this stays true until Stop or Pause, because no time passes in
		/// this stub. Unity turns it false when a clip that does not loop reaches its end.
		/// </summary>
		public bool isPlaying { get { return playing; } }
		public List<AudioClip> one_shots = new List<AudioClip>();
		public void Play() { playing = clip != null; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip c) { one_shots.Add(c); }
		public void PlayOneShot(AudioClip c, float v) { one_shots.Add(c); }
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
	}
	public class AudioListener : Behaviour { public static float volume = 1; public static bool pause; }

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers, PlayNow = 2 }
	public enum AnimationBlendMode { Blend, Additive }
	public class AnimationClip : Object
	{
		public float length = 1, frameRate = 30;
		public WrapMode wrapMode;
		public bool legacy = true;
		public void SampleAnimation(GameObject go, float time) { }
		public void AddEvent(AnimationEvent e) { }
	}
	public class AnimationEvent { public float time; public string functionName, stringParameter; public float floatParameter; public int intParameter; }
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time, speed = 1, weight, normalizedTime;
		public bool enabled;
		public float length { get { return clip != null ? clip.length : 0; } }
		public WrapMode wrapMode;
		public int layer;
		public AnimationBlendMode blendMode;
		public float normalizedSpeed;
		public void AddMixingTransform(Transform t) { }
		public void AddMixingTransform(Transform t, bool recursive) { }
	}
	// Animation keeps its clips and which one plays; time does not run.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true, animatePhysics;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;
		internal override void on_clone()
		{
			Dictionary<string, AnimationState> copy = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> kv in states) copy[kv.Key] = new AnimationState { name = kv.Key, clip = kv.Value.clip, wrapMode = kv.Value.wrapMode, speed = kv.Value.speed };
			states = copy;
		}
		public AnimationState this[string name]
		{
			// A name with no state yet gets a new state without a clip, which is stored and
			// returned. Unity returns null for such a name.
			get { AnimationState s; if (!states.TryGetValue(name, out s)) { s = new AnimationState { name = name }; states[name] = s; } return s; }
		}
		public bool isPlaying { get { return playing != null; } }
		public bool IsPlaying(string name) { return playing == name; }
		/// <summary>
		/// Always returns true. With no clip it sets playing to an empty string, so isPlaying reads
		/// true; Unity returns false when there is nothing to play.
		/// </summary>
		public bool Play() { playing = clip != null ? clip.name : ""; return true; }
		public bool Play(string name) { playing = name; this[name].enabled = true; return true; }
		public bool Play(string name, PlayMode mode) { return Play(name); }
		public bool Play(PlayMode mode) { return Play(); }
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fade) { Play(name); }
		public void CrossFade(string name, float fade, PlayMode mode) { Play(name); }
		public AnimationState CrossFadeQueued(string name) { Play(name); return this[name]; }
		public AnimationState CrossFadeQueued(string name, float fade, QueueMode q) { Play(name); return this[name]; }
		public AnimationState PlayQueued(string name) { Play(name); return this[name]; }
		public AnimationState PlayQueued(string name, QueueMode q) { Play(name); return this[name]; }
		public void Blend(string name) { }
		public void Blend(string name, float w) { }
		public void Blend(string name, float w, float t) { }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
		public void Rewind() { }
		public void Rewind(string name) { }
		public void Sample() { }
		public void AddClip(AnimationClip c, string name) { this[name].clip = c; }
		public void RemoveClip(string name) { states.Remove(name); }
		public AnimationClip GetClip(string name) { AnimationState s; return states.TryGetValue(name, out s) ? s.clip : null; }
		public int GetClipCount() { return states.Count; }
		public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
	}
	public class RuntimeAnimatorController : Object { }
	public class Animator : Behaviour
	{
		public float speed = 1;
		public bool applyRootMotion;
		public RuntimeAnimatorController runtimeAnimatorController;
		public string playing;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void Play(string state) { playing = state; }
		public void Play(string state, int layer) { playing = state; }
		public void Play(string state, int layer, float t) { playing = state; }
		public void CrossFade(string state, float t) { playing = state; }
		public void SetTrigger(string n) { parameters[n] = true; }
		public void ResetTrigger(string n) { parameters.Remove(n); }
		public void SetBool(string n, bool v) { parameters[n] = v; }
		public bool GetBool(string n) { object v; return parameters.TryGetValue(n, out v) && (bool)v; }
		public void SetFloat(string n, float v) { parameters[n] = v; }
		public float GetFloat(string n) { object v; return parameters.TryGetValue(n, out v) ? (float)v : 0; }
		public void SetInteger(string n, int v) { parameters[n] = v; }
		public int GetInteger(string n) { object v; return parameters.TryGetValue(n, out v) ? (int)v : 0; }
		public void Rebind() { }
		public void Update(float dt) { }
		public static int StringToHash(string name) { int h = 17; foreach (char c in name) h = h * 31 + c; return h; }
		// The state that the last Play named; its full path is taken on the base layer.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			// nameHash is the engine's old name of the full path hash.
			string s = playing ?? "";
			int full = StringToHash(s.Contains(".") ? s : "Base Layer." + s);
			return new AnimatorStateInfo { nameHash = full, fullPathHash = full };
		}
	}
	public struct AnimatorStateInfo
	{
		public int nameHash, fullPathHash;
		public float normalizedTime, length;
		public bool IsName(string n) { return Animator.StringToHash(n) == nameHash || Animator.StringToHash(n) == fullPathHash; }
	}
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public WrapMode preWrapMode, postWrapMode;
		public AnimationCurve() { keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public int length { get { return keys.Length; } }
		// Linear between the keys.
		public float Evaluate(float t)
		{
			// Key tangents, preWrapMode and postWrapMode are all ignored, and times outside the
			// keys hold the end value. Unity interpolates along the tangents and applies the wrap
			// modes.
			if (keys == null || keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time) { Keyframe a = keys[i - 1], b = keys[i]; return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time); }
			return keys[keys.Length - 1].value;
		}
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) { return Linear(t0, v0, t1, v1); }
	}
	public struct Keyframe { public float time, value, inTangent, outTangent; public Keyframe(float t, float v) { time = t; value = v; inTangent = outTangent = 0; } }

	public class ParticleSystem : Component
	{
		public bool isPlaying, loop = true, playOnAwake = true;
		public float startSize = 1, startSpeed = 1, startLifetime = 1, emissionRate = 10, duration = 1, playbackSpeed = 1;
		public Color startColor = Color.white;
		public int particleCount, maxParticles = 1000;
		public bool enableEmission = true;
		public void Play() { isPlaying = true; }
		public void Play(bool children) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool children) { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		public void Emit(int n) { particleCount += n; }
		public void Simulate(float t) { }
	}
	public class ParticleEmitter : Component { public bool emit; public float minSize, maxSize, minEnergy, maxEnergy; public void ClearParticles() { } public void Emit() { } public void Emit(int n) { } }

	// Physics: colliders and controllers hold their values; nothing collides by itself, the host
	// calls OnCollisionEnter or OnControllerColliderHit where a test needs a hit.
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
		/// <summary>
		/// Always a unit box centred on the transform position, whatever the collider's size or
		/// scale. Unity returns the world-space box that encloses the collider.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
		public bool Raycast(Ray ray, out RaycastHit hit, float dist)
		{
			hit = new RaycastHit();
			foreach (RaycastHit h in Physics.RaycastAll(ray, dist)) if (h.collider == this) { hit = h; return true; }
			return false;
		}
	}
	public class SphereCollider : Collider { public float radius = 0.5f; public Vector3 center; }
	public class BoxCollider : Collider { public Vector3 size = Vector3.one, center; public Vector3 extents { get { return size * 0.5f; } set { size = value * 2; } } }
	public class CapsuleCollider : Collider { public float radius = 0.5f, height = 2; public Vector3 center; }
	public class MeshCollider : Collider { public Mesh sharedMesh; public bool convex; }
	public class CharacterController : Collider
	{
		public float height = 2, radius = 0.5f, slopeLimit = 45, stepOffset = 0.3f, skinWidth = 0.08f;
		public Vector3 center, velocity;
		public bool isGrounded;
		public CollisionFlags collisionFlags;
		public bool detectCollisions = true;
		public CollisionFlags Move(Vector3 motion) { transform.position += motion; velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero; return CollisionFlags.None; }
		/// <summary>
		/// Moves by the full speed, including its y part, and adds no gravity. Unity ignores the y
		/// part of speed and applies gravity itself.
		/// </summary>
		public bool SimpleMove(Vector3 speed) { transform.position += speed * Time.deltaTime; return isGrounded; }
	}
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public enum ForceMode { Force, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true, detectCollisions = true;
		public float mass = 1, drag, angularDrag;
		public void AddForce(Vector3 f) { velocity += f / mass; }
		/// <summary>
		/// The mode is ignored, so every force changes velocity at once by f / mass with no time
		/// step. In Unity only Impulse changes velocity that way.
		/// </summary>
		public void AddForce(Vector3 f, ForceMode m) { velocity += f / mass; }
		public void AddTorque(Vector3 t) { angularVelocity += t; }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void Sleep() { }
		public void WakeUp() { }
	}
	public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider, otherCollider; }
	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
	}
	public class ControllerColliderHit
	{
		public CharacterController controller;
		public Collider collider;
		public Vector3 point, normal, moveDirection;
		public float moveLength;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		// Ray casts against the enabled colliders as spheres of their scale.
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, Mathf.Infinity); }
		public static RaycastHit[] RaycastAll(Ray ray, float dist) { return RaycastAll(ray.origin, ray.direction, dist); }
		public static RaycastHit[] RaycastAll(Ray ray, float dist, int mask) { return RaycastAll(ray.origin, ray.direction, dist); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 dir, float dist)
		{
			List<RaycastHit> r = new List<RaycastHit>();
			dir = dir.normalized;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled) continue;
				Vector3 p = c.transform.position;
				float rad = 0.5f * Mathf.Max(c.transform.lossyScale.x, c.transform.lossyScale.y);
				if (c is SphereCollider) rad *= ((SphereCollider)c).radius * 2;
				float t = Vector3.Dot(p - origin, dir);
				if (t < 0 || t > dist) continue;
				if ((origin + dir * t - p).magnitude <= rad) r.Add(new RaycastHit { point = origin + dir * t, distance = t, collider = c });
			}
			return r.ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float dist)
		{
			hit = new RaycastHit();
			RaycastHit[] all = RaycastAll(ray, dist);
			foreach (RaycastHit h in all) if (hit.collider == null || h.distance < hit.distance) hit = h;
			return all.Length > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float dist, int mask) { return Raycast(ray, out hit, dist); }
		public static void IgnoreCollision(Collider a, Collider b) { }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }
		public static void IgnoreLayerCollision(int a, int b, bool ignore) { }
	}
	/// <summary>
	/// Any name gives layer 0 here, and GetMask always gives -1, which means all layers. Unity's
	/// NameToLayer returns -1 for a name with no layer.
	/// </summary>
	public struct LayerMask { public int value; public static int NameToLayer(string n) { return 0; } public static int GetMask(params string[] n) { return -1; } public static implicit operator int(LayerMask m) { return m.value; } }

	public static class Handheld { public static void Vibrate() { } public static void PlayFullScreenMovie(string path) { } }
	public class WWW : IDisposable
	{
		/// <summary>
		/// No request is made: isDone is true from the start, error is set, and text and bytes stay
		/// empty. Unity downloads from url.
		/// </summary>
		public string url, text = "", error = "offline";
		public bool isDone = true;
		public byte[] bytes = new byte[0];
		public Texture2D texture;
		public WWW(string url) { this.url = url; }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public void Dispose() { }
	}
}
