// Stand-in for GoKit, the tween library: Go is a component that makes itself on first use and, each
// frame, moves every live tween's position and scale from their start values to the targets.
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType { Linear, QuadIn, QuadOut }

public class GoTweenConfig {
	internal GoEaseType ease;
	internal Vector3? toPosition, toScale;
	public GoTweenConfig setEaseType(GoEaseType easeType){ ease=easeType; return this; }
	public GoTweenConfig position(Vector3 endValue){ toPosition=endValue; return this; }
	public GoTweenConfig scale(Vector3 endValue){ toScale=endValue; return this; }
}

public class GoTween {
	internal Transform target;
	internal float duration, elapsed;
	internal GoTweenConfig config;
	Vector3 fromPosition, fromScale;

	internal GoTween(Transform target, float duration, GoTweenConfig config){
		this.target=target;
		this.duration=duration;
		this.config=config;
		fromPosition=target.position;
		fromScale=target.localScale;
	}

	public void restart(bool skipDelay){
		elapsed=0;
		Apply();
		if(!Go.tweens.Contains(this)) Go.tweens.Add(this);
	}

	public void stop(){ Go.tweens.Remove(this); }

	/// <summary>
	/// This stub tweens only position and scale with three ease types. GoKit's own config also
	/// offers many more properties and eases.
	/// </summary>
	internal void Apply(){
		float t=duration<=0 ? 1 : Mathf.Clamp(elapsed/duration, 0, 1);
		if(config.ease==GoEaseType.QuadIn) t=t*t;
		else if(config.ease==GoEaseType.QuadOut) t=t*(2-t);
		if(config.toPosition.HasValue) target.position=fromPosition+(config.toPosition.Value-fromPosition)*t;
		if(config.toScale.HasValue) target.localScale=fromScale+(config.toScale.Value-fromScale)*t;
	}
}

public class Go : MonoBehaviour {
	internal static List<GoTween> tweens=new List<GoTween>();
	static Go instance;

	public static GoTween to(Transform target, float duration, GoTweenConfig config){
		if(instance==null){
			instance=new GameObject("GoKit").AddComponent<Go>();
			tweens.Clear();
		}
		GoTween tween=new GoTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}

	void Update(){
		foreach(GoTween tween in tweens.ToArray()){
			if(tween.target==null){ tweens.Remove(tween); continue; }
			tween.elapsed+=Time.deltaTime;
			tween.Apply();
			if(tween.elapsed>=tween.duration) tweens.Remove(tween);
		}
	}
}
