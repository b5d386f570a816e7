/*
 * Holds a GoKit tween so StopRunningTween can stop it; a null tween is skipped.
 */
using UnityEngine;

public class TweenObject : MonoBehaviour {
	public GoTween _tween;
	
	public void StopRunningTween(){
		if(_tween!=null)
			_tween.stop();
	}
}
