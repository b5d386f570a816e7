/*
 * Forwards OnAnimatorMove from the animated child to the root's PlayerControl.OnAnimatorMoveRoot.
 */
using UnityEngine;

public class BaseOnAnimateMove : MonoBehaviour {
	
	Transform root;
	PlayerControl myControl;
	
	void Awake(){
		root=transform.root;
		myControl=root.GetComponent<PlayerControl>();
	}
	
	void OnAnimatorMove(){
		myControl.OnAnimatorMoveRoot();
	}
}
