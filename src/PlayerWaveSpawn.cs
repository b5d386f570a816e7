using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// While the round is played and every fighter of another team than the local player's is dead, it
/// brings them back one level up and counts the wave.
/// </summary>
public class PlayerWaveSpawn : MonoBehaviour {
	public int totalWave=1;
	
	void Update(){
		if(!GameplayLogic.isGamePlaying)
			return;
		int myTeam=GameManager.localPlayer.GetComponent<PlayerControl>().team;
		List<PlayerControl> enemies=new List<PlayerControl>();
		foreach(PlayerControl pc in FindObjectsOfType<PlayerControl>()){
			if(pc.team!=myTeam){
				if(!pc.isDie)
					return;
				enemies.Add(pc);
			}
		}
		if(enemies.Count==0)
			return;
		foreach(PlayerControl pc in enemies){
			AutoUpStat upStat=pc.GetComponent<AutoUpStat>();
			if(upStat!=null)
				upStat.UpStat(1);
			pc.DoReSpawn();
		}
		totalWave++;
	}
}
