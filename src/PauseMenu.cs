/*
 * A pause screen that swaps between a pause canvas and the game canvas, and cycles two three-state
 * settings saved in PlayerPrefs, "Muted" and "Control". Start reads both saved values and sets the
 * control label, Update shows the mute level and opens the menu on Escape, Menu or Home, and the
 * button methods change and save the values. Opening is refused unless the Player-tagged object's
 * MapSpawner reports isAlive.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {
	public Canvas pauseCanvas;
	public Canvas gameCanvas;
	public bool isPaused;
	/// <summary>
	/// 0 means no muting, 1 music only, 2 everything; read from and written to the "Muted" key.
	/// </summary>
	public int isMuted;
	public Text muteText;
	public Text controlText;
	public GameObject movementObject;
	// Use this for initialization
	void Start () {
		isMuted = PlayerPrefs.GetInt("Muted");
		// A missing key reads as 0, so the label starts at Screen Tilt; a value outside 0 to 2
		// leaves the label unchanged.
		switch (PlayerPrefs.GetInt("Control")) {
		case 0://gyro
			controlText.text = "Control Style \nScreen Tilt";
			break;
		case 1://swipe
			controlText.text = "Control Style \nScreen Swipe";
			break;
		case 2://touch drag
			controlText.text = "Control Style \nTouch Drag";
			break;
		}
	}

	// Update is called once per frame
	void Update () {
		if (isMuted == 0) {
			muteText.text = "Mute(Off)";
		} else if (isMuted == 1) {
			muteText.text = "Mute(Music)";
		} else {//if MUted == 2
			muteText.text = "Mute(All)";
		}
		// Escape needs a fresh press, but Menu and Home count while held, so OpenMenu runs again
		// each frame they stay down.
		if (Input.GetKeyDown (KeyCode.Escape)||Input.GetKey(KeyCode.Menu)||Input.GetKey(KeyCode.Home)) {
			OpenMenu ();
		}
	}

	void OnApplicationPause() {
		OpenMenu ();
	}

	public void OpenMenu() {
		// When the player is not alive, both canvases stay as they are and isPaused is unchanged.
		if (GameObject.FindGameObjectWithTag ("Player").GetComponent<MapSpawner> ().isAlive) {
			isPaused = true;
			pauseCanvas.gameObject.SetActive (true);
			gameCanvas.gameObject.SetActive (false);
		}
	}

	public void CloseMenu() {
		isPaused = false;
		pauseCanvas.gameObject.SetActive(false);
		gameCanvas.gameObject.SetActive(true);
	}

	public void ChangeMute() {
		// Cycles 0, 1, 2, then back to 0; any other value is kept as it is but still saved.
		if (isMuted == 0) {
			isMuted = 1;
		} else if (isMuted == 1) {
			isMuted = 2;
		} else if (isMuted == 2) {
			isMuted = 0;
		}
	PlayerPrefs.SetInt("Muted",isMuted);
	}

	public void ChangeControl() {
		int control = PlayerPrefs.GetInt ("Control");
		switch (control) {
		case 0://gyro
			PlayerPrefs.SetInt("Control",1);
			controlText.text = "Control Style \nScreen Swipe";
			break;
		case 1://swipe
			PlayerPrefs.SetInt("Control",2);
			controlText.text = "Control Style \nTouch Drag";
			break;
		case 2://touch drag
			// Only the step back to tilt plays clip 15 and reruns MovementScript.Start, the same
			// steps as Recalibrate.
			PlayerPrefs.SetInt("Control",0);
			controlText.text = "Control Style \nScreen Tilt";
			GameObject.FindGameObjectWithTag ("Player").GetComponent<MapSpawner> ().PlayClip (15);
			movementObject.GetComponent<MovementScript> ().Start ();
			break;
		}
	}

	public void Recalibrate() {
		GameObject.FindGameObjectWithTag ("Player").GetComponent<MapSpawner> ().PlayClip (15);
		movementObject.GetComponent<MovementScript> ().Start ();
	}
	
	public  void ExitGame() {
		// Loads the scene at build index 1.
		Application.LoadLevel(1);
	}

	private int GetInt(bool val) {
		if (val) {
			return 1;
		} else {
			return 0;
		}
	}
	
	private bool GetBool(int val) {
		if (val == 0) {
			return false;
		} else {
			return true;
		}
	}
}
