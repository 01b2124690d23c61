// The host's part of the game, as the engine would play it: builds the game level, runs frames of
// 1/60 s through the engine stand-in and takes typed commands, one a line, printing after each one
// status line of what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the frame count and the ended flag across level loads. Only scene is swapped when a level
/// loads.
/// </summary>
public class Host {

	const string commands = "run N, tilt X Y Z, swipe DX DY, touch FX FY, key NAME, background, click NAME";

	public GameScene scene;
	public int frame;
	public bool ended;

	public Host () {
		// Each level load that Engine.Step completes calls LevelLoaded, which swaps in a freshly
		// built scene.
		Engine.levelLoaded = LevelLoaded;
		scene = GameScene.Build();
	}

	public static void Main () {
		Host host = new Host();
		Console.WriteLine("Commands: " + commands);
		Console.WriteLine(host.Status());
		string line;
		// Stops at the end of input, where ReadLine gives null, or once a level other than 2 has
		// loaded.
		while (!host.ended && (line = Console.ReadLine()) != null) {
			Console.WriteLine(host.Do(line));
		}
	}

	/// <summary>
	/// By now Engine has already removed every object not kept on load, so the old scene's
	/// references point at objects that no longer get messages.
	/// </summary>
	void LevelLoaded (int level) {
		if (level == 2) {
			scene = GameScene.Build();
		} else {
			Console.WriteLine("Level " + level + ", the main menu, is not part of this game's code: the game ends here.");
			ended = true;
		}
	}

	/// <summary>
	/// Runs one typed command and returns the status line, or what was wrong with the command.
	/// </summary>
	public string Do (string line) {
		// Runs of spaces and tabs count as one separator. A blank line gives no words, matches ""
		// and just prints the status.
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (words.Length == 0 ? "" : words[0]) {
			case "":
				break;
			case "run":
				// Each frame is 1/60 s, so "run 60" advances one second. Run stops early if the
				// game ends.
				Run(int.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "tilt":
				// The tilt stays in place for every later frame until the next tilt command.
				Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
				break;
			case "swipe":
				// Integer centre (640, 360). "swipe 200 0" gives a Began touch there for one
				// frame, then an Ended touch at (840, 360) the next frame, then no touches.
				Vector2 start = new Vector2(Screen.width / 2, Screen.height / 2);
				Input.touches = new[] { new Touch { position = start, phase = TouchPhase.Began } };
				Run(1);
				Input.touches = new[] { new Touch { position = start + new Vector2(Number(words[1]), Number(words[2])), phase = TouchPhase.Ended } };
				Run(1);
				Input.touches = new Touch[0];
				break;
			case "touch":
				// Takes fractions of the screen, so "touch 0.5 0.25" puts the pointer at (640,
				// 180). It stays there afterwards.
				Input.mousePosition = new Vector3(Number(words[1]) * Screen.width, Number(words[2]) * Screen.height, 0);
				break;
			case "key":
				KeyCode key;
				// TryParse ignores case and also accepts numbers such as "7"; IsDefined rejects
				// numbers that are not enum values.
				if (!Enum.TryParse(words[1], true, out key) || !Enum.IsDefined(typeof(KeyCode), key)) {
					return "Unknown key: " + words[1] + " (Escape, Menu, Home)";
				}
				Engine.PressKey(key);
				// One frame is enough, because Engine.Step clears pressed keys at its end.
				Run(1);
				break;
			case "background":
				// The pause and the return happen back to back, with no frame run between them.
				Engine.ApplicationPause(true);
				Engine.ApplicationPause(false);
				break;
			case "click":
				string refused = Click(words[1]);
				if (refused != null) {
					return refused;
				}
				break;
			default:
				return "Unknown command: " + words[0] + " (" + commands + ")";
			}
		} catch (FormatException) {
			return "Bad number in: " + line;
		} catch (IndexOutOfRangeException) {
			return "Missing a value in: " + line;
		}
		return ended ? "The game has ended." : Status();
	}

	public void Run (int frames) {
		// Checking ended stops the loop right after a frame whose level load ended the game. frame
		// counts only the steps actually run.
		for (int i = 0; i < frames && !ended; i++) {
			Engine.Step(1f / 60);
			frame++;
		}
	}

	/// <summary>
	/// Presses a button as the scene wires it, if it shows; returns why not otherwise.
	/// </summary>
	string Click (string button) {
		GameScene s = scene;
		// Read once, before any press, so every pause-menu button is judged by the same state.
		bool onPauseMenu = s.pauseCanvas.gameObject.activeSelf;
		bool showing;
		Action press;
		switch (button) {
		case "pause":
			showing = s.gameCanvas.gameObject.activeSelf;
			press = s.pauseMenu.OpenMenu;
			break;
		case "resume":
			showing = onPauseMenu;
			press = s.pauseMenu.CloseMenu;
			break;
		case "mute":
			showing = onPauseMenu;
			press = s.pauseMenu.ChangeMute;
			break;
		case "control":
			showing = onPauseMenu;
			press = s.pauseMenu.ChangeControl;
			break;
		case "recalibrate":
			// Needs the pause menu and also the recalibrate button's own object to be active.
			showing = onPauseMenu && s.movement.recalibrateButton.gameObject.activeSelf;
			press = s.pauseMenu.Recalibrate;
			break;
		case "exit":
			showing = onPauseMenu;
			press = s.pauseMenu.ExitGame;
			break;
		case "replay":
			showing = s.deathMenu.activeSelf && s.deathManager.replay.gameObject.activeSelf;
			press = s.deathManager.Reload;
			break;
		default:
			return "Unknown button: " + button + " (pause, resume, mute, control, recalibrate, exit, replay)";
		}
		if (!showing) {
			return "The " + button + " button isn't showing.";
		}
		press();
		// One frame lets the press take effect. Any level load it requested happens at the end of
		// that Step, before Status reads the scene.
		Run(1);
		return null;
	}

	public string Status () {
		GameScene s = scene;
		MapSpawner spawner = s.spawner;
		Vector3 cube = s.cube.transform.position;

		string wall = "none";
		GameObject next = NextWall();
		if (next != null) {
			ObstacleStorage hole = next.GetComponent<ObstacleStorage>();
			wall = Format("z {0:F1} hole {1} {2}", next.transform.position.z, hole.holeX, hole.holeY);
		}
		GameObject crate = CrateAhead();

		string shows;
		// The pause menu is checked first, so it is reported even if the death menu is active
		// under it.
		if (s.pauseCanvas.gameObject.activeSelf) {
			shows = "pause menu: " + Labels(s.pauseMenu.muteText, s.pauseMenu.controlText) + (s.movement.recalibrateButton.gameObject.activeSelf ? ", recalibrate" : "");
		} else if (s.deathMenu.activeSelf) {
			DeathManager d = s.deathManager;
			shows = "death menu: " + Labels(d.distance, d.bonus, d.total, d.highscore) + (d.replay.gameObject.activeSelf ? ", replay" : "");
		} else {
			shows = s.gameCanvas.gameObject.activeSelf ? "game" : "no menu";
		}

		AudioSource music = s.music.GetComponent<AudioSource>();
		int powerupRunning = s.powerupManager.currentPowerup;
		float needle = spawner.speedBarIndicator.transform.eulerAngles.z;
		// eulerAngles gives 0 to 360, so the last argument shows the needle from -180 to 180: 350
		// prints as -10. Argument 15 is out of order in the format string.
		return Format("frame {0} | cube {1:F2} {2:F2} {3:F2}{4} | {5} | speed {6} needle {15:F0} | {7} | powerup {8} | next wall {9} | crate {10} | tunnel {11} | music {12} pitch {13:F2} | shows {14}",
			frame, cube.x, cube.y, cube.z, spawner.renderer.enabled ? "" : " (hidden)", spawner.scoreText.text, spawner.speedText.text,
			spawner.isAlive ? "alive" : "dead", powerupRunning == -1 ? "none" : powerupRunning + " for " + s.powerupManager.obstaclesToPass + " walls",
			wall, crate == null ? "none" : crate.name + " at " + crate.transform.position, s.tunnel.containers[0].renderer.material.color, music.mute ? "muted" : "on", music.pitch, shows,
			needle > 180 ? needle - 360 : needle);
	}

	/// <summary>
	/// The first wall ahead of the cube, the one MapSpawner checks; null before the first frame.
	/// </summary>
	public GameObject NextWall () {
		// CurrentObstacles is null until MapSpawner fills it. The first match in list order wins,
		// which is the nearest wall only if the list is kept in z order.
		if (scene.spawner.CurrentObstacles != null) {
			foreach (GameObject obstacle in scene.spawner.CurrentObstacles) {
				if (obstacle.transform.position.z > scene.cube.transform.position.z) {
					return obstacle;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// A crate still ahead of the cube, on the track.
	/// </summary>
	public GameObject CrateAhead () {
		// Returns the first crate in powerups array order whose z is beyond the cube's, not
		// necessarily the nearest.
		foreach (GameObject crate in scene.spawner.powerups) {
			if (crate.transform.position.z > scene.cube.transform.position.z) {
				return crate;
			}
		}
		return null;
	}

	/// <summary>
	/// Skips labels whose objects are inactive and removes line breaks. Gives an empty string when
	/// none is active.
	/// </summary>
	static string Labels (params Text[] texts) {
		List<string> shown = new List<string>();
		foreach (Text text in texts) {
			if (text.gameObject.activeSelf) {
				shown.Add(text.text.Replace("\n", ""));
			}
		}
		return string.Join(", ", shown);
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same on any system locale. NumberStyles.Float
	/// allows a sign and an exponent.
	/// </summary>
	static float Number (string word) {
		return float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	static string Format (string format, params object[] args) {
		return string.Format(CultureInfo.InvariantCulture, format, args);
	}
}
