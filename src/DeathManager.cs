/*
 * Runs the end-of-run score screen as a step counter driven by a short timer. On odd steps it
 * waits. When the timer expires, CheckTimer moves to an even step and reveals the next line, then
 * Update counts that value up over about 50 frames before starting the next wait. Distance, bonus,
 * total and highscore are shown in turn, and step 8 shows the replay button. Music volume drops to
 * 0.15 while most lines count.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeathManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject.FindGameObjectWithTag("MainCamera").audio.volume = 1;
		player = GameObject.FindGameObjectWithTag("Player").transform;
		spawner = GameObject.FindGameObjectWithTag("Player").GetComponent<MapSpawner>();

		// menuStep starts at -1, so when this first wait ends it moves to step 0, the distance
		// line.
		StartTimer(0.5f);
	}

	public Text distance;
	public Text bonus;
	public Text total;
	public Text highscore;
	public Button replay;

	Transform player;
	MapSpawner spawner;

	/// <summary>
	/// Even values count a line up, odd values wait on the timer; step 8 is the last reveal.
	/// </summary>
	int menuStep = -1;

	bool isRunning;

	float startTime;
	float timerLength;
	float tempValue;

	// Update is called once per frame
	void Update () {
		if (!isRunning) {
			float countFrames = 50;

			//distance
			if (menuStep == 0) {
				spawner.PlayClip(17);

				float dist = player.position.z / 2;

				// Adds a fiftieth of the target each frame, e.g. distance 400 rises by 8 per
				// frame, and snaps to the exact value once the next addition would reach it.
				if (tempValue + (dist / countFrames) < dist) {
					tempValue += (dist / countFrames);
					distance.text = "Distance: " + (int)tempValue;
				} else {
					distance.text = "Distance: " + (int)dist;
					menuStep++;
					tempValue = 0;
					StartTimer(0.2f);
				}
			//bonus points
			} else if (menuStep == 2) {
				// The bonus is the part of the score beyond the distance part, which is z halved.
				float bon = spawner.currentScore - (int)(player.position.z / 2);

				if (tempValue + (bon / countFrames) < bon) {
					spawner.PlayClip(17);
					tempValue += (bon / countFrames);
					bonus.text = "Bonus: " + (int)tempValue;
				} else {
					bonus.text = "Bonus: " + (int)bon;
					menuStep++;
					tempValue = 0;
					StartTimer(0.2f);
				}
			//total
			} else if (menuStep == 4) {
				spawner.PlayClip(17);

				if (tempValue + (spawner.currentScore / countFrames) < spawner.currentScore) {
					tempValue += spawner.currentScore / countFrames;
					total.text = "Total: " + (int)tempValue;
				} else {
					total.text = "Total: " + spawner.currentScore;
					menuStep++;
					tempValue = 0;
					StartTimer(0.2f);
				}
			//highscore
			} else if (menuStep == 6) {
				// This is positive only when the stored highscore was beaten.
				int h = spawner.currentScore - PlayerPrefs.GetInt("Highscore");

				if (h > 0) {
					GameObject.FindGameObjectWithTag("MainCamera").audio.volume = 0.15f;
					spawner.PlayClip(17);

					// Counts from the old highscore, seeded at the reveal, toward the new score in
					// steps of a fiftieth of the gain, then saves the new highscore.
					if (tempValue + (h / countFrames) < spawner.currentScore) {
						tempValue += (h / countFrames);
						highscore.text = "Highscore: " + (int)tempValue;
					} else {
						GameObject.FindGameObjectWithTag("MainCamera").audio.volume = 1;
						spawner.PlayClip(8);
						
						PlayerPrefs.SetInt("Highscore", spawner.currentScore);
						highscore.text = "Highscore: " + spawner.currentScore;
						menuStep++;
						tempValue = 0;
						StartTimer(0.2f);
					}
				} else {
					menuStep++;
					tempValue = 0;
					StartTimer(0.2f);
				}
			}
		} else if (CheckTimer()) {
			//counting text
			if (menuStep == 0) {
				GameObject.FindGameObjectWithTag("MainCamera").audio.volume = 0.15f;
				distance.gameObject.SetActive(true);
			} else if (menuStep == 2) {
				GameObject.FindGameObjectWithTag("MainCamera").audio.volume = 0.15f;
				bonus.gameObject.SetActive(true);
			} else if (menuStep == 4) {
				GameObject.FindGameObjectWithTag("MainCamera").audio.volume = 0.15f;
				total.gameObject.SetActive(true);
			} else if (menuStep == 6) {
				highscore.gameObject.SetActive(true);

				int h = PlayerPrefs.GetInt("Highscore");

				// Seeds the counter with the old highscore, so the count-up starts there.
				tempValue = h;
				highscore.text = "Highscore: " + h;

				if(spawner.currentScore <= h) {
					GameObject.FindGameObjectWithTag("MainCamera").audio.volume = 1;
					spawner.PlayClip(16);
				}
			} else if (menuStep == 8) {
				GameObject.FindGameObjectWithTag("Audio").GetComponent<MusicPlayer>().StepAdvert();
				replay.gameObject.SetActive(true);
			}
		}
	}

	void StartTimer(float duration) {
		// Uses fixed time, the same clock MapSpawner uses for its death delay.
		startTime = Time.fixedTime;
		timerLength = duration;
		isRunning = true;
	}

	bool CheckTimer() {
		// When the timer expires this also advances menuStep, which moves the screen from a wait
		// step to a reveal step.
		if (Time.fixedTime - startTime > timerLength) {
			isRunning = false;
			menuStep++;
			return true;
		}

		return false;
	}

	public void Reload() {
		// Loads the scene at build index 2.
		Application.LoadLevel(2);
	}
}
