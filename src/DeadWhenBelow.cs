/*
 * Declares a deadZone reference and player-tracking fields, but defines no behavior.
 */
using UnityEngine;

public class DeadWhenBelow : MonoBehaviour {
	
	public Transform deadZone;
	
	Transform[] list_playerTransforms;
	bool isPlayerAssign;
}
