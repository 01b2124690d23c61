using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Plays the music loop on the AudioSource beside it and counts finished runs for adverts. It is
/// kept across level loads, so the count outlives a replay.
/// </summary>
public class MusicPlayer : MonoBehaviour {

	// Pitch added at each checkpoint.
	float pitchStep = 0.01f;
	// An advert is shown once every this many finished runs.
	int runsPerAdvert = 3;
	int finishedRuns;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
		GetComponent<AudioSource>().Play();
	}

	// Update is called once per frame
	void Update () {
		// "Muted" 1 silences the music and 2 everything, so the music is heard only at 0.
		GetComponent<AudioSource>().mute = PlayerPrefs.GetInt("Muted") != 0;
	}

	public void ResetPitch() {
		GetComponent<AudioSource>().pitch = 1;
	}

	public void IncreasePitch() {
		GetComponent<AudioSource>().pitch += pitchStep;
	}

	public void StepAdvert() {
		finishedRuns++;

		if (finishedRuns % runsPerAdvert == 0) {
			Advertisement.Show();
		}
	}
}
