/*
 * Runs the game loop for the player cube. It moves the cube forward, spawns coloured walls ahead
 * and tests the cube against each wall's hole. It also keeps the score, the speed gauge and the
 * voice announcements, places powerups and handles death. Walls sit in CurrentObstacles in spawn
 * order. Each time the cube passes nextCheckPoint, a new wall is added three steps ahead, old
 * walls behind are removed, speed rises and ContainerManager blends toward the next wall's colour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MapSpawner : MonoBehaviour {

	private Vector3 destCamPos;
	public Text scoreText;
	public Text speedText;

	public GameObject[] powerups;
	public Light powerupLight;

	/// <summary>
	/// Distance (z halved) plus banked bonus plus any running double-score points, recomputed each
	/// frame.
	/// </summary>
	public int currentScore = 0;
	public int bonusScore = 0;
	public Material[] wallMaterials;
	public Color[] wallColours;
	public ContainerManager contMgr;
	public Image speedBarIndicator;
	public GameObject gameMenu;

	private int highScore;

	public float checkPointStep;
	public float nextCheckPoint;
	public GameObject[] Obstacles;
	public ArrayList CurrentObstacles;

	public bool isAlive = true;
	float acceleration = 0.025f;
	float maxSpeed = 0.7f;
	public float speed = 0;
	public float destSpeed = 0.1f;
	float startTime;
	/// <summary>
	/// Index into powerups of the pickup on the track, or -1 for none. It starts at 0, so powerup 0
	/// counts as placed until the cube passes it.
	/// </summary>
	int currentPowerupSpawned;
	int initialSpawn = 3;
	PowerupManager compPowerupManager;
	float currentDisplayedSpeed = 0;
	public float startSpeed = 0;
	public bool isNegativeDirection;
	public PauseMenu pauseMenuObject;
	PauseMenu pauseMenu;
	bool hasAnnouncedStart;
	bool hasAnnouncedHighscore;
	bool hasAnnouncedSpeed;
	/// <summary>
	/// One flag per 1000-point announcement, from 1000 up to 5000.
	/// </summary>
	bool[] hasAnnouncedDistance;
	bool shouldDoubleScore;
	int startLocationZ;
	/// <summary>
	/// Double-score points earned so far that are not yet added to bonusScore.
	/// </summary>
	int	tempBonus;
	int lastClrIndex;
	public GameObject DeathMenu;
	// Use this for initialization
	void Start () {
		GameObject.FindGameObjectWithTag("Audio").GetComponent<MusicPlayer>().ResetPitch();
		// Fixed steps of 0.01 s mean the FixedUpdate collision check runs 100 times per second.
		Time.fixedDeltaTime = 0.01f;
		pauseMenu = pauseMenuObject.GetComponent<PauseMenu>();

		highScore = PlayerPrefs.GetInt("Highscore");
		CurrentObstacles = new ArrayList();

		lastClrIndex = Random.Range(0, wallColours.Length);

		for (int i = 0; i < initialSpawn; i++) {
			int rand = lastClrIndex;

			// Redraws until the colour differs from the previous wall's; this needs at least two
			// colours or the loop never ends.
			while (rand == lastClrIndex) {
				rand = Random.Range(0, wallColours.Length);
			}

			lastClrIndex = rand;
			
			// Spaces the walls one step apart from nextCheckPoint, e.g. 20 with step 15 gives 20,
			// 35 and 50, each turned 180° about Y.
			GameObject temp = Instantiate(Obstacles[Random.Range(0, Obstacles.Length)], 
			                              new Vector3(0, 0 , nextCheckPoint + (checkPointStep * i)),
			                              Quaternion.Euler(new Vector3(0, 180, 0))) as GameObject;
			temp.GetComponent<ObstacleStorage>().destColor = wallColours[rand];
			temp.renderer.material.color = wallColours[rand];
			CurrentObstacles.Add(temp);
		}

		// Starts the container colour blend toward the first wall.
		contMgr.StartTransition(((GameObject)CurrentObstacles[0]).transform.position.z, ((GameObject)CurrentObstacles[0]).renderer.material.color);

		compPowerupManager = GetComponent<PowerupManager>();

		hasAnnouncedDistance = new bool[5];
		for (int i = 0; i < 5; i++) {
			hasAnnouncedDistance[i] = false;
		}
	}
	
	void CheckCollision() {
		if (CurrentObstacles.Count > 0) {
			//loop through all current obstacle groups
			GameObject obs;
			bool foundObstacle = false;

			foreach (GameObject obstacle in CurrentObstacles) {
				// The list is in spawn order, so the first wall ahead of the cube is the nearest;
				// foundObstacle skips the rest.
				if (obstacle.transform.position.z > transform.position.z && !foundObstacle) {
					//closest obstacle has been found
					obs = obstacle;
					foundObstacle = true;

					//half the cube's size: the scale of the
					//player object divided by two
					float cubeHalfSize = transform.localScale.z / 2;

					//determine if we are close enough to check for collision
					float distZ = Mathf.Abs(obs.transform.position.z - transform.position.z);

					// The hole is tested only when the wall is within half a unit plus half the
					// cube, e.g. 1.0 for a cube of depth 1.
					if (distZ < (0.5f + cubeHalfSize)) {
						//do Manhattan distance for x and y
						int holeX = obs.GetComponent<ObstacleStorage>().holeX;
						int holeY = obs.GetComponent<ObstacleStorage>().holeY;

						// Y is tested before X, and being off by more than half the cube on either
						// axis kills. For example, hole x 1 and cube x 0.3 give 0.7 > 0.5. The
						// cube is first placed just in front of the wall.
						if (Mathf.Abs(transform.position.y - holeY) > cubeHalfSize) {
							transform.position = new Vector3(transform.position.x, transform.position.y, obs.transform.position.z - (0.6f + cubeHalfSize));

							KillCube();
						} else if (Mathf.Abs(transform.position.x - holeX) > cubeHalfSize) {
							transform.position = new Vector3(transform.position.x, transform.position.y, obs.transform.position.z - (0.6f + cubeHalfSize));

							KillCube();
						}
					}
				}
			}
		}
	}

	void FixedUpdate() {
		CheckCollision ();
	}
	
	// Update is called once per frame
	void Update () {
		CheckCollision ();

		if (!pauseMenu.isPaused) {	
			if (!hasAnnouncedStart) {
				hasAnnouncedStart = true;
				PlayClip(0);
			}

			// For example, z 300, bonus 25 and no double score give 175.
			currentScore = (int)(transform.position.z / 2) + bonusScore + tempBonus;

			// Below 0.1 the cube is still ramping up from rest; the else branch adds 0.0005 per
			// frame, about 200 frames.
			if (speed > 0.1f) {
				if (isAlive) {
					if (shouldDoubleScore) {
						// Half the distance since double score began, equal to the distance points
						// gained over that span, so they count twice.
						tempBonus = ((int)transform.position.z - startLocationZ) / 2;
					}

					if (currentPowerupSpawned >= 0) {
						powerups[currentPowerupSpawned].transform.Rotate(new Vector3(1, 1, 1));
						CheckPowerup();
					}

					transform.position += new Vector3(0f, 0f, speed);
					GameObject.FindGameObjectWithTag("MainCamera").transform.position += new Vector3(0f, 0f, speed);

					//check if we are over checkpoint
					if (transform.position.z > nextCheckPoint) {
                        // Each passed checkpoint raises the music pitch.
                        GameObject.FindGameObjectWithTag("Audio").GetComponent<MusicPlayer>().IncreasePitch();
                   
						bool changedColor = false;

						// Picks the first wall still ahead as the containers' next colour.
						for (int i = 0; i < CurrentObstacles.Count; i++) {
							GameObject curObs = (GameObject)CurrentObstacles[i];
							if (curObs.transform.position.z > transform.position.z && !changedColor) {
								contMgr.StartTransition(curObs.transform.position.z, curObs.renderer.material.color);
								changedColor = true;
							}
						}

						// A pending speed powerup is applied at a checkpoint rather than at
						// pickup.
						if (compPowerupManager.currentPowerup == 6 && !compPowerupManager.hasApplied) {
							compPowerupManager.ApplySpeed();
						}

						compPowerupManager.obstaclesToPass--;

						// A new pickup spawns only when none is on the track and none is running.
						if (currentPowerupSpawned == -1 && compPowerupManager.currentPowerup == -1) {
							GeneratePowerup();
						}

						//increment speed with slowdown check
						if (compPowerupManager.currentPowerup != 2) {
							// Skipped while powerup 2 runs. From about 0.1, steps of 0.025 reach
							// the 0.7 cap after about 24 checkpoints; destSpeed has no cap here.
							speed += acceleration;
							destSpeed += acceleration;
							if (speed > maxSpeed) {
								if (!hasAnnouncedSpeed && compPowerupManager.currentPowerup != 6) {
									hasAnnouncedSpeed = true;
									PlayClip(7);
								}

								speed = maxSpeed;
							}
						}

						//get next obstacle group
						int rand = lastClrIndex;
						
						while (rand == lastClrIndex) {
							rand = Random.Range(0, wallColours.Length);
						}

						lastClrIndex = rand;

						// Puts the new wall three steps past the current checkpoint before
						// nextCheckPoint moves on, so three walls stay ahead.
						GameObject temp = Instantiate(Obstacles[Random.Range(0, Obstacles.Length)], 
						                              new Vector3(0, 0 , nextCheckPoint + (checkPointStep * initialSpawn)),
						                              Quaternion.Euler(new Vector3(0, 180, 0))) as GameObject;
						temp.renderer.material.color = wallColours[rand];
						CurrentObstacles.Add(temp);

						//increment next checkpoint
						nextCheckPoint += checkPointStep;
						
						// Walks backwards so a removal does not shift entries still to be visited;
						// walls more than 10 units behind are destroyed.
						for (int i = CurrentObstacles.Count - 1; i >= 0 ; i--) {
							//check if we can delete obstacle
							if (((GameObject)CurrentObstacles[i]).transform.position.z < transform.position.z - 10) {
								DestroyImmediate((GameObject)CurrentObstacles[i]);
								CurrentObstacles.Remove(CurrentObstacles[i]);
							}
						}
					}
				} else {
					Vector3 curPos = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
					// After death the camera eases toward a point 5 units behind where it was at
					// death, while facing the cube.
					GameObject.FindGameObjectWithTag("MainCamera").transform.position = Vector3.Lerp(curPos, destCamPos, Time.deltaTime * 10);

					GameObject.FindGameObjectWithTag("MainCamera").transform.LookAt(transform.position);

					// Banks any double-score points so the final score keeps them.
					bonusScore += tempBonus;
					tempBonus = 0;

					//process menu
					if (Time.fixedTime - startTime > 1.5f) {
						// Shows the death menu once 1.5 s of fixed time have passed since
						// KillCube.
						DeathMenu.gameObject.SetActive(true);
					}
				}
			} else {
				speed += 0.0005f;
				transform.position += new Vector3(0f, 0f, speed);
			}

			float adjSpeed = speed / maxSpeed;

			//accelling - last speed should be lower
			if (currentDisplayedSpeed >= destSpeed && !isNegativeDirection) {
				// In either direction, once the displayed value reaches destSpeed it becomes the
				// new base.
				startSpeed = currentDisplayedSpeed;
			//decellarating - last speed should be higher
			} else if (currentDisplayedSpeed >= destSpeed && isNegativeDirection) {
				startSpeed = currentDisplayedSpeed;
			}

			if (currentDisplayedSpeed != adjSpeed) {
				// Moves the gauge by a thirtieth of the gap between destSpeed and its base each
				// frame.
				currentDisplayedSpeed += (destSpeed - startSpeed) / 30;

				if (currentDisplayedSpeed > 1) {
					currentDisplayedSpeed = 1;
				}

				// For example, 0.35 gives 50% and a needle at -42°, while full speed gives -84°.
				float destValue = currentDisplayedSpeed / maxSpeed;
				
				if (destValue > 1) {
					destValue = 1;
				}

				float destRot = destValue * -84;

				// Floors to a whole percent.
				speedText.text = Mathf.Floor(destValue * 100) + "%";
				speedBarIndicator.transform.eulerAngles = new Vector3(0f, 0f, destRot);
			}

			// Only when an earlier highscore exists, and only once per run.
			if (highScore > 0 && currentScore > highScore && !hasAnnouncedHighscore) {
				hasAnnouncedHighscore = true;
				PlayClip(9);
			}

			scoreText.text = currentScore.ToString() + "m";

			CheckDistance();
		}
	}

	void CheckDistance() {
		// With else-if, each frame checks only the highest band reached. For example, a jump from
		// 900 to 2100 plays the 2000 clip, and the 1000 one is skipped.
		if (currentScore > 5000) {
			if (!hasAnnouncedDistance[4]) {
				hasAnnouncedDistance[4] = true;
				PlayClip(14);
			}
		} else if (currentScore > 4000) {
			if (!hasAnnouncedDistance[3]) {
				hasAnnouncedDistance[3] = true;
				PlayClip(13);
			}
		} else if (currentScore > 3000) {
			if (!hasAnnouncedDistance[2]) {
				hasAnnouncedDistance[2] = true;
				PlayClip(12);
			}
		} else if (currentScore > 2000) {
			if (!hasAnnouncedDistance[1]) {
				hasAnnouncedDistance[1] = true;
				PlayClip(11);
			}
		} else if (currentScore > 1000) {
			if (!hasAnnouncedDistance[0]) {
				hasAnnouncedDistance[0] = true;
				PlayClip(10);
			}
		}
	}
	
	void OnCollisionEnter() {
		KillCube();
	}

	void KillCube() {
		// The isAlive guard means later misses or collisions do nothing more.
		if (isAlive) {
			Handheld.Vibrate();
			PlayClip(18);

			gameMenu.gameObject.SetActive(false);
			isAlive = false;
			// Shows the cube again, since MovementScript hides it when the camera is close.
			renderer.enabled = true;

			destCamPos = GameObject.FindGameObjectWithTag("MainCamera").transform.position - new Vector3(0, 0, 5);

			// Gravity drops the cube, and startTime starts the 1.5 s menu delay.
			GetComponent<Rigidbody>().useGravity = true;
			startTime = Time.fixedTime;
		}
	}

	void GeneratePowerup() {
		// Values 1–10, so half the calls place a pickup.
		int rand = Random.Range (1, 11);

		if (rand <= 5) {
			int rand1 = Random.Range(0, 10);
			int rand2;

			//most common should be crates

			if (rand1 < 7) {
				// A crate (index 0) 70% of the time, otherwise 1–3 with equal odds.
				rand2 = 0;
			} else {
				rand2 = Random.Range(1, 4);
			}

			// Integer Random.Range gives -1 or 0 on each axis; z falls halfway between the walls
			// one and two steps past the checkpoint.
			powerups[rand2].transform.position = new Vector3(Random.Range(-1, 1), 
			                                                 Random.Range(-1, 1), 
			                                                 nextCheckPoint + (2 * checkPointStep) - checkPointStep / 2);

			// The light sits 5 units behind the pickup.
			powerupLight.transform.position = powerups[rand2].transform.position - new Vector3(0, 0, 5);

			currentPowerupSpawned = rand2;

			print ("Powerup " + rand2 + " has been spawned.");
		}
	}

	void CheckPowerup () {
		// Once the cube passes the pickup, it counts as gone.
		if (powerups[currentPowerupSpawned].transform.position.z < transform.position.z) {
			currentPowerupSpawned = -1;
		}
	}

	public void PlayClip(int clipIndex) {
		// AudioManager skips playback when "Muted" is 2.
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioManager>().PlayClip(clipIndex);
	}

	public void StartDoubleScore() {
		// tempBonus is measured from this truncated z.
		startLocationZ = (int)transform.position.z;
		shouldDoubleScore = true;
	}

	public void EndDoubleScore() {
		shouldDoubleScore = false;

		// Banks the doubled points before they are zeroed.
		bonusScore += tempBonus;
		tempBonus = 0;
	}
}
