/*
 * Drives a computer-controlled fighter through an Animator state machine. Update measures distance
 * and angle to the target, checks for a Bound-layer wall ahead, and writes these flags and
 * stateTime into Animator parameters. The Animator's transitions choose the state, and
 * OnAnimatorMove acts on it through PlayerControl, then sets finish flags that Update feeds back.
 * Start must finish first, since both callbacks read fields it fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AISimple : MonoBehaviour {
	/// <summary>
	/// Set last in Start; until then Update and OnAnimatorMove return at once.
	/// </summary>
	private bool startAI;
	
	private Animator animator;
	private PlayerControl myControl;
	private Transform myTransform;
	
	private Vector3 toPlayerDir;
	private float toPlayerDistance;
	private float toPlayerDeltaAngleFromDir;
	public float skillRange;
	
	private bool isInHuntRange;
	private bool isInAttackRange;
	/// <summary>
	/// Each finish flag is cleared on entering its Animator state and set once that state's
	/// condition holds, which lets the Animator move on.
	/// </summary>
	private bool isAttackFinish;
	private bool isStartAttack;
	private bool isWaitFinish;
	private bool isRunFinish;
	private bool isHaveTarget;
	
	private bool isHuntFinish;
	
	private bool isTargetDown;
	
	private bool isUseSkill;
	private bool isUseSkillFinish;
	private bool isRunToBound;
	
	/// <summary>
	/// When skill 0 last triggered; skillFrequency seconds must pass from it before another
	/// trigger.
	/// </summary>
	private float skillTimeStamp;
	
	public float huntRange = 4;
	public float attackCombo = 1;
	public float attackAngle = 60;
	public float waitTime = 3;
	public float runTime = 1;
	public float huntTime = 5;
	public float skillFrequency = 1;
	public float stuckTime = 1.3f;
	/// <summary>
	/// Draws from AbUtilRand.RandRange(0, 100) at or below this value pick three heavy attacks; all
	/// other draws pick the light combo.
	/// </summary>
	public int hardAttackChance = 30;
	public float attackDelay = 1f;
	public float changeTargetTime = 4;
	
	
	
	/// <summary>
	/// Layer-0 state seen last; a change of its hash restarts enterStateTime, and stateTime counts
	/// seconds from it.
	/// </summary>
	private AnimatorStateInfo oldState;
	private float enterStateTime;
	private float stateTime;
	
	[System.NonSerialized] public Transform targetTransform;
	[System.NonSerialized] public PlayerControl targetControl;
	
	
	private float lastChangeTargetTime;

	
	private List<PlayerControl> list_otherTeamPlayerControl;
	private int lastTargetIndex;
	private int playerIndex;
	
	private PlayerControl playerControl;
	
	
	// Use this for initialization
	IEnumerator Start () {
		yield return null;
		
		
		animator=GetComponent<Animator>();
		
		oldState=animator.GetCurrentAnimatorStateInfo(0);
		myControl=transform.root.GetComponent<PlayerControl>();
			
		list_otherTeamPlayerControl=myControl.GetOtherTeamPlayer();
		
		lastTargetIndex=AbUtilRand.RandRange(0, list_otherTeamPlayerControl.Count-1);
			
			
		targetTransform=null;
		targetControl=null;
		
			
		myTransform=myControl.myTransform;
			
		enterStateTime=Time.time;
		lastChangeTargetTime=Time.time;
		
		startAI=true;
		
		skillTimeStamp=Time.time;
		
	
	}
	
	void Update(){
		if(!startAI)
			return;
			
		
		
		isTargetDown=false;
		
		if(myControl.isMoving){
			RaycastHit hit;
			
			// Looks 2 units ahead, hitting only the Bound layer, and only while moving.
			if(Physics.Raycast(myControl.myTransform.position, myControl.myTransform.forward, out hit, 2, 1<<LayerMask.NameToLayer("Bound"))){
				isRunToBound=true;
			}else{
				isRunToBound=false;
			}
		}else{
			isRunToBound=false;
		}
		
		
		
		
		if(isHaveTarget){
			toPlayerDir=targetTransform.position-myTransform.position;
			toPlayerDistance=toPlayerDir.magnitude;
			toPlayerDir.Normalize();
			
			if(toPlayerDistance<=huntRange){
				isInHuntRange=true;
			}else{
				isInHuntRange=false;
			}
			
			toPlayerDeltaAngleFromDir=Mathf.Abs(Vector3.Angle(myTransform.forward,toPlayerDir));
			
			// Attack needs a distance of at most 2 and a facing angle within attackAngle: 1.5
			// units at 45 degrees with attackAngle 60 qualifies, and 2.5 units does not.
			if(toPlayerDistance<=2 && toPlayerDeltaAngleFromDir<=attackAngle ){
				isInAttackRange=true;
			}else{
				isInAttackRange=false;
			}
			
			isTargetDown=targetControl.isSick;
			
			// isUseSkill stays true until the UseSkill state clears it on entry or the target is
			// lost.
			if(myControl.IsSkillReady(0) && toPlayerDistance<=skillRange && Time.time-skillTimeStamp>=skillFrequency ){
				skillTimeStamp=Time.time;
				isUseSkill=true;
			}

		}else{
			isUseSkill=false;
			isInHuntRange=false;
			isInAttackRange=false;
		}

		
		animator.SetBool("IsHaveTarget", isHaveTarget);
		animator.SetBool("IsInHuntRange", isInHuntRange);
		animator.SetBool("IsHuntFinish", isHuntFinish);
		
		animator.SetBool("IsInAttackRange", isInAttackRange);
		animator.SetBool("IsAttackFinish", isAttackFinish);
		animator.SetBool("IsWaitFinish", isWaitFinish);
		animator.SetBool("IsRunFinish", isRunFinish);
		
		animator.SetBool("IsTargetDown", isTargetDown);
		
		animator.SetFloat("StateTime", stateTime);
		animator.SetBool("IsUseSkill", isUseSkill);
		animator.SetBool("IsUseSkillFinish", isUseSkillFinish);
		animator.SetBool("IsRunToBound", isRunToBound);
		
		
	}
	
	void OnAnimatorMove(){
		if(!startAI)
			return;
			
		AnimatorStateInfo currentState=animator.GetCurrentAnimatorStateInfo(0);
			
			
		bool isEnter=false;
		if(currentState.nameHash!=oldState.nameHash){
			enterStateTime=Time.time;
			isEnter=true;
			oldState=currentState;
		}
		stateTime=Time.time-enterStateTime;
		
		
		// Input is zero by default, so only Hunt and Run move the character.
		myControl.DoMoveInput(0, 0);
		
		if(currentState.IsName("Base Layer.Idle")){
			
		}else if(currentState.IsName("Base Layer.ChooseTarget")){
			if(isEnter){
				isHaveTarget=false;
			}
			
			if(!isHaveTarget){
				if(!isHaveTarget){
					if(list_otherTeamPlayerControl.Count>0){
						// Tries up to 11 opponents round-robin, skipping those with isSick set;
						// with 3 opponents and lastTargetIndex 2, the first try is 3 % 3 = 0. If
						// all are sick, isHaveTarget stays false.
						for(int i=0;i<=10;i++){
							lastTargetIndex++;
							lastTargetIndex=lastTargetIndex%(list_otherTeamPlayerControl.Count);
							SetTarget(lastTargetIndex);
							
							if(targetControl.isSick)
								continue;
							isHaveTarget=true;
								
							break;
						}
						
					}
				}
			}
			
		}else if(currentState.IsName("Base Layer.Hunt")){
			if(isEnter){
				isHuntFinish=false;
			}
			
			// Steers along the direction found in Update, on the ground plane.
			myControl.DoMoveInput(toPlayerDir.x, toPlayerDir.z);
			
			if(stateTime>=huntTime){
				isHuntFinish=true;
			}
			
			
		}else if(currentState.IsName("Base Layer.Attack")){
			if(isEnter){
				isAttackFinish=false;
				isStartAttack=false;
			}
			
			if(!isStartAttack && stateTime>=attackDelay){
				int rand=AbUtilRand.RandRange(0, 100);
				
				if(rand<=hardAttackChance){
					for(int i=0; i<3;i++){
						myControl.DoAttackH();
					}
				}else{
					
					// Loops while i < attackCombo, so 1 gives one light attack and 1.5 gives two.
					for(int i=0; i<attackCombo;i++){
						myControl.DoAttackL();
					}
				}
				isStartAttack=true;
			}
			
			// Finishes when PlayerControl reports no attack in progress.
			if(isStartAttack && !myControl.isAttack){
				isAttackFinish=true;
			}
		}else if(currentState.IsName("Base Layer.Wait")){
			if(isEnter){
				isWaitFinish=false;
			}
			
			if(stateTime>=waitTime){
				isWaitFinish=true;
			}
		}else if(currentState.IsName("Base Layer.Run")){
			if(isEnter){
				isRunFinish=false;
			}
			
			
			if(stateTime>=runTime){
				isRunFinish=true;
			}
			
			myControl.DoMoveInput(-toPlayerDir.x, -toPlayerDir.z);
			
		}else if(currentState.IsName("Base Layer.UseSkill")){
			
			if(isEnter){
				isUseSkill=false;
				isUseSkillFinish=false;
				// Skill 0 fires once on entry, and isUseSkillFinish is set on the same frame.
				myControl.DoSpecial(0);
			}
			
			
			isUseSkillFinish=true;
		}
	}
	
	
	private void SetTarget(int tIndex){
		targetTransform=list_otherTeamPlayerControl[tIndex].myTransform;
		targetControl=targetTransform.GetComponent<PlayerControl>();
	}
}
