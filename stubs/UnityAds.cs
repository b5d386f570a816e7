// Stand-in for Unity Ads, an ad service that is not rebuilt: ads are on for this game (unless the host
// sets isInitialized off), and the viewer watches each video to its end.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		/// <summary>The host sets it off: the service has not started.</summary>
		public static bool isInitialized=true;
		public static void Show(string placementId, ShowOptions options){
			Debug.Log("Unity Ads: video "+placementId+" watched");
			options.resultCallback(ShowResult.Finished);
		}
	}
}
