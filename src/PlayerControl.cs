using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fighter, on its root object: stat and hp, movement applied on the animator step, light, heavy,
/// charged and special hits on the opponents in reach, roll, jump, armor, damage, death and respawn.
/// </summary>
public class PlayerControl : MonoBehaviour {
	public string nameID;
	public int team;
	public CharacterStat stat;
	public float hp;
	public float skillCooldown=5;
	
	[System.NonSerialized] public Transform myTransform;
	[System.NonSerialized] public PhotonView photonView;
	[System.NonSerialized] public bool isMoving, isAttack, isSick, isDie;
	
	private PlayerArmor armor=new PlayerArmor();
	private Vector3 moveDir;
	private bool isCharge;
	private float attackEndTime, sickEndTime, rollEndTime, jumpStartTime=-1, jumpBaseY;
	private Dictionary<int, float> skillReadyTime;
	
	void Awake(){
		myTransform=transform;
		photonView=GetComponent<PhotonView>();
		skillReadyTime=new Dictionary<int, float>();
	}
	
	void Update(){
		if(isAttack && Time.time>=attackEndTime)
			isAttack=false;
		if(isSick && Time.time>=sickEndTime)
			isSick=false;
	}
	
	bool CanAct(){
		return !isDie && !isSick;
	}
	
	public void SetStat(CharacterStat s){
		stat=new CharacterStat();
		AddStat(s);
		hp=stat.hp;
	}
	
	/// <summary>A new object each time: copies of one prefab share the stat object they were made with.</summary>
	public void AddStat(CharacterStat s){
		CharacterStat sum=new CharacterStat();
		sum.hp=stat.hp+s.hp;
		sum.attack=stat.attack+s.attack;
		sum.speed=stat.speed+s.speed;
		stat=sum;
	}
	
	public void DoReSpawn(){
		hp=stat.hp;
		isDie=false;
		isSick=false;
		isAttack=false;
		isCharge=false;
	}
	
	public List<PlayerControl> GetOtherTeamPlayer(){
		List<PlayerControl> list=new List<PlayerControl>();
		foreach(PlayerControl pc in FindObjectsOfType<PlayerControl>()){
			if(pc.team!=team && !pc.isDie)
				list.Add(pc);
		}
		return list;
	}
	
	public void DoMoveInput(float h, float v){
		moveDir=CanAct() ? new Vector3(h, 0, v) : Vector3.zero;
		if(moveDir.magnitude>1)
			moveDir.Normalize();
		isMoving=moveDir.magnitude>0.01f;
	}
	
	public void OnAnimatorMoveRoot(){
		if(isMoving && CanAct()){
			myTransform.forward=moveDir.normalized;
			myTransform.position+=moveDir*stat.speed*Time.deltaTime;
		}
		if(Time.time<rollEndTime)
			myTransform.position+=myTransform.forward*stat.speed*3*Time.deltaTime;
		if(jumpStartTime>=0){
			// Up for 0.3 s, 1 unit high, and down again by 0.6 s.
			float t=Time.time-jumpStartTime;
			Vector3 p=myTransform.position;
			p.y=jumpBaseY+(t>=0.6f ? 0 : (0.3f-Mathf.Abs(t-0.3f))/0.3f);
			myTransform.position=p;
			if(t>=0.6f)
				jumpStartTime=-1;
		}
	}
	
	/// <summary>Hits every live opponent within range and within angle degrees of forward.</summary>
	void Hit(float damage, float range, float angle, int type){
		isAttack=true;
		attackEndTime=Time.time+0.4f;
		foreach(PlayerControl pc in GetOtherTeamPlayer()){
			Vector3 dir=pc.myTransform.position-myTransform.position;
			if(dir.magnitude<=range && Vector3.Angle(myTransform.forward, dir)<=angle)
				pc.DoDamage(photonView, damage, dir.normalized*(type==1 ? 0.3f : 0.1f), type);
		}
	}
	
	public void DoAttackL(){
		if(CanAct())
			Hit(stat.attack, 2, 60, 0);
	}
	
	/// <summary>Double damage; type 1 knocks the target down.</summary>
	public void DoAttackH(){
		if(CanAct())
			Hit(stat.attack*2, 2, 60, 1);
	}
	
	public void DoCharge(){
		isCharge=CanAct();
	}
	
	public void DoReleaseCharge(){
		if(isCharge && CanAct())
			Hit(stat.attack*3, 2.5f, 60, 1);
		isCharge=false;
	}
	
	public bool IsSkillReady(int i){
		float t;
		return CanAct() && (!skillReadyTime.TryGetValue(i, out t) || Time.time>=t);
	}
	
	public void DoSpecial(int i){
		if(!IsSkillReady(i))
			return;
		skillReadyTime[i]=Time.time+skillCooldown;
		Hit(stat.attack*2, 3, 180, 1);
	}
	
	public void DoRoll(){
		if(CanAct())
			rollEndTime=Time.time+0.3f;
	}
	
	public void DoJump(){
		if(CanAct() && jumpStartTime<0){
			jumpStartTime=Time.time;
			jumpBaseY=myTransform.position.y;
		}
	}
	
	public void DoSetArmor(PlayerArmor a){
		armor=a;
	}
	
	/// <summary>The armor takes damage up to its value first, the rest comes off hp. At 0 hp the fighter
	/// dies and the gameplay object is told.</summary>
	public void DoDamage(PhotonView attacker, float damage, Vector3 force, int type){
		if(isDie)
			return;
		float absorbed=Mathf.Clamp(damage, 0, armor.armorValue);
		armor.armorValue-=absorbed;
		hp-=damage-absorbed;
		myTransform.position+=force;
		if(type==1){
			isSick=true;
			sickEndTime=Time.time+1;
		}
		if(hp<=0){
			hp=0;
			isDie=true;
			if(GameplayLogic.gamePlayObject!=null)
				GameplayLogic.gamePlayObject.SendMessage("OnPlayerReadyToSpawn", this);
		}
	}
}
