using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine's state is static, as the engine's is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's host, with the typed commands a user gives, and listens
/// to what the console says.
/// </summary>
public abstract class GameTest : IDisposable {

	readonly TextWriter console = Console.Out;
	readonly StringWriter heard = new StringWriter();
	protected Host host;

	protected GameTest () {
		Engine.Reset();
		Console.SetOut(heard);
	}

	public void Dispose () {
		Console.SetOut(console);
	}

	protected MapSpawner Spawner { get { return host.scene.spawner; } }
	protected Vector3 Cube { get { return host.scene.cube.transform.position; } }

	/// <summary>
	/// Starts the game level with a saved control style (0 tilt, 1 swipe, 2 touch drag) and runs
	/// its first frame.
	/// </summary>
	protected void Start (int control) {
		PlayerPrefs.SetInt("Control", control);
		host = new Host();
		host.Run(1);
	}

	protected int Heard (string text) {
		return Regex.Matches(heard.ToString(), Regex.Escape(text)).Count;
	}

	protected int Played (int clip) {
		return Heard("[sound] clip " + clip + " (");
	}

	/// <summary>
	/// Holds a finger on a lane, under touch drag.
	/// </summary>
	protected void Touch (float x, float y) {
		host.Do(string.Format(CultureInfo.InvariantCulture, "touch {0} {1}", (x + 2.5f) / 5, (y + 2.5f) / 5));
	}

	/// <summary>
	/// Flies by touch drag through the hole of each wall, and through the crates before them when
	/// asked, until done.
	/// </summary>
	protected void Pilot (Func<bool> done, bool crates = false) {
		for (int i = 0; !done(); i++) {
			Assert.True(i < 20000 && Spawner.isAlive);
			GameObject wall = host.NextWall();
			ObstacleStorage hole = wall.GetComponent<ObstacleStorage>();
			Vector3 target = new Vector3(hole.holeX, hole.holeY, 0);
			GameObject crate = host.CrateAhead();
			if (crates && crate != null && crate.transform.position.z < wall.transform.position.z) {
				target = crate.transform.position;
			}
			Touch(target.x, target.y);
			host.Run(1);
		}
	}

	/// <summary>
	/// Holds the cube two lanes off the next wall's hole, under touch drag, until it crashes.
	/// </summary>
	protected void Crash () {
		ObstacleStorage hole = host.NextWall().GetComponent<ObstacleStorage>();
		Touch(hole.holeX >= 0 ? hole.holeX - 2 : hole.holeX + 2, hole.holeY);
		RunUntil(() => !Spawner.isAlive);
	}

	protected void RunUntil (Func<bool> done) {
		for (int i = 0; !done(); i++) {
			Assert.True(i < 5000);
			host.Run(1);
		}
	}

	protected bool ReplayShows () {
		return host.scene.deathManager.replay.gameObject.activeSelf;
	}
}
