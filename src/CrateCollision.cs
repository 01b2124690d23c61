/*
 * When something enters the crate's trigger, it adds 25 bonus points, moves the crate to the
 * origin, and starts a powerup with a matching sound clip; crate 0 picks the powerup at random.
 */
using UnityEngine;

public class CrateCollision : MonoBehaviour {

	public int crateID;
	public int duration;
	PowerupManager powerupManager;
	AudioManager audioManager;
	MapSpawner compSpawner;

	// Use this for initialization
	void Start () {
		powerupManager = GameObject.FindGameObjectWithTag("Player").GetComponent<PowerupManager>();
		audioManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioManager>();
		compSpawner = GameObject.FindGameObjectWithTag("Player").GetComponent<MapSpawner>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter() {
		int rand;

		compSpawner.bonusScore += 25;

		transform.position = new Vector3(0, 0, 0);
		print("Player earned powerup " + crateID);

		if (crateID == 0) {
			//choose one randomly

			if (Random.Range(0, 2) == 0) {
				// Integer Random.Range leaves out the upper bound, so the random pick is 1–3 or
				// 5–6, each group with equal odds.
				rand = Random.Range(1, 4);
			} else {
				rand = Random.Range(5, 7);
			}

			switch (rand) {
				case 1:
					duration = 3;
					break;

				case 2:
					duration = 3;
					break;

				case 3:
					duration = 5;
					break;
					
				case 4:
					//stop here (no duration needed)
					break;

				case 5:
					duration = 5;
					break;

				case 6:
					duration = 5;
					break;
			}
		} else {
			// Fixed crates keep whatever duration the field already holds.
			rand = crateID;
		}

		// The same number picks both the audio clip and the powerup.
		audioManager.PlayClip(rand);
		powerupManager.StartPowerup(rand, duration);
	}
}
