/*
 * Drives the pause menu with typed host commands, then reads back the canvases, button labels,
 * saved PlayerPrefs, the music source and the clips printed to the console. Each test starts a
 * level with a saved control style and opens the menu with "click pause" before clicking its
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest {

	bool Paused () {
		bool open = host.scene.pauseCanvas.gameObject.activeSelf;
		// The pause and game canvases must alternate, so every call to Paused also fails the test
		// if both or neither are shown.
		Assert.Equal(open, !host.scene.gameCanvas.gameObject.activeSelf);
		return open;
	}

	[Fact]
	public void KeysThePauseButtonAndTheBackgroundOpenThePauseMenuWhichFreezesTheRun () {
		Start(0);
		host.Run(30);
		foreach (string command in new[] { "key Escape", "key Menu", "key Home", "click pause", "background" }) {
			host.Do(command);
			Assert.True(Paused(), command);
			// The cube is read after pausing, so a strong tilt and twenty frames must leave it
			// exactly where it was.
			Vector3 cube = Cube;
			host.Do("tilt 0.3 0.3 -0.9");
			host.Run(20);
			Assert.Equal(cube, Cube);

			host.Do("click resume");
			Assert.False(Paused());
			host.Do("tilt 0 0 -1");
		}
		// After all five pause and resume rounds, the cube must still move forward, which shows
		// that resume restarts the run.
		float z = Cube.z;
		host.Run(5);
		Assert.True(Cube.z > z);
	}

	[Fact]
	public void MuteCyclesMusicAllAndOffSilencingWhatItNames () {
		Start(0);
		AudioSource music = host.scene.music.GetComponent<AudioSource>();
		host.Do("click pause");
		Assert.Equal("Mute(Off)", host.scene.pauseMenu.muteText.text);
		Assert.False(music.mute);

		string[] labels = { "Mute(Music)", "Mute(All)", "Mute(Off)" };
		// Muted steps 1, 2, then 3 % 3 = 0, with labels Music, All and Off; the music is muted for
		// 1 and 2 only.
		for (int click = 1; click <= 3; click++) {
			int heard = Played(15);
			host.Do("click mute");
			// Recalibrate plays clip 15, so it shows whether clips are heard under each mute
			// setting.
			host.Do("click recalibrate");
			Assert.Equal(labels[click - 1], host.scene.pauseMenu.muteText.text);
			Assert.Equal(click % 3, PlayerPrefs.GetInt("Muted"));
			Assert.Equal(click % 3 != 0, music.mute);
			// Only "Muted" 2 silences the clips.
			Assert.Equal(click == 2 ? heard : heard + 1, Played(15));
		}
	}

	[Fact]
	public void ControlStyleCyclesFromTheSavedOneAndBackToTiltRecalibrates () {
		Start(1);
		Text label = host.scene.pauseMenu.controlText;
		Assert.Equal("Control Style \nScreen Swipe", label.text);

		host.Do("click pause");
		host.Do("click control");
		Assert.Equal("Control Style \nTouch Drag", label.text);
		Assert.Equal(2, PlayerPrefs.GetInt("Control"));
		host.Do("click resume");
		host.Do("touch 0.9 0.5");
		host.Run(30);
		// Touch x 0.9 maps to lane 0.9 * 5 - 2.5 = 2, and thirty frames bring the cube within 0.1
		// of it.
		Assert.InRange(Cube.x, 1.9f, 2);

		// The pose is set before switching back to tilt, so the switch's recalibration takes this
		// pose as rest and plays clip 15 once.
		host.Do("tilt 0 -0.5 -0.866");
		host.Do("click pause");
		host.Do("click control");
		Assert.Equal("Control Style \nScreen Tilt", label.text);
		Assert.Equal(0, PlayerPrefs.GetInt("Control"));
		Assert.Equal(1, Played(15));
		host.Do("click resume");
		host.Run(30);
		// The held pose is the new rest, so the cube stays in its row.
		Assert.InRange(Cube.y, -0.1f, 0.1f);
	}

	[Fact]
	public void ExitAsksForTheMainMenuAndTheGameEnds () {
		Start(0);
		host.Do("click pause");

		Assert.Equal("The game has ended.", host.Do("click exit"));
		Assert.True(host.ended);
		Assert.Equal(1, Heard("the main menu, is not part of this game's code"));
	}
}
