// The game level (level 2) built in code, as its scene would hold it, with every field the
// scripts read wired. Art and sounds are blank placeholders with names.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds every object and component that Build wires, so Host can read and press them. Host
/// replaces its instance with a fresh one each time level 2 loads.
/// </summary>
public class GameScene {

	// One clip for each index the scripts play.
	static readonly string[] clipNames = {
		"start", "powerup 1", "powerup 2 autopilot", "powerup 3 double score", "powerup 4", "powerup 5",
		"powerup 6 top speed", "top speed", "new highscore", "highscore passed", "1000m", "2000m", "3000m",
		"4000m", "5000m", "recalibrated", "no new highscore", "tick", "crash"
	};
	// The holes of the wall prefabs, in lanes.
	static readonly int[,] holes = { { 0, 0 }, { -1, 1 }, { 2, -2 }, { 1, 0 }, { -2, -1 }, { 0, 2 } };
	// The crates: the mystery crate, then the ids and durations other crates carry.
	static readonly int[] crateIds = { 0, 2, 3, 6 };
	/// <summary>
	/// Read index by index with crateIds, so both arrays must keep the same length: Crate 3 gets
	/// duration 5. Build sizes the crates by crateIds alone, so a shorter array here would throw
	/// IndexOutOfRangeException.
	/// </summary>
	static readonly int[] crateDurations = { 0, 3, 5, 5 };

	public GameObject cube;
	public GameObject mainCamera;
	public GameObject music;
	public GameObject deathMenu;
	public Canvas gameCanvas;
	public Canvas pauseCanvas;
	public MapSpawner spawner;
	public MovementScript movement;
	public PowerupManager powerupManager;
	public ContainerManager tunnel;
	public PauseMenu pauseMenu;
	public DeathManager deathManager;

	/// <summary>
	/// Makes a full new set of objects on each call. Host calls it once at start and again after
	/// Engine.Step has removed every object not kept on load.
	/// </summary>
	public static GameScene Build () {
		GameScene s = new GameScene();

		// The music object is made once and kept across level loads.
		s.music = GameObject.FindGameObjectWithTag("Audio");
		// Finds only an active object with the Audio tag. After a reload the kept music object is
		// reused, so a second one is not made.
		if (s.music == null) {
			s.music = Make("Music", "Audio", new Vector3(0, 0, 0));
			s.music.AddComponent<AudioSource>().clip = new AudioClip { name = "music" };
			s.music.AddComponent<MusicPlayer>();
		}

		s.mainCamera = Make("Main Camera", "MainCamera", new Vector3(0, 0, -5));
		s.mainCamera.AddComponent<AudioSource>();
		AudioManager audioManager = s.mainCamera.AddComponent<AudioManager>();
		audioManager.audioClips = new AudioClip[clipNames.Length];
		for (int i = 0; i < clipNames.Length; i++) {
			// Names carry the index, so index 17 gives "clip 17 (tick)".
			audioManager.audioClips[i] = new AudioClip { name = "clip " + i + " (" + clipNames[i] + ")" };
		}

		s.gameCanvas = Make("Game Canvas", "Untagged", new Vector3(0, 0, 0)).AddComponent<Canvas>();
		s.pauseCanvas = Make("Pause Canvas", "Untagged", new Vector3(0, 0, 0)).AddComponent<Canvas>();
		// Starts hidden; Host reads this flag to decide which buttons are showing and which menu
		// Status reports.
		s.pauseCanvas.gameObject.SetActive(false);

		s.cube = Make("Cube", "Player", new Vector3(0, 0, 0));
		s.cube.AddComponent<Renderer>();
		// The Rigidbody makes the cube the only body that Engine's trigger check tests against
		// every other active object.
		s.cube.AddComponent<Rigidbody>();
		s.spawner = s.cube.AddComponent<MapSpawner>();
		s.movement = s.cube.AddComponent<MovementScript>();
		s.powerupManager = s.cube.AddComponent<PowerupManager>();

		s.pauseMenu = Make("Pause Menu", "Untagged", new Vector3(0, 0, 0)).AddComponent<PauseMenu>();
		s.pauseMenu.pauseCanvas = s.pauseCanvas;
		s.pauseMenu.gameCanvas = s.gameCanvas;
		s.pauseMenu.muteText = Make<Text>("Mute Label", true);
		s.pauseMenu.controlText = Make<Text>("Control Label", true);
		s.pauseMenu.movementObject = s.cube;

		s.movement.pauseMenuObject = s.pauseMenu;
		s.movement.recalibrateButton = Make<Button>("Recalibrate Button", true);

		s.tunnel = Make("Tunnel", "Untagged", new Vector3(0, 0, 0)).AddComponent<ContainerManager>();
		s.tunnel.playerObject = s.cube.transform;
		// Six segments, 30 long on z, centred at z 0, 30 … 150, so each spans its centre ±15.
		s.tunnel.containers = new GameObject[6];
		for (int i = 0; i < s.tunnel.containers.Length; i++) {
			s.tunnel.containers[i] = Make("Tunnel Segment " + i, "Untagged", new Vector3(0, 0, i * 30));
			s.tunnel.containers[i].transform.localScale = new Vector3(6, 6, 30);
			s.tunnel.containers[i].AddComponent<Renderer>();
		}
		// Placed at the centre of the last segment, z 150.
		s.tunnel.EndWall = Make("End Wall", "Untagged", s.tunnel.containers[5].transform.position);

		s.deathMenu = Make("Death Menu", "Untagged", new Vector3(0, 0, 0));
		s.deathManager = s.deathMenu.AddComponent<DeathManager>();
		// These labels and the replay button start inactive, and the menu itself is hidden below.
		// Status lists only the labels that are active.
		s.deathManager.distance = Make<Text>("Distance Label", false);
		s.deathManager.bonus = Make<Text>("Bonus Label", false);
		s.deathManager.total = Make<Text>("Total Label", false);
		s.deathManager.highscore = Make<Text>("Highscore Label", false);
		s.deathManager.replay = Make<Button>("Replay Button", false);
		s.deathMenu.SetActive(false);

		MapSpawner spawner = s.spawner;
		spawner.checkPointStep = 20;
		// The first checkpoint is set to the same value as the step.
		spawner.nextCheckPoint = 20;
		spawner.scoreText = Make<Text>("Score Label", true);
		spawner.speedText = Make<Text>("Speed Label", true);
		spawner.speedBarIndicator = Make<Image>("Speed Needle", true);
		spawner.gameMenu = s.gameCanvas.gameObject;
		spawner.contMgr = s.tunnel;
		spawner.pauseMenuObject = s.pauseMenu;
		spawner.DeathMenu = s.deathMenu;
		spawner.powerupLight = Make<Light>("Powerup Light", true);
		spawner.wallColours = new Color[] { new Color(0.9f, 0.2f, 0.2f, 1), new Color(0.2f, 0.8f, 0.3f, 1), new Color(0.2f, 0.4f, 0.9f, 1), new Color(0.9f, 0.8f, 0.2f, 1) };

		// Prefabs lie far behind the track, where nothing meets them.
		spawner.Obstacles = new GameObject[holes.GetLength(0)];
		for (int i = 0; i < spawner.Obstacles.Length; i++) {
			// Wall i gets row i of holes, so Wall 2 has hole x 2, y -2. Every wall is 6 by 6 by
			// 0.2.
			GameObject wall = Make("Wall " + i, "Untagged", new Vector3(0, 0, -1000));
			wall.transform.localScale = new Vector3(6, 6, 0.2f);
			wall.AddComponent<Renderer>();
			ObstacleStorage storage = wall.AddComponent<ObstacleStorage>();
			storage.holeX = holes[i, 0];
			storage.holeY = holes[i, 1];
			spawner.Obstacles[i] = wall;
		}

		spawner.powerups = new GameObject[crateIds.Length];
		for (int i = 0; i < crateIds.Length; i++) {
			// Named by crate id, so the last one is "Crate 6". Crates start at z -100, behind the
			// cube's start at z 0.
			GameObject crate = Make("Crate " + crateIds[i], "Untagged", new Vector3(0, 0, -100));
			crate.AddComponent<Renderer>();
			CrateCollision collision = crate.AddComponent<CrateCollision>();
			collision.crateID = crateIds[i];
			collision.duration = crateDurations[i];
			spawner.powerups[i] = crate;
		}

		return s;
	}

	/// <summary>
	/// The GameObject constructor adds the object to the scene, so it takes part in frames from
	/// then on.
	/// </summary>
	static GameObject Make (string name, string tag, Vector3 position) {
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// Returns the component rather than its object. An inactive object gets no script messages and
	/// is left out of Status label lists until it is activated.
	/// </summary>
	static T Make<T> (string name, bool active) where T : Component, new() {
		GameObject go = new GameObject(name);
		go.SetActive(active);
		return go.AddComponent<T>();
	}
}
