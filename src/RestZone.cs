using UnityEngine;

/// <summary>
/// Where fighters are spawned.
/// </summary>
public class RestZone : MonoBehaviour {
	public static Transform staticTransform;
	
	void Awake(){
		staticTransform=transform;
	}
}
