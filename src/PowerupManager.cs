using UnityEngine;

/// <summary>
/// Runs the powerup a crate gave for its number of walls, then undoes its effect. -1 means none
/// runs.
/// </summary>
public class PowerupManager : MonoBehaviour {

	public int currentPowerup = -1;
	/// <summary>
	/// Walls left; MapSpawner takes one off at each checkpoint.
	/// </summary>
	public int obstaclesToPass;
	/// <summary>
	/// Whether the speed of powerup 6 has been applied, which MapSpawner does at the next
	/// checkpoint.
	/// </summary>
	public bool hasApplied;

	MapSpawner compSpawner;
	PauseMenu pauseMenu;
	// Added to the speed under 6. It reaches the top from any speed, and MapSpawner caps it there.
	float speedBoost = 0.7f;
	float speedBeforeBoost;
	float destSpeedBeforeBoost;

	// Use this for initialization
	void Start () {
		compSpawner = GetComponent<MapSpawner>();
		pauseMenu = compSpawner.pauseMenuObject.GetComponent<PauseMenu>();
	}

	// Update is called once per frame
	void Update () {
		if (currentPowerup != -1 && obstaclesToPass <= 0) {
			EndPowerup();
		}

		// Under 2 the cube is taken through the hole of the first wall ahead, at the lerp
		// MovementScript uses for lanes.
		if (currentPowerup == 2 && compSpawner.isAlive && !pauseMenu.isPaused) {
			foreach (GameObject obstacle in compSpawner.CurrentObstacles) {
				if (obstacle.transform.position.z > transform.position.z) {
					ObstacleStorage hole = obstacle.GetComponent<ObstacleStorage>();
					transform.position = Vector3.Lerp(transform.position, new Vector3(hole.holeX, hole.holeY, transform.position.z), Time.deltaTime * 10);
					break;
				}
			}
		}
	}

	public void StartPowerup(int powerup, int duration) {
		currentPowerup = powerup;
		obstaclesToPass = duration;

		if (powerup == 3) {
			compSpawner.StartDoubleScore();
		} else if (powerup == 6) {
			hasApplied = false;
		}
	}

	public void ApplySpeed() {
		hasApplied = true;
		speedBeforeBoost = compSpawner.speed;
		destSpeedBeforeBoost = compSpawner.destSpeed;

		compSpawner.speed += speedBoost;
		compSpawner.destSpeed += speedBoost;
		compSpawner.isNegativeDirection = false;
	}

	void EndPowerup() {
		if (currentPowerup == 3) {
			compSpawner.EndDoubleScore();
		} else if (currentPowerup == 6 && hasApplied) {
			// Back to the speed before the boost, with the gauge falling.
			compSpawner.speed = speedBeforeBoost;
			compSpawner.destSpeed = destSpeedBeforeBoost;
			compSpawner.isNegativeDirection = true;
		}

		currentPowerup = -1;
	}
}
