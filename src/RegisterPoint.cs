/*
 * Plain data holder for a position and a radius.
 */
using UnityEngine;

public class RegisterPoint {
	public Vector3 position;
	public float radius;
	
}
