// Stand-in for the Unity engine: objects, their components and the scene that holds them.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Object {
		public string name;

		/// <summary>
		/// Copies a GameObject with its components and their field values, as the engine copies a
		/// prefab: the copy gets a Transform of its own at that place and a Material of its own.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.tag = source.tag;
			copy.SetActive(source.activeSelf);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components) {
				if (!(component is Transform)) {
					copy.components.Add(component.CopyTo(copy));
				}
			}
			return copy;
		}

		public static void DestroyImmediate (Object obj) {
			GameObject.scene.Remove((GameObject)obj);
		}

		/// <summary>
		/// The object stays when Application.LoadLevel clears the level.
		/// </summary>
		public static void DontDestroyOnLoad (Object target) {
			((GameObject)target).keptOnLoad = true;
		}
	}

	public sealed class GameObject : Object {
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool keptOnLoad;

		public string tag = "Untagged";
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public GameObject (string name) {
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		/// <summary>
		/// Unity runs a new script's Awake and OnEnable at once on an active object. This stub runs
		/// nothing here; Engine.Step gives the script its Start on the next frame.
		/// </summary>
		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () where T : Component {
			foreach (Component component in components) {
				if (component is T) {
					return (T)component;
				}
			}
			return null;
		}

		/// <summary>
		/// Only sets the flag. Unity also calls OnEnable or OnDisable on the object's scripts,
		/// which this stub never does.
		/// </summary>
		public void SetActive (bool value) {
			activeSelf = value;
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return scene.Find(go => go.activeSelf && go.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T>();
		}

		internal virtual Component CopyTo (GameObject target) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = target;
			return copy;
		}
	}

	public class MonoBehaviour : Component {
		public static void print (object message) {
			Console.WriteLine(message);
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public void Rotate (Vector3 eulerAngles) {
			rotation = rotation * Quaternion.Euler(eulerAngles);
		}

		public void LookAt (Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			float pitch = -(float)Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z));
			float yaw = (float)Math.Atan2(d.x, d.z);
			eulerAngles = new Vector3(pitch, yaw, 0) * Mathf.Rad2Deg;
		}
	}
}
