/*
 * Applies addCharacterStatPerLevel to the PlayerControl lv times; an lv of zero or less adds
 * nothing.
 */
using UnityEngine;

public class AutoUpStat : MonoBehaviour {

	public CharacterStat addCharacterStatPerLevel;
	private PlayerControl myControl;
	
	
	void Awake(){
		myControl=GetComponent<PlayerControl>();
	}
	
	
	public void UpStat(int lv){
		for(int i=0;i<lv;i++){
			myControl.AddStat(addCharacterStatPerLevel);
		}
	}
}
