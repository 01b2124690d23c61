using UnityEngine;

public class AudioManager : MonoBehaviour {

	public AudioClip[] audioClips;
	private AudioSource source;

	// Use this for initialization
	void Start () {
		source = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void PlayClip(int clipIndex) {
		// A stored "Muted" value of 2 silences every clip. Any other value, including an unset 0,
		// plays.
		if (PlayerPrefs.GetInt("Muted") == 2) {
			return;
		}

		source.clip = audioClips[clipIndex];
		source.Play();
	}

	bool GetBool(int val) {
		if (val == 0) {
			return false;
		} else {
			return true;
		}
	}
}
