// Stand-in for the Unity engine: colliders, physics raycasts, Rigidbody, Camera and the plain state-holding components and assets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// Distance along the ray to the box, tested in the box's local space; -1 when missed or when the ray starts inside.
		internal float Intersect(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float ci = i == 0 ? center.x : i == 1 ? center.y : center.z, hi = Math.Abs(i == 0 ? size.x : i == 1 ? size.y : size.z) / 2;
				if (Math.Abs(di) < 1e-9f) { if (oi < ci - hi || oi > ci + hi) return -1; continue; }
				float t1 = (ci - hi - oi) / di, t2 = (ci + hi - oi) / di;
				near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far && near >= 0 ? near : -1;
		}
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool hit = false;
			foreach (GameObject g in Engine.SceneObjects)
			{
				if ((layerMask & (1 << g.layer)) == 0 || !g.activeInHierarchy) continue;
				// Only BoxColliders are tested here; Unity's raycast hits every kind of collider.
				foreach (BoxCollider box in g.GetComponents<BoxCollider>())
				{
					if (!box.enabled) continue;
					float t = box.Intersect(ray);
					if (t >= 0 && t <= best) { best = t; hit = true; hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = box }; }
				}
			}
			return hit;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		/// <summary>
		/// No mass is applied here, so force changes velocity as if the mass were 1; Unity divides
		/// by the body's mass.
		/// </summary>
		public void AddForce(Vector3 force) { if (!isKinematic) velocity = velocity + force * Time.fixedDeltaTime; }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = position - explosionPosition;
			if (d.magnitude <= explosionRadius) AddForce(d.normalized * (explosionForce * (1 - d.magnitude / explosionRadius)));
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f;
		public Color backgroundColor;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				Camera[] all = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
				// When no enabled camera is tagged MainCamera, this stub falls back to any enabled
				// camera; Unity returns null.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
			Quaternion r = transform.rotation;
			if (orthographic)
				return new Ray(transform.position + r * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane), r * Vector3.forward);
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			Vector3 d = r * new Vector3(nx * tan * aspect, ny * tan, 1);
			return new Ray(transform.position + d * nearClipPlane, d);
		}
	}

	public class Light : Behaviour { }
	public class Animator : Behaviour { }

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		/// <summary>
		/// Both properties share one instance here; in Unity, material makes a copy of the shared
		/// material for this renderer.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { mat = value; } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		public Vector2 mainTextureOffset;
	}

	public class Shader : Object { }
	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
	public class AudioClip : Object { public float length; }
	public class TextAsset : Object { public string text { get; private set; } public TextAsset(string text) { this.text = text; } }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true, loop;
		public float time;
		/// <summary>
		/// Nothing plays and time does not advance, unlike Unity.
		/// </summary>
		public void Play() { }
		public void Stop() { time = 0; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { }
	}

	public class AnimationState { public string name; public float length = 1, speed = 1, time; }

	public class Animation : Behaviour
	{
		[NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationState this[string name]
		{
			get { AnimationState s; if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name }; return s; }
		}
		public bool Play(string animation) { this[animation].time = 0; return true; }
		public void CrossFade(string animation) { Play(animation); }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		/// <summary>
		/// Keys are joined by straight lines here, unlike Unity, which interpolates with the keys'
		/// tangents.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
			return keys[keys.Length - 1].value;
		}
	}
}
