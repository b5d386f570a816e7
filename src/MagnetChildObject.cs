/*
 * Pulls its object toward a target at a constant speed once SetTarget, run as a coroutine, has
 * waited out its delay. On the first frame with a target, it turns off gravity, zeroes velocity
 * and adds spin if a Rigidbody exists.
 */
using UnityEngine;
using System.Collections;

public class MagnetChildObject : MonoBehaviour {
	
	public Transform target;
	Transform myTransform;
	float speed=2;
	
	bool isFirst=true;
	
	public IEnumerator SetTarget(Transform t, float p, float delay){
		yield return new WaitForSeconds(delay);
		target=t;
		speed=p;
	}
	
	
	void Start () {
		myTransform=transform;
	}
	
	void Update () {
		if(target!=null){
			if(isFirst){
				isFirst=false;
				if(GetComponent<Rigidbody>()!=null){
					GetComponent<Rigidbody>().useGravity=false;
					GetComponent<Rigidbody>().velocity=Vector3.zero;	
					GetComponent<Rigidbody>().AddTorque(7,7,7);
				}else{
					Debug.Log("not rigid attach to :"+name);
				}
			}
			
			
			// Moves speed × deltaTime along the direction: a speed of 3 at 60 fps gives 0.05 units
			// per frame.
			myTransform.position+=(target.position-myTransform.position).normalized*speed*Time.deltaTime;
			
		}
	}
}
