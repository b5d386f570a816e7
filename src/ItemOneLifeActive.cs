using UnityEngine;

/// <summary>
/// An item that lasts one life of its user: once the user is dead it deactivates.
/// </summary>
public class ItemOneLifeActive : MonoBehaviour {
	protected BaseItem baseItem;
	protected Transform myTransform;
	protected PlayerControl myControl;
	
	void Awake(){
		baseItem=GetComponent<BaseItem>();
		myTransform=transform;
	}
	
	protected virtual void OnActiveItem(){
		myControl=baseItem.user.GetComponent<PlayerControl>();
	}
	
	protected void Update(){
		if(baseItem.isActive && myControl!=null && myControl.isDie)
			baseItem.DeActiveItem();
	}
}
