using UnityEngine;

[System.Serializable]
public class MyTweenConfig {
	public float duration=0.5f;
	public GoEaseType easeType=GoEaseType.QuadOut;
	public Vector3 scale=Vector3.one;
	
	/// <summary>A tween of the transform to this scale; restart replays it.</summary>
	public GoTween GetTween(Transform t){
		return Go.to(t, duration, new GoTweenConfig().setEaseType(easeType).scale(scale));
	}
}
