/*
 * Per-wall data: the hole's grid position, which collision reads, and a colour.
 */
using UnityEngine;

public class ObstacleStorage : MonoBehaviour {

	public int holeX;
	public int holeY;

	public Color destColor;
}
