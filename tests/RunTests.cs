/*
 * Plays whole runs, reading the host's status line, the spawner's walls, speed and score, the
 * tunnel colours, and the clips, vibration and advert the console reports. The crash tests follow
 * the death sequence from the crash through the tallying death menu to replay, whose new run keeps
 * the highscore and the music object.
 */
using UnityEngine;
using Xunit;

public class RunTests : GameTest {

	[Fact]
	public void StartBuildsTheSceneAndTypedCommandsDriveIt () {
		// The host is built without Start, so "run 1" returns the status line of the first frame.
		// Bad commands return messages without advancing, so the next run gives frame 2.
		host = new Host();
		string status = host.Do("run 1");

		Assert.StartsWith("frame 1 | cube 0.00 0.00 0.00", status);
		Assert.Contains("| alive | powerup none | next wall z 20.0 hole", status);
		Assert.Contains("shows game", status);
		Assert.StartsWith("Unknown command: jump", host.Do("jump"));
		Assert.Equal("Bad number in: tilt a 0 -1", host.Do("tilt a 0 -1"));
		Assert.Equal("Missing a value in: run", host.Do("run"));
		Assert.Equal("The replay button isn't showing.", host.Do("click replay"));
		Assert.StartsWith("frame 2 ", host.Do("run 1"));
	}

	[Fact]
	public void TheCubeCreepsThenRunsPastWallsAsSpeedScoreAndPitchRise () {
		Start(2);
		// Clip 0 plays at the start of each run; after one replay it has played twice.
		Assert.Equal(1, Played(0));
		Assert.Equal(3, Spawner.CurrentObstacles.Count);
		Assert.Equal(1f, host.scene.music.GetComponent<AudioSource>().pitch);
		host.Run(10);
		// After ten frames the speed is still only 0.005 to 0.006, the slow start before it picks
		// up.
		Assert.InRange(Spawner.speed, 0.005f, 0.006f);

		Pilot(() => Spawner.nextCheckPoint == 80);

		// One wall added per checkpoint, those over 10 units behind removed: 60 to 120 stand.
		Assert.Equal(4, Spawner.CurrentObstacles.Count);
		Assert.Equal(60f, ((GameObject)Spawner.CurrentObstacles[0]).transform.position.z);
		for (int i = 1; i < Spawner.CurrentObstacles.Count; i++) {
			// Neighbouring walls never share a colour.
			Assert.NotEqual(((GameObject)Spawner.CurrentObstacles[i - 1]).renderer.material.color, ((GameObject)Spawner.CurrentObstacles[i]).renderer.material.color);
		}
		Assert.InRange(Spawner.speed, 0.175f, 0.176f);
		// By checkpoint 80 the music pitch has risen to 1.03, to three decimals.
		Assert.Equal(1.03f, host.scene.music.GetComponent<AudioSource>().pitch, 3);
		Assert.Equal(Spawner.currentScore + "m", Spawner.scoreText.text);
		// The distance score is half the cube's z, rounded down, within one.
		Assert.InRange(Spawner.currentScore, (int)(Cube.z / 2) - 1, (int)(Cube.z / 2));
		Assert.Matches("^[0-9]+%$", Spawner.speedText.text);
		Assert.NotEqual(0f, Spawner.speedBarIndicator.transform.eulerAngles.z);
		Assert.Equal(0, Played(9));
	}

	[Fact]
	public void SpeedStopsAtTheTopAndItsClipPlaysOnce () {
		Start(2);
		Pilot(() => Spawner.nextCheckPoint >= 600);

		// Speed stops at 0.7, and its clip 7 plays only once over many checkpoints.
		Assert.Equal(0.7f, Spawner.speed);
		Assert.Equal(1, Played(7));
	}

	[Fact]
	public void MilestoneAndHighscoreClipsPlayOnceEach () {
		// With a saved highscore of 3, the highscore clip 9 plays almost at once, and only once.
		PlayerPrefs.SetInt("Highscore", 3);
		Start(2);
		RunUntil(() => Spawner.currentScore > 3);
		host.Run(5);
		Assert.Equal(1, Played(9));

		// Lifting the bonus past 1000 plays the milestone clip 10 within two frames.
		Spawner.bonusScore = 1001;
		host.Run(2);
		Assert.Equal(1, Played(10));

		// A jump past several milestones plays only the highest.
		Spawner.bonusScore = 5001;
		host.Run(2);
		Assert.Equal(1, Played(14));
		Assert.Equal(0, Played(11) + Played(12) + Played(13));
	}

	[Fact]
	public void TheTunnelFadesTowardTheNextWallAndItsSegmentsJumpAhead () {
		Start(2);
		ContainerManager tunnel = host.scene.tunnel;
		Color wallColour = ((GameObject)Spawner.CurrentObstacles[0]).renderer.material.color;
		Pilot(() => Cube.z > 15);

		// The tunnel shades from grey toward the next wall's colour by z / 20; at z 15 it is three
		// quarters of the way, checked on red and blue within 0.02.
		Color expected = Color.Lerp(new Color(0.31f, 0.31f, 0.31f, 1), wallColour, Cube.z / 20);
		Color colour = tunnel.containers[3].renderer.material.color;
		Assert.InRange(colour.r, expected.r - 0.02f, expected.r + 0.02f);
		Assert.InRange(colour.b, expected.b - 0.02f, expected.b + 0.02f);

		Pilot(() => Cube.z > 31);
		// Past z 31, segment 0 and the end wall have jumped to 180, and segment 1 stays at 30.
		Assert.Equal(180f, tunnel.containers[0].transform.position.z);
		Assert.Equal(180f, tunnel.EndWall.transform.position.z);
		Assert.Equal(30f, tunnel.containers[1].transform.position.z);
	}

	[Fact]
	public void ACrashStopsTheCubeAtTheWallAndOpensTheDeathMenuLater () {
		Start(2);
		float wallZ = host.NextWall().transform.position.z;
		Crash();

		// A crash leaves the cube 1.1 short of the wall, with one vibration, clip 18, the game
		// canvas hidden and the cube's renderer on.
		Assert.Equal(wallZ - 1.1f, Cube.z, 3);
		Assert.Equal(1, Heard("[vibrate]"));
		Assert.Equal(1, Played(18));
		Assert.False(host.scene.gameCanvas.gameObject.activeSelf);
		Assert.True(host.scene.cube.renderer.enabled);

		float x = Cube.x;
		// After a crash, touch and Escape are ignored: x stays put, and the pause canvas stays
		// hidden.
		Touch(x > 0 ? x - 2 : x + 2, 0);
		host.Do("key Escape");
		host.Run(80);
		Assert.Equal(x, Cube.x);
		Assert.False(host.scene.pauseCanvas.gameObject.activeSelf);
		Assert.InRange(host.scene.mainCamera.transform.position.z, Cube.z - 10, Cube.z - 4);
		// The death menu opens between 80 and 90 frames after the crash.
		Assert.False(host.scene.deathMenu.activeSelf);
		host.Run(10);
		Assert.True(host.scene.deathMenu.activeSelf);
	}

	[Fact]
	public void TheDeathMenuTalliesAndSavesABeatenHighscore () {
		Start(2);
		Crash();
		// The distance line shows before the bonus line.
		RunUntil(() => host.scene.deathManager.distance.gameObject.activeSelf);
		Assert.False(host.scene.deathManager.bonus.gameObject.activeSelf);
		RunUntil(ReplayShows);

		int score = Spawner.currentScore;
		DeathManager menu = host.scene.deathManager;
		// No crate was flown through, so the bonus is 0 and the total is the distance; the beaten
		// highscore is saved, with clip 8 rather than 16.
		Assert.Equal("Distance: " + (int)(Cube.z / 2), menu.distance.text);
		Assert.Equal("Bonus: 0", menu.bonus.text);
		Assert.Equal("Total: " + score, menu.total.text);
		Assert.Equal("Highscore: " + score, menu.highscore.text);
		Assert.Equal(score, PlayerPrefs.GetInt("Highscore"));
		Assert.True(Heard("[sound] clip 17 (tick) at volume 0.15") > 0);
		Assert.Equal(1, Played(8));
		Assert.Equal(0, Played(16));
	}

	[Fact]
	public void AHighscoreNotBeatenIsKept () {
		// 1000 is out of reach of a first-wall crash, so it stays, and clip 16 plays instead of 8.
		PlayerPrefs.SetInt("Highscore", 1000);
		Start(2);
		Crash();
		RunUntil(ReplayShows);

		Assert.Equal(1000, PlayerPrefs.GetInt("Highscore"));
		Assert.Equal("Highscore: 1000", host.scene.deathManager.highscore.text);
		Assert.Equal(1, Played(16));
		Assert.Equal(0, Played(8));
	}

	[Fact]
	public void ReplayStartsANewRunKeepingTheHighscoreAndTheMusic () {
		Start(2);
		// Reaching checkpoint 40 raises the music pitch above 1 before the crash.
		Pilot(() => Spawner.nextCheckPoint == 40);
		Crash();
		RunUntil(ReplayShows);
		GameObject music = host.scene.music;
		int highscore = PlayerPrefs.GetInt("Highscore");
		Assert.True(music.GetComponent<AudioSource>().pitch > 1);

		host.Do("click replay");
		host.Run(1);

		// Replay keeps the same music object, tagged Audio, and resets its pitch to 1.
		Assert.Same(music, host.scene.music);
		Assert.Same(music, GameObject.FindGameObjectWithTag("Audio"));
		Assert.Equal(1f, music.GetComponent<AudioSource>().pitch);
		Assert.True(Spawner.isAlive);
		Assert.InRange(Cube.z, 0, 0.01f);
		Assert.Equal(highscore, PlayerPrefs.GetInt("Highscore"));
		Assert.Equal(2, Played(0));
	}

	[Fact]
	public void AnAdvertShowsEveryThirdFinishedRunAcrossReplays () {
		Start(2);
		for (int run = 1; run <= 3; run++) {
			Crash();
			RunUntil(ReplayShows);
			// The advert appears only after the third finished run, counted across replays.
			Assert.Equal(run == 3 ? 1 : 0, Heard("[advert]"));
			host.Do("click replay");
			host.Run(1);
		}
	}
}
