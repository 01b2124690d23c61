/*
 * Checks how each control style moves the cube between lanes -2 to 2 on both axes. Lanes gives one
 * command, runs thirty frames and rounds the position to lane numbers. Control styles are switched
 * through the pause menu, in the order tilt, swipe, touch drag.
 */
using UnityEngine;
using Xunit;

public class SteerTests : GameTest {

	/// <summary>
	/// The lanes the cube has settled in, after enough frames of its lerp.
	/// </summary>
	(int, int) Lanes (string command) {
		host.Do(command);
		host.Run(30);
		return ((int)System.Math.Round(Cube.x), (int)System.Math.Round(Cube.y));
	}

	[Fact]
	public void TheCubeSteersByTiltSwipeAndTouchWithTheCameraBehind () {
		Start(0);
		// Under tilt the camera follows the cube's x, the cube is not drawn, and the recalibrate
		// button shows; swipe hides that button.
		Assert.Equal((1, 0), Lanes("tilt 0.2 0 -0.98"));
		Assert.InRange(host.scene.mainCamera.transform.position.x, 0.9f, 1.1f);
		Assert.False(host.scene.cube.renderer.enabled);
		Assert.True(host.scene.movement.recalibrateButton.gameObject.activeSelf);

		host.Do("click pause");
		host.Do("click control");
		host.Do("click resume");
		Assert.False(host.scene.movement.recalibrateButton.gameObject.activeSelf);
		// A mostly sideways swipe moves one lane right, from 1 to 2.
		Assert.Equal((2, 0), Lanes("swipe 200 10"));

		host.Do("click pause");
		host.Do("click control");
		host.Do("click resume");
		// Touch 0.1, 0.9 maps to 0.1 * 5 - 2.5 = -2 and 0.9 * 5 - 2.5 = 2.
		Assert.Equal((-2, 2), Lanes("touch 0.1 0.9"));
	}

	[Fact]
	public void TiltEntersALaneBeyondItsDeadzoneAndLeavesItOnlyWellInside () {
		Start(0);
		// Entering lane 1 needs a sideways tilt of 0.18, while leaving it needs to drop below 0.1,
		// to 0.07. The same gap holds at the far lanes: -0.21 keeps -2, and -0.19 falls back to
		// -1.
		Assert.Equal((0, 0), Lanes("tilt 0.17 0 -0.98"));
		Assert.Equal((1, 0), Lanes("tilt 0.18 0 -0.98"));
		Assert.Equal((1, 0), Lanes("tilt 0.1 0 -0.99"));
		Assert.Equal((0, 0), Lanes("tilt 0.07 0 -0.99"));
		Assert.Equal((-2, 0), Lanes("tilt -0.31 0 -0.95"));
		Assert.Equal((-2, 0), Lanes("tilt -0.21 0 -0.97"));
		Assert.Equal((-1, 0), Lanes("tilt -0.19 0 -0.98"));
		Assert.Equal((-1, 2), Lanes("tilt -0.19 0.31 -0.93"));
	}

	[Fact]
	public void SwipesMoveOneLaneOnTheirMainAxisUpToTheEdgeAndTapsDoNothing () {
		Start(1);
		// Only the larger axis counts, so -40 beside 100 moves x alone, and a swipe at the edge
		// lane stays put.
		Assert.Equal((1, 0), Lanes("swipe 100 -40"));
		Assert.Equal((2, 0), Lanes("swipe 100 0"));
		Assert.Equal((2, 0), Lanes("swipe 100 0"));
		Assert.Equal((2, -1), Lanes("swipe 30 -100"));
		// A swipe of 6, -6 is too short and counts as a tap.
		Assert.Equal((2, -1), Lanes("swipe 6 -6"));
	}

	[Fact]
	public void TouchDragPutsTheCubeInTheFifthTouchedAndBordersKeepTheLane () {
		Start(2);
		// 0.3 and 0.7 map to -1 and 1; 0.95 and 0.05 give 2.25 and -2.25, which land in lanes 2
		// and -2.
		Assert.Equal((-1, 1), Lanes("touch 0.3 0.7"));
		Assert.Equal((2, -2), Lanes("touch 0.95 0.05"));
		// 0.8 maps to 1.5, the border between lanes 1 and 2, so the cube keeps lane 2.
		Assert.Equal((2, 0), Lanes("touch 0.8 0.5"));
	}

	[Fact]
	public void RecalibrateMakesTheHeldPoseTheRest () {
		Start(0);
		// A forward tilt of -0.5 puts the cube in the bottom row.
		Assert.Equal((0, -2), Lanes("tilt 0 -0.5 -0.866"));

		host.Do("click pause");
		host.Do("click recalibrate");
		host.Do("click resume");
		Assert.Equal(1, Played(15));
		// After recalibrating, the same pose held for thirty frames brings the cube back to the
		// centre.
		Assert.Equal((0, 0), Lanes("run 30"));
		// Turned sideways from the held pose.
		Assert.Equal((1, 0), Lanes("tilt 0.2 -0.49 -0.849"));
	}
}
