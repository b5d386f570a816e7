using UnityEngine;

/// <summary>
/// How every jelly box sinks and springs back.
/// </summary>
public class JellyBoxProperty : MonoSingleton<JellyBoxProperty> {
	public float backTime=0.3f;
	public GoEaseType backEase=GoEaseType.QuadOut;
	public float downTime=0.1f;
	public GoEaseType downEase=GoEaseType.QuadIn;
	public float maxDown=0.5f;
	public Vector3 downScale=new Vector3(1.2f, 0.8f, 1.2f);
	public Material downMaterial;
}
