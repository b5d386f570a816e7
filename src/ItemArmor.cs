/*
 * While active, keeps the item on its user and gives the user a new PlayerArmor with the
 * configured value and type; deactivation replaces it with a cleared PlayerArmor.
 */
using UnityEngine;

public class ItemArmor : ItemOneLifeActive {
	
	public PlayerArmor armor;
	
	protected override void OnActiveItem(){
		PlayerArmor newArmor=new PlayerArmor();
		
		newArmor.armorValue=armor.armorValue;
		newArmor.type=armor.type;
		
		base.OnActiveItem();
		
		myControl.DoSetArmor(newArmor);
	}
	
	void Update(){
		base.Update();
		if(baseItem.isActive){
			myTransform.position=baseItem.user.transform.position;
		}
	}
	
	void OnDeActiveItem(){
		
		PlayerArmor newArmor=new PlayerArmor();
		newArmor.ClearArmor();
		
		myControl.DoSetArmor(newArmor);
	}
}
