/*
 * Runs a battle as a string-keyed state machine advanced in Update: INIT respawns the local player
 * with stored stats, INIT2 shows the Ready and Fight words, PLAY flags the game as running,
 * WAIT_FOR_DEAD_ITEM holds, OVER banks earned gold and shows the game-over panel, and RESULT waits
 * for an ad to close before loading the title scene. ChangeState only records the new state;
 * Update notices the change on its next frame, sets isEnter for that frame and resets stateTime.
 * Handlers called from outside Update, such as OnPlayerReadyToSpawn, OnContinue and the ad
 * callbacks, change the state or set isCloseAd.
 */
using UnityEngine;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;



public class GameplayLogic : MonoBehaviour{
	
	private string state="SLEEP";
	private string lastState="SLEEP";
	
	/// <summary>
	/// Statics outlive scene loads, so Awake resets them for each battle.
	/// </summary>
	[System.NonSerialized]
	public static bool gameStart=false;
	public static bool isGamePlaying=false;
	
	public static GameObject gamePlayObject=null;
	
	public float gameTime=30;
	
	[System.NonSerialized]
	public float curTime;

	public float readyAndFightTime=2;
	private bool isEnter;
	private float stateTime;
	
	public GameObject dummy;
	

	public MyTweenConfig readyTweenConfig;
	public MyTweenConfig fightTweenConfig;
	
	public GameObject readyWord;
	private GoTween readyTween;
	
	public GameObject fightWord;
	private GoTween fightTween;
	
	
	[System.NonSerialized]
	public QuestManager questManager;
	
	public MyTweenConfig gameOverTweenConfig;
	public TweenObject gameOverWord;
	
	public PlayerWaveSpawn waveSpawn;
	
	void ChangeState(string newState){
		state=newState;
	}
	
	void Awake(){
		MonoSingleton<NativeSingleton>.instance.nativeUIContainer=nativeUIContainer;
		
		panelAdAndShare.SetActive(false);
		
		if(MonoSingleton<DataManager>.instance.isConnectedFB){
			shareScoreButton.SetActive(true);
		}else{
			shareScoreButton.SetActive(false);
		}
		
		gamePlayObject=gameObject;
		gameStart=false;
		isGamePlaying=false;
		curTime=gameTime;
		
		questManager=GetComponent<QuestManager>();
		
		dummy.SetActive(false);
		// Tweens are built once here and replayed later with restart.
		readyTween=readyTweenConfig.GetTween(readyWord.transform);
		
		
		readyWord.SetActive(false);
		fightTween=fightTweenConfig.GetTween(fightWord.transform);
		fightWord.SetActive(false);
		gameOverWord.gameObject.SetActive(false);
		
		gameOverWord._tween=gameOverTweenConfig.GetTween(gameOverWord.transform);
		
		
		ChangeState("INIT");

	}
	
	private InterstitialAd interstitial;
	private BannerView bannerView;
	bool isShowAd;
	bool isCloseAd;
	
	float shareScore;
	
	
	public GameObject shareScoreButton;
	public GameObject panelAdAndShare;
	
	public GameObject nativeUIContainer;
	
	public GameObject buttonDoubleGold;
	
	public UILabel labelEarnGold;
	int intEarnGold;
	
	
	
	void Update () {
		isEnter=false;
		if(lastState!=state){
			lastState=state;
			isEnter=true;
			stateTime=0;
		}
		
		// stateTime restarts at 0 on entry, then gains this frame's deltaTime.
		stateTime+=Time.deltaTime;
		
		switch(state){
		case "INIT":
			if(isEnter){
				PlayerControl myPlayer=GameManager.localPlayer.GetComponent<PlayerControl>();
				myPlayer.SetStat(MonoSingleton<DataManager>.instance.charInventory.GetCharacterStat(myPlayer.nameID));
				myPlayer.DoReSpawn();
				
				// Analytics exceptions are swallowed, so the state machine keeps running.
				try{
					
					MonoSingleton<NativeSingleton>.instance.googleAnalytics.LogScreen("Battle");
					MonoSingleton<NativeSingleton>.instance.googleAnalytics.LogEvent("Character","Select", myPlayer.nameID,1);
				}catch{}
				
			}
			if(stateTime>=0.2f){
				if(!readyWord.activeSelf){
					readyWord.SetActive(true);
					readyTween.restart(true);
					ChangeState("INIT2");
				}
			}
			
			break;
		case "INIT2":
			// With readyAndFightTime 2, Ready is swapped for Fight at 2 s; once fightWord is
			// active the first test fails, so from 4 s the else-if hides it and starts PLAY.
			if(stateTime>=readyAndFightTime && !fightWord.activeSelf){
				readyWord.SetActive(false);
				fightWord.SetActive(true);
				fightTween.restart(true);
			}else if(stateTime>=readyAndFightTime*2){
				fightWord.SetActive(false);
				ChangeState("PLAY");
			}
		
			break;
		case "PLAY":
			if(isEnter){
				isGamePlaying=true;
				gameStart=true;
				
			}
			
			
			break;
		// The state only leaves through OnContinue, back to PLAY, or OnDeadItemTimeOut, on to
		// OVER.
		case "WAIT_FOR_DEAD_ITEM":
			break;
		case "OVER":
			if(isEnter){
				intEarnGold=0;
				isGamePlaying=false;
				
				InGameGoldAndScoreManager igsm=GetComponent<InGameGoldAndScoreManager>();
				
				// Earnings are the in-game total minus saved gold, taken before the saved value is
				// overwritten: a totalGold of 1500 over 1200 saved gives 300, which ShowGameOver
				// displays.
				long earn=igsm.totalGold-MonoSingleton<DataManager>.instance.goldAndDiamon.gold;
				
				intEarnGold=(int)earn;
				
				MonoSingleton<DataManager>.instance.goldAndDiamon.gold=igsm.totalGold;
				
				ShowGameOver();
				
				try{
					if(igsm!=null){
						MonoSingleton<NativeSingleton>.instance.googleAnalytics.LogEvent("BattleResult", "Earn", "Gold", earn);
						MonoSingleton<NativeSingleton>.instance.googleAnalytics.LogEvent("BattleResult", "Wave", "GameOver", waveSpawn.totalWave);
						
						MonoSingleton<NativeSingleton>.instance.googleAnalytics.LogEvent("BattleResult","WaveEnding","Wave_"+waveSpawn.totalWave.ToString("N0"), waveSpawn.totalWave);
						shareScore=igsm.totalScore;
					}
				}catch{}
				
				
			}
			if(stateTime>=2){
				ChangeState("RESULT");
			}
			break;
		case "RESULT":
			if(isEnter){
				SendMessage("OnToTitle");
				isCloseAd=false;
				isShowAd=false;
			}
			
			// Shows the interstitial once it has loaded; isShowAd stops Show from being called
			// again on later frames.
			if(interstitial!=null && interstitial.IsLoaded() && !isShowAd){
				isShowAd=true;
				interstitial.Show();
				MonoSingleton<NativeSingleton>.instance.CloseLoaderInSceneWidget();
			}
			
			// Waits for isCloseAd, set by an interstitial close, a video result, a double-gold
			// result, the timeout or OnHome without the video service. Switching to LOADING makes the
			// scene load run once.
			if(isCloseAd && stateTime>=0.2f){
				if(interstitial!=null){
					interstitial.Destroy();
					
					MonoSingleton<NativeSingleton>.instance.CloseLoaderInSceneWidget();
				}
				
				Application.LoadLevel("2_Title");
				ChangeState("LOADING");
			}
			break;
		}
	}
	
	
	
	/// <summary>
	/// Alternates ad types on a shared counter: an even count loads an AdMob interstitial and opens
	/// a loader widget whose callback is OnAdTimeOut, and an odd count plays a Unity Ads video. For
	/// example, a counter of 3 becomes 4, so an interstitial is loaded.
	/// </summary>
	void OnHome(){
		MonoSingleton<NativeSingleton>.instance.adsCounter++;
		
		if(MonoSingleton<NativeSingleton>.instance.adsCounter%2==0){
			string adUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

			interstitial = new InterstitialAd(adUnitId);
			// Only OnAdClosed ends the wait; a failed load waits for OnAdTimeOut.
			interstitial.OnAdLoaded += HandleInterstitialLoaded;
			interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
			interstitial.OnAdClosed += HandleInterstitialClosed;
			interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
			
			interstitial.LoadAd(createAdRequest () );
			
			MonoSingleton<NativeSingleton>.instance.CreateLoaderInSceneWidget("Loading...", gameObject, 10, "OnAdTimeOut");
		}else{
			if (Advertisement.isInitialized){
				ShowOptions so=new ShowOptions();
				so.resultCallback=HandleShowResult;
				Advertisement.Show("video",so);
			
			}else{
				// No video to wait for: marks the ad as shown and closed, so RESULT goes on to the title.
				isShowAd=true;
				isCloseAd=true;
				
			}
		}
	}
	
	/// <summary>
	/// Any result, finished or not, ends RESULT's wait.
	/// </summary>
	void HandleShowResult(ShowResult result){
		
		isCloseAd=true;
	}
	
	/// <summary>
	/// Ends the wait and destroys the interstitial only if one exists; otherwise it does nothing.
	/// </summary>
	void OnAdTimeOut(){
		if(interstitial!=null){
			isCloseAd=true;
			interstitial.Destroy();
		}
	}
	
	
	
	/// <summary>
	/// Does nothing when Unity Ads is not initialized; ShowGameOver hides this button in that case.
	/// </summary>
	void OnDoubleGold(){
		if(Advertisement.isInitialized){
			
			ShowOptions so=new ShowOptions();
			so.resultCallback=OnRewardDoubleGoldResult;
			Advertisement.Show("rewardDoubleGold",so);
		}
	}
	
	/// <summary>
	/// Any result hides the panel and ends RESULT's wait; only a finished view adds intEarnGold
	/// again, so 300 earned becomes 600 above the gold saved before the battle.
	/// </summary>
	void OnRewardDoubleGoldResult(ShowResult result){
		panelAdAndShare.SetActive(false);
		isCloseAd=true;
		if(result==ShowResult.Finished){
			
			Debug.Log("current gold "+MonoSingleton<DataManager>.instance.goldAndDiamon.gold+" earn "+intEarnGold);
			MonoSingleton<DataManager>.instance.goldAndDiamon.gold+=intEarnGold;
			Debug.Log("new gold "+MonoSingleton<DataManager>.instance.goldAndDiamon.gold);
			
		}
	}
	
	
	
	
	
	void OnShare(){
	}
	
	void OnPostScoreCompleted(){
	}
	
	void OnPostScoreFailed(){
	}
		
	// Return an AdMob ad request with custom ad targeting.
	private AdRequest createAdRequest() {
	  return new AdRequest.Builder()
	    .AddTestDevice(AdRequest.TestDeviceSimulator)
	    .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
	    .AddKeyword("game")
	    .SetGender(Gender.Male)
	    .SetBirthday(new DateTime(1985,1, 1))
	    .TagForChildDirectedTreatment(false)
	    .AddExtra("color_bg", "9B30FF")
	    .Build();
	}
	
	public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: "
                            + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, EventArgs args)
    {
        print("HandleInterstitialClosing event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
		isCloseAd=true;
	  
        print("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
    }
	
	
	
	
	/// <summary>
	/// Only the local player triggers this; for that player the state becomes WAIT_FOR_DEAD_ITEM
	/// and OnMyPlayerDie is sent to this object's components.
	/// </summary>
	void OnPlayerReadyToSpawn(PlayerControl pc){
		if(pc.transform==GameManager.localPlayer){
			ChangeState("WAIT_FOR_DEAD_ITEM");
			
			SendMessage("OnMyPlayerDie");
		}
	}
	
	/// <summary>
	/// The double-gold button shows only when Unity Ads is initialized, and the label uses group
	/// separators, such as +1,234 GOLD.
	/// </summary>
	void ShowGameOver(){
		gameOverWord._tween.restart(true);
		gameOverWord.gameObject.SetActive(true);

		panelAdAndShare.SetActive(true);
		
		
		buttonDoubleGold.SetActive(Advertisement.isInitialized);
		
		labelEarnGold.text="+"+intEarnGold.ToString("N0")+" GOLD";
		
	}
	
	
	
	
	void OnDeadItemTimeOut(){
		ChangeState("OVER");
	}
	
	
	/// <summary>
	/// Valid only from WAIT_FOR_DEAD_ITEM; from any other state it logs a warning and changes
	/// nothing.
	/// </summary>
	void OnContinue() {
		if(state!="WAIT_FOR_DEAD_ITEM"){
			
			Debug.LogWarning("ERROR:: Continue() call not call in WAIT_FOR_DEAD_ITEM state call in: "+state);
		}else{
			ChangeState("PLAY");
		}
	}
}
