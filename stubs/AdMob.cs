// Stand-in for AdMob (GoogleMobileAds), an ad service that is not rebuilt: an interstitial loads at
// once (or, with noFill, fails to) and the viewer closes it once shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
	public enum Gender { Unknown, Male, Female }

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}

	public class AdRequest {
		public const string TestDeviceSimulator="SIMULATOR";

		public class Builder {
			public Builder AddTestDevice(string deviceId){ return this; }
			public Builder AddKeyword(string keyword){ return this; }
			public Builder SetGender(Gender gender){ return this; }
			public Builder SetBirthday(DateTime birthday){ return this; }
			public Builder TagForChildDirectedTreatment(bool tag){ return this; }
			public Builder AddExtra(string key, string value){ return this; }
			public AdRequest Build(){ return new AdRequest(); }
		}
	}

	public class BannerView { }

	public class InterstitialAd {
		/// <summary>Set by the host: the ad server has no ad to give.</summary>
		public static bool noFill;
		string adUnitId;
		bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public InterstitialAd(string adUnitId){ this.adUnitId=adUnitId; }

		public void LoadAd(AdRequest request){
			Debug.Log("AdMob: load "+adUnitId);
			if(noFill){
				if(OnAdFailedToLoad!=null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message="No fill" });
				return;
			}
			loaded=true;
			if(OnAdLoaded!=null) OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded(){ return loaded; }

		public void Show(){
			if(!loaded) return;
			loaded=false;
			Debug.Log("AdMob: interstitial shown and closed");
			if(OnAdClosed!=null) OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy(){ loaded=false; }
	}
}
