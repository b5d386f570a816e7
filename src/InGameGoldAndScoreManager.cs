using UnityEngine;

/// <summary>
/// The round's gold and score. The gold starts at the saved gold; the round's pickups add to it.
/// </summary>
public class InGameGoldAndScoreManager : MonoBehaviour {
	public long totalGold;
	public int totalScore;
	
	void Start(){
		totalGold=MonoSingleton<DataManager>.instance.goldAndDiamon.gold;
	}
}
