// Stand-in for the engine's API, written for the scripts in src/: scene objects and their
// components, with only the members they (or the example, when it builds a scene) call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		/// <summary>A destroyed GameObject leaves the scene at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject g) g.destroyed = true;
		}
	}

	public sealed class GameObject : Object
	{
		/// <summary>The objects of the loaded scene, in the order they were made.</summary>
		internal static readonly List<GameObject> scene = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool destroyed;

		public string tag { get; set; } = "Untagged";
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value) { active = value; }

		public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>Calls the named method, private ones too, on every script of this object.</summary>
		public void SendMessage(string methodName)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (Component c in components.ToArray())
			{
				MethodInfo m = c is MonoBehaviour ? c.GetType().GetMethod(methodName, flags, Type.EmptyTypes) : null;
				m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}

		public static GameObject Find(string name) { return scene.Find(g => g.active && g.name == name); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Camera camera { get { return gameObject.GetComponent<Camera>(); } }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component
	{
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		/// <summary>No parents here, so the local rotation is the rotation.</summary>
		public Quaternion localRotation { get { return rotation; } set { rotation = value; } }

		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

		public void Rotate(Vector3 eulers, Space relativeTo) { rotation = Quaternion.Product(Quaternion.Euler(eulers), rotation); }
	}

	/// <summary>A box centred on its transform, sized by its scale.</summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Material
	{
		public Color color { get; set; }
	}

	public class Renderer : Component
	{
		public Material material { get; } = new Material();
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		/// <summary>The camera on the object tagged "MainCamera".</summary>
		public static Camera main
		{
			get { return GameObject.scene.Find(g => g.active && g.tag == "MainCamera")?.GetComponent<Camera>(); }
		}

		/// <summary>A top-down orthographic view, 100 pixels a unit, centred on the camera.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 c = transform.position;
			Vector3 origin = new Vector3(c.x + (position.x - Screen.width / 2) / 100, c.y, c.z + (position.y - Screen.height / 2) / 100);
			return new Ray(origin, new Vector3(0, -1, 0));
		}
	}

	public struct Ray
	{
		internal Vector3 origin, direction;

		internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>The nearest enabled collider of an active object that the ray meets within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			foreach (GameObject g in GameObject.scene)
			{
				Collider c = g.collider;
				if (!g.active || c == null || !c.enabled) continue;
				Vector3 min = g.transform.position - g.transform.localScale * 0.5f;
				Vector3 max = g.transform.position + g.transform.localScale * 0.5f;
				float near = 0, far = best;
				if (Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
				    && Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
				    && Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)
				    && (hitInfo.collider == null || near < best))
				{
					best = near;
					hitInfo.point = ray.origin + ray.direction * near;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}

		/// <summary>Narrows [near, far] to where the ray is between min and max on one axis.</summary>
		static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(direction) < 1e-9f) return origin >= min && origin <= max;
			float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}
}
