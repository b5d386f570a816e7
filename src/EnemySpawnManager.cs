/*
 * On Awake, picks numberOfplayer indices from list_allPlayer with AbUtilRand.RandRangeSeq,
 * network-instantiates each prefab by name as a scene object at the RestZone position, and
 * respawns it.
 */
using UnityEngine;

public class EnemySpawnManager : MonoBehaviour {

	public GameObject[] list_allPlayer;
	public int numberOfplayer=3;
	
	void Awake () {
		int[] r_player=AbUtilRand.RandRangeSeq(0,list_allPlayer.Length,numberOfplayer);
		
		foreach(int i in r_player){
			
		GameObject newObj=PhotonNetwork.InstantiateSceneObject(list_allPlayer[i].name, RestZone.staticTransform.position, Quaternion.identity, 0, null);
				
			
			newObj.GetComponent<PlayerControl>().DoReSpawn();
			
			Debug.Log(list_allPlayer[i].name);
			
		}
	}
	
	
}
