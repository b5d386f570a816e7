/*
 * On activation, copies its radius and force onto the user's AutoMagnet, which changes how far and
 * how fast that magnet pulls.
 */
using UnityEngine;

public class ItemMagnet : MonoBehaviour {
	
	BaseItem baseItem;
	public float radius=3;
	public float magnetForce=3;
	
	void OnActiveItem() {
		baseItem=GetComponent<BaseItem>();
		AutoMagnet autoMagnet=baseItem.user.GetComponent<AutoMagnet>();
		autoMagnet.radius=radius;
		autoMagnet.magnetForce=magnetForce;
	}

}
