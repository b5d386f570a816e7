using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's saved data.
/// </summary>
public class DataManager : MonoSingleton<DataManager> {
	public bool isConnectedFB;
	public GoldAndDiamon goldAndDiamon=new GoldAndDiamon();
	public CharInventory charInventory=new CharInventory();
}

[System.Serializable]
public class GoldAndDiamon {
	public long gold;
}

[System.Serializable]
public class CharInventory {
	public Dictionary<string, CharacterStat> characterStats=new Dictionary<string, CharacterStat>();
	
	/// <summary>The stat stored for an owned character.</summary>
	public CharacterStat GetCharacterStat(string nameID){
		return characterStats[nameID];
	}
}
