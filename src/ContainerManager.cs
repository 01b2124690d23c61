/*
 * Recolours and recycles a row of corridor containers as the player moves. StartTransition records
 * a start z, an end z and a target colour. Each Update blends the colour by how far the player has
 * travelled between the two, and moves any container more than 30 units behind to the front.
 */
using UnityEngine;

public class ContainerManager : MonoBehaviour {

	public Transform playerObject;
	private Color currentColour = new Color(0.31f, 0.31f, 0.31f, 1);
	private Color destinationColour;
	private float startPosZ;
	private float endPosZ;
	public GameObject[] containers;
	public GameObject EndWall;

	private Color startColour;

	// Use this for initialization
	void Start () {
		playerObject = GameObject.FindGameObjectWithTag("Player").transform;
	}

	public void StartTransition(float destPos, Color destColour) {
		startColour = currentColour;
		startPosZ = playerObject.transform.position.z;
		endPosZ = destPos;
		destinationColour = destColour;
	}

	// Update is called once per frame
	void Update () {
		float lerp;

		// This is the fraction of the way from startPosZ to endPosZ. For example, start 10, end 20
		// and player at 15 give 0.5, and Color.Lerp clamps the fraction to 0–1.
		lerp = (playerObject.transform.position.z - startPosZ) / (endPosZ - startPosZ);

		currentColour = Color.Lerp(startColour, destinationColour, lerp);

		foreach (GameObject container in containers) {
			if (playerObject.position.z - container.transform.position.z > 30) {
				// Jumps ahead by the whole chain, e.g. 4 containers move 120, so they stay
				// contiguous, and the end wall follows the one just moved.
				container.transform.position += new Vector3(0f, 0f, containers.Length * 30);
				EndWall.transform.position = container.transform.position;
			}
			container.renderer.material.color = currentColour;
		}
	}
}
