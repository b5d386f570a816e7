/*
 * Reads input each frame and forwards it to the local player's PlayerControl, but only while that
 * player's PhotonView is owned here. Movement axes come from CrossPlatformInputManager, and
 * pressing Fire1 starts a light attack that turns into a charge if held, which releasing Fire1
 * lets go.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class InputManager : MonoBehaviour {
	
	PlayerControl playerControl;
	
	
	bool isKeyboardActive;
	float lastKeyboardActiveTimeStamp;
	float lastAttackDownTimeStamp;
	bool isAttackDown;
	bool isCharge;
	PhotonView photonView;
	
	void Awake () {
		playerControl=GameManager.localPlayer.GetComponent<PlayerControl>();
	}
	
	
	void Start () {
	}
	
	void DoAttackL(){
		isAttackDown=true;
		lastAttackDownTimeStamp=Time.time;
		
		playerControl.DoAttackL();
	}
	
	void DoAttackH(){
		playerControl.DoAttackH();
	}
	
	void DoSpecial1(){
		playerControl.DoSpecial(0);
	}
	
	void DoJump(){
		playerControl.DoJump();
	}
	
	void DoRoll(){
		playerControl.DoRoll();
	}
	
	
	void DoCharge(){
		playerControl.DoCharge();
	}
	
	void DoRelease(){
		isAttackDown=false;
		if(isCharge){
			playerControl.DoReleaseCharge();
		}
		isCharge=false;
	}
	
	
	void Update () {
		if(playerControl.photonView.isMine){
			playerControl.DoMoveInput(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical"));
			
			
			// The else-if chain handles at most one button event per frame, in this order of
			// priority.
			if(Input.GetButtonDown("Fire1") ){
				DoAttackL();
			}else if(Input.GetButtonUp("Fire1")){
				DoRelease();
			}else if(Input.GetButtonDown("Fire2")){
				DoAttackH();
			}else if(Input.GetButtonDown("Fire3")){
				DoSpecial1();
			}else if(Input.GetButtonDown("Jump")){
				DoRoll();
			}
			// Charges once per press, since isCharge blocks repeats until DoRelease clears it; a
			// press at t = 3.0 starts the charge on the first frame at or after 3.5.
			if(isAttackDown && !isCharge && Time.time-lastAttackDownTimeStamp>=0.5f){
				Debug.Log("charge");
				playerControl.DoCharge();
				isCharge=true;
			}
			
		}
	}
}
