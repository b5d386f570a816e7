/*
 * Activates an item for a user object, caching its PlayerControl, then sends OnActiveItem;
 * deactivation sends OnDeActiveItem while the object is still active, then hides it.
 */
using UnityEngine;

public class BaseItem : MonoBehaviour {

	public GameObject user;
	protected PlayerControl myControl;
	public bool isActive;
	
	public void ActiveItem(GameObject obj){
		user=obj;
		isActive=true;
		gameObject.SetActive(true);
		
		myControl=user.GetComponent<PlayerControl>();
		
		SendMessage("OnActiveItem");
	}
	
	public void DeActiveItem(){
		isActive=false;
		SendMessage("OnDeActiveItem");
		gameObject.SetActive(false);
	}
	
}
