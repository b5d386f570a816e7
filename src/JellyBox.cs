/*
 * Squashes a box down while something presses it and springs it back when pressing stops, using Go
 * tweens and shared settings from JellyBoxProperty.
 */
using UnityEngine;

public class JellyBox : TweenObject {
	
	Vector3 originPos;
	GoTweenConfig tweenConfig;
	
	public int curstate=0;
	public int newState=0;
	
	float downPercent=0;
	
	Material myMaterial;
	
	Renderer myRenderer;
	
	void Awake(){
		originPos=transform.position;
		myRenderer=GetComponentInChildren<Renderer>();
		myMaterial=myRenderer.sharedMaterial;
	}
	
	/// <summary>
	/// Must be called every frame while pressed: Update resets newState to 0 at its end, so one
	/// frame without PressDown starts the return tween.
	/// </summary>
	public void PressDown(float p){
		downPercent=Mathf.Clamp(p,0,1);
		newState=-1;
	}
	
	void Update () {
		// Tweens start only on a change of state, so while the box stays pressed, new p values do
		// not move it further.
		if(curstate!=newState){
			curstate=newState;
			
			
			if(curstate==0){
				StopRunningTween();
				
				_tween=Go.to (transform, MonoSingleton<JellyBoxProperty>.instance.backTime,
					new GoTweenConfig()
					.setEaseType(MonoSingleton<JellyBoxProperty>.instance.backEase)
					.position(originPos)
					.scale(Vector3.one)
				);
				
				
				// Restores the material cached in Awake.
				myRenderer.sharedMaterial=myMaterial;
			}else if(curstate==-1){
				StopRunningTween();
				
				// With a maxDown of 0.5 and p of 0.4, the target sits 0.2 below the starting
				// position.
				Vector3 newPos=originPos+Vector3.down*MonoSingleton<JellyBoxProperty>.instance.maxDown*downPercent;
				
				_tween=Go.to (transform, MonoSingleton<JellyBoxProperty>.instance.downTime,
					new GoTweenConfig()
					.setEaseType(MonoSingleton<JellyBoxProperty>.instance.downEase)
					.position(newPos)
					.scale(MonoSingleton<JellyBoxProperty>.instance.downScale)
				);
				
				myRenderer.sharedMaterial=MonoSingleton<JellyBoxProperty>.instance.downMaterial;
			}
		}
		newState=0;
	}
}
