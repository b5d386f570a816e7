using UnityEngine;

/// <summary>
/// The live T of the scene, or a new one on its own GameObject when there is none. It is kept across
/// level loads.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
	private static T _instance;
	
	public static T instance {
		get {
			if(_instance==null){
				T[] found=FindObjectsOfType<T>();
				_instance=found.Length>0 ? found[0] : new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
}
