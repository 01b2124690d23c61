/*
 * Steers the cube across a 5-by-5 grid of lanes, with offsets -2 to 2 on x and y. It uses one of
 * three control styles stored under "Control": tilt, swipe or pointer position. Each frame it
 * rereads the style, updates offsetX and offsetY, then eases the cube and the camera toward that
 * lane. While powerup 2 is active, the camera is held behind the cube instead. Nothing moves once
 * MapSpawner reports death or the pause menu is up.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovementScript : MonoBehaviour {

	private Vector3 restPosition = new Vector3(0, 0, -1);
	private Vector2 fingerStartPos = Vector2.zero;
	public Button recalibrateButton;

    public PauseMenu pauseMenuObject;
    PauseMenu pauseMenu;

    public Text debugString;

	float minSwipeDist = 10f;
	/// <summary>
	/// The target lane on each axis, kept within -2 to 2.
	/// </summary>
	int offsetX;
	int offsetY;

	bool isSwipe;
	Quaternion calibrationRotation;
	/// <summary>
	/// 0 is tilt, 1 is swipe, 2 is pointer position.
	/// </summary>
	int controlStyle = 1;

	public void Start () {
		//get pauseMenu script
		pauseMenu = pauseMenuObject.GetComponent<PauseMenu>();

		// Takes the device's pose at start as neutral.
		Calibrate ();
		controlStyle = PlayerPrefs.GetInt ("Control");
	}

	/// <summary>
	/// Cycles 0, 1, 2, 0 and saves the result; any other stored value becomes 0.
	/// </summary>
	public void ChangeTouch() {
		if (controlStyle == 0) {
			controlStyle = 1;
		} else if (controlStyle == 1){
			controlStyle = 2;
		} else {
			controlStyle = 0;
		}

		PlayerPrefs.SetInt ("Control", controlStyle);
	}

	void Update () {
		// Rereading each frame picks up changes made by ChangeTouch.
		controlStyle = PlayerPrefs.GetInt ("Control");

		if (controlStyle == 0) {
			// The recalibrate button is shown only for tilt.
			recalibrateButton.gameObject.SetActive(true);
		} else {
			recalibrateButton.gameObject.SetActive(false);
		}

		//check we are allowed to move player
		if (GetComponent<MapSpawner>().isAlive && !pauseMenu.isPaused) {
			float x = 0;
			float y = 0;

			if (controlStyle == 0) {
				//get values
				Vector3 accelerationRaw = Input.acceleration;
				// Rotating by the calibration measures tilt from the pose held when Calibrate ran.
				Vector3 acceleration = calibrationRotation * accelerationRaw;
				
				x = acceleration.x;
				y = acceleration.y;
				
				//determine left or right
				//deadzones between 0.1 and 0.3
				float noTurnDeadzone = 0.125f;
				// A 0.05 margin each way gives hysteresis. From lane 0, x above 0.175 moves to 1,
				// and it returns only below 0.075. Lane 1 moves to 2 above 0.3 and back below 0.2.
				// The lane changes by at most one per frame.
				float doubleTurnDeadzone = 0.25f;

				//test x
				if (offsetX == -2) {
					if (x > -doubleTurnDeadzone + 0.05) {
						offsetX = -1;
					}
				} else if (offsetX == -1) {
					if (x > -noTurnDeadzone + 0.05) {
						offsetX = 0;
					} else if (x < -doubleTurnDeadzone - 0.05) {
						offsetX = -2;
					}
				} else if (offsetX == 0) {
					if (x > noTurnDeadzone + 0.05) {
						offsetX = 1;
					} else if (x < -noTurnDeadzone - 0.05) {
						offsetX = -1;
					}
				} else if (offsetX == 1) {
					if (x > doubleTurnDeadzone + 0.05) {
						offsetX = 2;
					} else if (x < noTurnDeadzone - 0.05) {
						offsetX = 0;
					}
				} else if (offsetX == 2) {
					if (x < doubleTurnDeadzone - 0.05) {
						offsetX = 1;
					}
				}

				//test y
				if (offsetY == -2) {
					// Y uses the same thresholds and margins as X.
					if (y > -doubleTurnDeadzone + 0.05) {
						offsetY = -1;
					}
				} else if (offsetY == -1) {
					if (y > -noTurnDeadzone + 0.05) {
						offsetY = 0;
					} else if (y < -doubleTurnDeadzone - 0.05) {
						offsetY = -2;
					}
				} else if (offsetY == 0) {
					if (y > noTurnDeadzone + 0.05) {
						offsetY = 1;
					} else if (y < -noTurnDeadzone - 0.05) {
						offsetY = -1;
					}
				} else if (offsetY == 1) {
					if (y > doubleTurnDeadzone + 0.05) {
						offsetY = 2;
					} else if (y < noTurnDeadzone - 0.05) {
						offsetY = 0;
					}
				} else if (offsetY == 2) {
					if (y < doubleTurnDeadzone - 0.05) {
						offsetY = 1;
					}
				}
			} else if (controlStyle == 1) {
				if (Input.touchCount > 0) {
					foreach (Touch touch in Input.touches) {
						switch (touch.phase) {
						case TouchPhase.Began :
							isSwipe = true;
							// Every touch shares this one start point.
							fingerStartPos = touch.position;
							break;
						case TouchPhase.Canceled :
							isSwipe = false;
							break;
						case TouchPhase.Ended :
							// Measured in screen pixels; anything up to 10 counts as a tap and is
							// ignored.
							float gestureDist = (touch.position - fingerStartPos).magnitude;
							
							if (isSwipe && gestureDist > minSwipeDist) {
								Vector2 direction = touch.position - fingerStartPos;
								Vector2 swipeType = Vector2.zero;
								
								//determine horiztonal or vertical
								if (Mathf.Abs (direction.x) > Mathf.Abs (direction.y)) {
									// The larger axis wins, so a diagonal swipe moves on one axis
									// only, e.g. (30, 20) moves right.
									swipeType = Vector2.right * Mathf.Sign (direction.x);
								} else {
									swipeType = Vector2.up * Mathf.Sign (direction.y);
								}
								
								//process x 
								if (swipeType.x != 0.0f) {
									if (swipeType.x > 0.0f) {
										//swiped right
										if (offsetX < 2) {
											offsetX += 1;
										}
									} else {
										//swiped left
										if (offsetX > -2) {
											offsetX -= 1;
										}
									}
								}
								
								if (swipeType.y != 0.0f) {
									if (swipeType.y > 0.0f) {
										//swiped up
										if (offsetY < 2) {
											offsetY += 1;
										}
									} else {
										//swiped down
										if (offsetY > -2) {
											offsetY -= 1;
										}
									}
								}
							}
							break;
						}
					}
				}
			} else if (controlStyle == 2) {
				// These are fractions of the screen size, and each fifth maps to one lane, e.g.
				// 70% across gives offsetX 1. A point exactly on a boundary, or off screen,
				// matches no band and leaves the lane unchanged.
				float screenWidthPercent = Input.mousePosition.x / Screen.width;
				float screenHeightPercent = Input.mousePosition.y / Screen.height;
				
				if (screenWidthPercent > 0.0f && screenWidthPercent < 0.2) {
					offsetX = -2;
				} else if (screenWidthPercent > 0.2 && screenWidthPercent < 0.4) {
					offsetX = -1;
				} else if (screenWidthPercent > 0.4 && screenWidthPercent < 0.6) {
					offsetX = 0;
				} else if (screenWidthPercent > 0.6 && screenWidthPercent < 0.8) {
					offsetX = 1;
				} else if (screenWidthPercent > 0.8 && screenWidthPercent < 1) {
					offsetX = 2;
				}
				
				if (screenHeightPercent > 0.0f && screenHeightPercent < 0.2) {
					offsetY = -2;
				} else if (screenHeightPercent > 0.2 && screenHeightPercent < 0.4) {
					offsetY = -1;
				} else if (screenHeightPercent > 0.4 && screenHeightPercent < 0.6) {
					offsetY = 0;
				} else if (screenHeightPercent > 0.6 && screenHeightPercent < 0.8) {
					offsetY = 1;
				} else if (screenHeightPercent > 0.8 && screenHeightPercent < 1) {
					offsetY = 2;
				}
			}

			// With powerup 2 the cube is shown and does not move toward its lane, and the camera
			// sits 10 units behind it at the centre.
			if (GetComponent<PowerupManager>().currentPowerup == 2) {
				renderer.enabled = true;
				GameObject.FindGameObjectWithTag("MainCamera").transform.position = new Vector3(0f, 0f, transform.position.z - 10);
			} else {
				// Covers Time.deltaTime times 10 of the remaining distance each frame, e.g. about
				// a sixth at 60 fps, and keeps z because MapSpawner moves the cube forward.
				transform.position = Vector3.Lerp (transform.position, new Vector3 (offsetX, offsetY, transform.position.z), Time.deltaTime * 10);
				// The camera chases the same lane and the cube's own z.
				GameObject.FindGameObjectWithTag("MainCamera").transform.position = Vector3.Lerp(GameObject.FindGameObjectWithTag("MainCamera").transform.position, new Vector3 (offsetX, offsetY, transform.position.z), Time.deltaTime * 10);
				
				// The cube is hidden while the camera is within 1 unit behind it; KillCube shows
				// it again.
				if (transform.position.z - GameObject.FindGameObjectWithTag("MainCamera").transform.position.z < 1.0f && GetComponent<MapSpawner>().isAlive) {
					renderer.enabled = false;
				}
			}
		}
	}

	void Calibrate() {
		Vector3 acceleration = Input.acceleration;
		
		// Stores the rotation that turns the current reading into (0, 0, -1).
		calibrationRotation = Quaternion.FromToRotation(acceleration, restPosition);
	}
}
