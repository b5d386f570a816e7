using UnityEngine;

/// <summary>
/// Sits on the player of this machine and hands it to the other scripts.
/// </summary>
public class GameManager : MonoBehaviour {
	public static Transform localPlayer;
	
	void Awake(){
		localPlayer=transform;
	}
}
