/*
 * Tests supply crates and the powerups they start, either by piloting with touch drag or by moving
 * a spawner crate in front of the cube. The checks read currentPowerup, which is -1 when none
 * runs, obstaclesToPass, and the spawner's score, speed, direction and checkpoint.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowerupTests : GameTest {

	PowerupManager Powerup { get { return host.scene.powerupManager; } }

	/// <summary>
	/// Puts crate n of the track's four just ahead of the cube, in its lane, and flies through it.
	/// </summary>
	void FlyThroughCrate (int n) {
		// The crate is put 0.9 units ahead in the cube's lane, and RunUntil waits until the
		// powerup starts, failing after 5000 frames.
		Spawner.powerups[n].transform.position = Cube + new Vector3(0, 0, 0.9f);
		RunUntil(() => Powerup.currentPowerup != -1);
	}

	[Fact]
	public void ACrateAppearsBetweenTheNextWallsAndStartsItsPowerupForItsWalls () {
		Start(2);
		Pilot(() => host.CrateAhead() != null);
		GameObject crate = host.CrateAhead();
		// The crate sits 10 past the next checkpoint, midway between walls 20 apart.
		Assert.Equal(Spawner.nextCheckPoint + 10, crate.transform.position.z);
		Assert.InRange(crate.transform.position.x, -1, 0);

		Pilot(() => Powerup.currentPowerup != -1, true);
		int powerup = Powerup.currentPowerup;
		int walls = Powerup.obstaclesToPass;
		float checkPoint = Spawner.nextCheckPoint;
		// Each crate flown through adds 25 to the bonus score.
		Assert.Equal(25, Spawner.bonusScore);
		Assert.Equal(1, Played(powerup));

		// No crate comes while the powerup runs.
		Pilot(() => {
			Assert.Null(host.CrateAhead());
			return Powerup.currentPowerup == -1;
		});
		// For example, a three-wall powerup from checkpoint 40 ends with nextCheckPoint at 100.
		Assert.Equal(checkPoint + walls * 20, Spawner.nextCheckPoint);
	}

	[Fact]
	public void TheMysteryCratePicksOneToThreeOrFiveToSixWithTheirDurations () {
		Start(2);
		// Clear of where a crate goes once flown through.
		RunUntil(() => Cube.z > 2);
		// Powerup 4 has no key, so picking it throws here, and the test fails.
		Dictionary<int, int> durations = new Dictionary<int, int> { { 1, 3 }, { 2, 3 }, { 3, 5 }, { 5, 5 }, { 6, 5 } };
		HashSet<int> picked = new HashSet<int>();
		for (int i = 0; i < 30; i++) {
			FlyThroughCrate(0);
			Assert.Equal(durations[Powerup.currentPowerup], Powerup.obstaclesToPass);
			picked.Add(Powerup.currentPowerup);
			// One frame with no walls left must clear the powerup; otherwise the next
			// FlyThroughCrate would return at once with obstaclesToPass at 0.
			Powerup.obstaclesToPass = 0;
			host.Run(1);
		}
		Assert.True(picked.SetEquals(durations.Keys));
		// That is 30 crates at 25 each, or 750.
		Assert.Equal(30 * 25, Spawner.bonusScore);
	}

	[Fact]
	public void DoubleScoreDoublesItsStretchAndKeepsTheGain () {
		Start(2);
		FlyThroughCrate(2);
		float start = Cube.z;
		Assert.Equal(3, Powerup.currentPowerup);
		Pilot(() => Powerup.currentPowerup == -1);

		// The crate's own 25 is taken off, leaving the powerup's gain.
		int gain = Spawner.bonusScore - 25;
		// The gain is about half the distance flown: 60 units gives 30, give or take one.
		Assert.InRange(gain, (int)(Cube.z - start) / 2 - 1, (int)(Cube.z - start) / 2 + 1);
		float end = Cube.z;
		Pilot(() => Cube.z > end + 10);
		Assert.Equal(25 + gain, Spawner.bonusScore);
		Assert.InRange(Spawner.currentScore, (int)(Cube.z / 2) + Spawner.bonusScore - 1, (int)(Cube.z / 2) + Spawner.bonusScore);
	}

	[Fact]
	public void TopSpeedComesAtTheNextCheckpointAndGoesBackAtTheEnd () {
		Start(2);
		FlyThroughCrate(3);
		Pilot(() => Cube.z > 19.9f);
		float before = Spawner.speed;

		// From checkpoint 40, the powerup forces top speed 0.7 and clears isNegativeDirection. At
		// the end it restores both without the top-speed clip 7.
		Pilot(() => Spawner.nextCheckPoint == 40);
		Assert.True(Powerup.hasApplied);
		Assert.Equal(0.7f, Spawner.speed);
		Assert.False(Spawner.isNegativeDirection);

		Pilot(() => Powerup.currentPowerup == -1);
		Assert.Equal(before, Spawner.speed);
		Assert.True(Spawner.isNegativeDirection);
		Assert.Equal(0, Played(7));
	}

	[Fact]
	public void AutopilotTakesTheCubeThroughHolesAwayFromItsLaneAndHoldsTheSpeed () {
		Start(2);
		FlyThroughCrate(1);
		Assert.Equal(2, Powerup.currentPowerup);
		ObstacleStorage hole = host.NextWall().GetComponent<ObstacleStorage>();
		// The cube is held two lanes off the hole, as in Crash, yet it must pass the wall alive at
		// unchanged speed.
		Touch(hole.holeX >= 0 ? hole.holeX - 2 : hole.holeX + 2, hole.holeY);
		RunUntil(() => Cube.z > 19.9f);
		float speed = Spawner.speed;

		RunUntil(() => Spawner.nextCheckPoint == 40);
		Assert.True(Spawner.isAlive);
		Assert.Equal(speed, Spawner.speed);
	}
}
