// Stand-in for Photon (PUN), the game's network server, which is not rebuilt: offline, this machine
// owns every view, and scene objects are live copies of the prefabs that Resources holds.
using UnityEngine;

public class PhotonView : MonoBehaviour {
	public bool isMine { get { return true; } }
}

public static class PhotonNetwork {
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data){
		GameObject prefab=(GameObject)Resources.Load(prefabName);
		if(prefab.GetComponent<PhotonView>()==null) prefab.AddComponent<PhotonView>();
		return (GameObject)Object.Instantiate(prefab, position, rotation);
	}
}
