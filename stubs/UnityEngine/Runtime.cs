// Stand-in for the Unity engine: time, saved settings, input, the screen, level loading and the
// frame step that runs the scripts. The host sets the input and calls Engine.Step.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
	}

	/// <summary>
	/// Kept for the life of the process; a missing key reads 0.
	/// </summary>
	public static class PlayerPrefs {
		internal static Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt (string key) {
			int value;
			return values.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt (string key, int value) {
			values[key] = value;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape, Menu, Home }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>
	/// The host sets what the device reports; a key pressed through Engine.PressKey is down for one
	/// frame.
	/// </summary>
	public static class Input {
		// A phone lying flat, face up.
		public static Vector3 acceleration = new Vector3(0, 0, -1);
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Length; } }

		public static bool GetKey (KeyCode key) {
			return keysDown.Contains(key);
		}

		public static bool GetKeyDown (KeyCode key) {
			return keysDown.Contains(key);
		}
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Application {
		internal static int levelToLoad = -1;

		/// <summary>
		/// The level loads at the end of the frame: see Engine.levelLoaded.
		/// </summary>
		public static void LoadLevel (int index) {
			levelToLoad = index;
		}
	}

	public static class Handheld {
		public static void Vibrate () {
			Console.WriteLine("[vibrate]");
		}
	}

	/// <summary>
	/// The engine's part of running scripts, called by the host: frames, app pauses and level
	/// loads.
	/// </summary>
	public static class Engine {
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<GameObject> overlapping = new HashSet<GameObject>();

		/// <summary>
		/// Called with the level number once Application.LoadLevel has cleared the level's objects.
		/// </summary>
		public static Action<int> levelLoaded;

		/// <summary>
		/// One frame: Start where due, FixedUpdate once per fixed step, the trigger check, then
		/// Update; a requested level loads at its end.
		/// </summary>
		public static void Step (float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Send(null);
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time) {
				Time.fixedTime += Time.fixedDeltaTime;
				Send("FixedUpdate");
			}
			CheckTriggers();
			Send("Update");
			Input.keysDown.Clear();

			int level = Application.levelToLoad;
			if (level >= 0) {
				Application.levelToLoad = -1;
				GameObject.scene.RemoveAll(go => !go.keptOnLoad);
				overlapping.Clear();
				if (levelLoaded != null) {
					levelLoaded(level);
				}
			}
		}

		public static void PressKey (KeyCode key) {
			Input.keysDown.Add(key);
		}

		/// <summary>
		/// The app went to the background (true) or came back (false).
		/// </summary>
		public static void ApplicationPause (bool paused) {
			Send("OnApplicationPause", paused);
		}

		/// <summary>
		/// Empties the scene and forgets time, input and saved settings, as a fresh start of the
		/// app, with the same random draws each time.
		/// </summary>
		public static void Reset () {
			GameObject.scene.Clear();
			started.Clear();
			overlapping.Clear();
			PlayerPrefs.values.Clear();
			Input.keysDown.Clear();
			Input.acceleration = new Vector3(0, 0, -1);
			Input.touches = new Touch[0];
			Input.mousePosition = new Vector3(0, 0, 0);
			Application.levelToLoad = -1;
			Random.seed = 1;
			Time.time = 0;
			Time.fixedTime = 0;
			Time.fixedDeltaTime = 0.02f;
		}

		/// <summary>
		/// Sends a message to every script on an active object, after its Start if that has not
		/// run; null only starts them.
		/// </summary>
		static void Send (string message, params object[] args) {
			foreach (GameObject go in GameObject.scene.ToArray()) {
				SendTo(go, message, args);
			}
		}

		static void SendTo (GameObject go, string message, params object[] args) {
			foreach (Component component in go.components.ToArray()) {
				MonoBehaviour script = component as MonoBehaviour;
				// An object deactivated or destroyed earlier in the frame gets nothing more.
				if (script == null || !go.activeSelf || !GameObject.scene.Contains(go)) {
					continue;
				}
				if (started.Add(script)) {
					Call(script, "Start");
				}
				if (message != null) {
					Call(script, message, args);
				}
			}
		}

		/// <summary>
		/// Message methods are found by name, public or private, with or without their parameters.
		/// </summary>
		static void Call (MonoBehaviour script, string message, params object[] args) {
			MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) {
				return;
			}
			try {
				method.Invoke(script, method.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>
		/// OnTriggerEnter goes to an object when a body (an object with a Rigidbody) comes to overlap
		/// it, each taken as a box of its scale around its position.
		/// </summary>
		static void CheckTriggers () {
			GameObject[] objects = GameObject.scene.ToArray();
			foreach (GameObject body in objects) {
				if (!body.activeSelf || body.GetComponent<Rigidbody>() == null) {
					continue;
				}
				foreach (GameObject other in objects) {
					if (other == body || !other.activeSelf) {
						continue;
					}
					if (!Overlap(body.transform, other.transform)) {
						overlapping.Remove(other);
					} else if (overlapping.Add(other)) {
						SendTo(other, "OnTriggerEnter");
					}
				}
			}
		}

		static bool Overlap (Transform a, Transform b) {
			Vector3 d = a.position - b.position;
			Vector3 reach = (a.localScale + b.localScale) * 0.5f;
			return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
		}
	}
}
