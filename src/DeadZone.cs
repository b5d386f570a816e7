/*
 * On collision with a living player, clears the player's armor before dealing 999 damage through
 * that player's own photonView.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour {
	void OnCollisionEnter(Collision other){
		GameObject obj=other.gameObject;
		PlayerControl thePlayer=obj.GetComponent<PlayerControl>();
		if(thePlayer!=null){
			if(!thePlayer.isDie){
				Debug.Log(thePlayer.name+ "is in dead zone");
				
				PlayerArmor armor=new PlayerArmor();
				armor.ClearArmor();
				
				thePlayer.DoSetArmor(armor);
				
				thePlayer.DoDamage(thePlayer.photonView, 999, Vector3.zero,0);
			}
		}
	}
}
