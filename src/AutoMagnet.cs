/*
 * Each frame, finds colliders on the chosen layers within radius and gives any without a
 * MagnetChildObject one, which starts pulling toward this object after a one-second delay.
 */
using UnityEngine;

public class AutoMagnet : MonoBehaviour {

	public LayerMask layer;
	private Transform myTransform;
	
	public float radius=3;
	public float magnetForce=3;
	 
	void Awake(){
		myTransform=transform;
	}
	
	void Update () {
		Collider[] colliders=Physics.OverlapSphere(myTransform.position, radius, layer.value);
		foreach(Collider c in colliders){
			
			if(c.GetComponent<MagnetChildObject>()==null){
				MagnetChildObject moc=c.gameObject.AddComponent<MagnetChildObject>();
				StartCoroutine(moc.SetTarget(myTransform, magnetForce,1));
			}
		}
	}
}
