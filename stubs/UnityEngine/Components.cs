// Stand-in for the Unity engine: the built-in components and assets the scripts use. Nothing is
// drawn or heard: what would be heard goes to the console.
using System;
using System.Globalization;

namespace UnityEngine {

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool mute;

		public void Play () {
			string how = mute ? " (muted)" : volume < 1 ? string.Format(CultureInfo.InvariantCulture, " at volume {0}", volume) : "";
			Console.WriteLine("[sound] " + clip.name + how);
		}
	}

	public class Light : Component {
	}

	public class Material : Object {
		public Color color;
	}

	public class Renderer : Component {
		public Material material = new Material();
		public bool enabled = true;

		internal override Component CopyTo (GameObject target) {
			Renderer copy = (Renderer)base.CopyTo(target);
			copy.material = new Material { color = material.color };
			return copy;
		}
	}

	public class Rigidbody : Component {
		public bool useGravity;
	}

	public class Canvas : Component {
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text = "";
	}

	public class Button : Component {
	}

	public class Image : Component {
	}
}
