using UnityEngine;
using System.Collections;

/// <summary>
/// Native UI, analytics and the ads counter, kept across scenes.
/// </summary>
public class NativeSingleton : MonoSingleton<NativeSingleton> {
	public GameObject nativeUIContainer;
	public GoogleAnalyticsV3 googleAnalytics;
	public int adsCounter;
	
	private GameObject loader;
	
	void Awake(){
		googleAnalytics=gameObject.AddComponent<GoogleAnalyticsV3>();
	}
	
	/// <summary>
	/// Shows a loader with the text. If it is still open after the given seconds, it closes and the
	/// method is sent to the target.
	/// </summary>
	public void CreateLoaderInSceneWidget(string text, GameObject target, float seconds, string method){
		CloseLoaderInSceneWidget();
		loader=new GameObject("Loader");
		loader.transform.parent=nativeUIContainer.transform;
		loader.AddComponent<UILabel>().text=text;
		StartCoroutine(LoaderTimeOut(loader, target, seconds, method));
	}
	
	IEnumerator LoaderTimeOut(GameObject myLoader, GameObject target, float seconds, string method){
		yield return new WaitForSeconds(seconds);
		if(loader==myLoader && myLoader!=null){
			CloseLoaderInSceneWidget();
			target.SendMessage(method);
		}
	}
	
	public void CloseLoaderInSceneWidget(){
		if(loader!=null)
			Destroy(loader);
		loader=null;
	}
}
