/*
 * Tests the battle scene by driving it through the statically imported BattleScene helpers. Each
 * test builds the scene, advances simulated time with Run, optionally checking a predicate every
 * step, then asserts on the game logic, fighters, items and singletons. Singletons and static
 * flags such as GameplayLogic.isGamePlaying, InterstitialAd.noFill and Advertisement.isInitialized
 * carry over between tests, so the assembly attribute turns off parallel runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using static BattleScene;

[assembly: CollectionBehavior(DisableTestParallelization=true)]

public class GameTests {
	/// <summary>
	/// Reads the saved gold balance from the DataManager singleton, so the asserts check what the
	/// round actually paid out.
	/// </summary>
	static long Gold { get { return MonoSingleton<DataManager>.instance.goldAndDiamon.gold; } }

	[Fact]
	public void RoundShowsReadyFightPlaysPausesOnTheLocalDeathAndEndsWithTheGold(){
		Build();
		Run(0.3f);
		// At 0.3 s only the ready word shows; at 2.3 s the fight word shows but play has not
		// started; by 4.4 s play is running.
		Assert.True(logic.readyWord.activeSelf && !logic.fightWord.activeSelf);
		Run(2);
		Assert.True(logic.fightWord.activeSelf && !logic.readyWord.activeSelf && !GameplayLogic.isGamePlaying);
		Run(2.1f);
		Assert.True(GameplayLogic.isGamePlaying);
		// An enemy dying keeps the state at PLAY, and only the local player's death moves it to
		// WAIT_FOR_DEAD_ITEM.
		IntoDeadZone(Enemies()[0]);
		Assert.Equal("PLAY", State());
		IntoDeadZone(player);
		Assert.Equal("WAIT_FOR_DEAD_ITEM", State());
		player.DoReSpawn();
		Send("OnContinue");
		Assert.Equal("PLAY", State());
		// Adds 250 gold straight to the round total so the timeout path has an amount to pay,
		// giving the "+250 GOLD" label and 1250 saved.
		logic.GetComponent<InGameGoldAndScoreManager>().totalGold+=250;
		Send("OnDeadItemTimeOut");
		Run(0.1f);
		Assert.Equal("+250 GOLD", logic.labelEarnGold.text);
		Assert.Equal(1250, Gold);
		Assert.True(logic.gameOverWord.gameObject.activeSelf);
		// While the game-over word shows, OnContinue ends the round (OVER), and the result follows
		// 2 s later.
		Send("OnContinue");
		Assert.Equal("OVER", State());
		Run(2);
		Assert.Equal("RESULT", State());
		Send("OnHome");
		Run(0.3f);
		Assert.Equal("2_Title", Application.loadedLevelName);
	}

	// Counter 0: a video, or none while the video service is off; 1: an interstitial shown in the result;
	// 1 with no fill: the loader's timeout.
	[Theory, InlineData(0, false, 0f), InlineData(0, true, 0f), InlineData(1, false, 0f), InlineData(1, true, 10f)]
	public void HomeShowsAnAdThenLoadsTheTitle(int counter, bool noFill, float wait){
		PlayToResult();
		MonoSingleton<NativeSingleton>.instance.adsCounter=counter;
		InterstitialAd.noFill=noFill;
		Advertisement.isInitialized=!noFill;
		Send("OnHome");
		float waited=0;
		// The predicate adds 0.02 on each call, so waited expresses the predicate calls in
		// seconds, to compare with the expected delay.
		Run(12, () => { waited+=0.02f; return Application.loadedLevelName=="2_Title"; });
		// Restores the static ad flags before asserting, so a failed range check does not leave
		// later tests with no fill.
		InterstitialAd.noFill=false;
		Advertisement.isInitialized=true;
		Assert.InRange(waited, wait, wait+0.3f);
	}

	[Theory, InlineData(ShowResult.Finished, 1500), InlineData(ShowResult.Skipped, 1250)]
	public void DoubleGoldPaysOnlyAFinishedAd(ShowResult result, long gold){
		PlayToResult(250);
		// Finished goes through the OnDoubleGold message and pays another 250 (1250 + 250 = 1500).
		// Skipped hands the result straight to the logic and keeps 1250. The panel closes in both
		// cases.
		if(result==ShowResult.Finished) Send("OnDoubleGold");
		else logic.SendMessage("OnRewardDoubleGoldResult", result);
		Assert.Equal(gold, Gold);
		Assert.False(logic.panelAdAndShare.activeSelf);
	}

	[Fact]
	public void InputMovesTheLocalPlayerAndHitsTheEnemyInFront(){
		Build();
		Run(0.1f);
		PlayerControl e=Enemies()[0];
		// Turns off the enemy's AI so it stays at z = 3 as a fixed target.
		e.GetComponentInChildren<AISimple>().gameObject.SetActive(false);
		e.transform.position=new Vector3(0, 0, 3);
		CrossPlatformInputManager.SetAxis("Vertical", 1);
		Run(0.5f);
		CrossPlatformInputManager.SetAxis("Vertical", 0);
		// Half a second of full forward input moves the player about 2 units.
		Assert.InRange(player.transform.position.z, 1.9f, 2.1f);
		Press("Fire1");
		// Damage trace: a Fire1 press deals 10 (100→90), a 0.6 s hold deals 40 (→50), Fire2 deals
		// 20 and sickens the enemy (→30), and two Fire3 presses deal 10 each (→10).
		Assert.Equal(90, e.hp);
		Input.SetButton("Fire1", true);
		Run(0.6f);
		Input.SetButton("Fire1", false);
		Run(0.04f);
		Assert.Equal(50, e.hp);
		Press("Fire2");
		Assert.True(e.hp==30 && e.isSick);
		// The sick enemy's attack leaves the player at 100.
		e.DoAttackL();
		Assert.Equal(100, player.hp);
		Press("Fire3");
		Press("Fire3");
		Assert.Equal(10, e.hp);
		Press("Jump");
		Run(0.3f);
		Assert.InRange(player.transform.position.z, 5, 6);
		player.SendMessage("DoJump");
		Run(0.3f);
		Assert.InRange(player.transform.position.y, 0.9f, 1);
		Run(0.4f);
		Assert.Equal(0, player.transform.position.y);
	}

	[Fact]
	public void AiHuntsAttacksUsesItsSkillAndLeavesAKnockedDownTarget(){
		Build();
		GameObject a=Obj("Ally", 1, 5.5f);
		PlayerControl ally=Fighter(a, "Ally", 0, 100, 1, false);
		a.SetActive(true);
		player.transform.position=new Vector3(0, 0, 5.5f);
		PlayerControl[] es=Enemies();
		// Only the first enemy stays active, so its AI is the only one moving or attacking.
		es[1].gameObject.SetActive(false);
		es[2].gameObject.SetActive(false);
		AISimple ai=es[0].GetComponentInChildren<AISimple>();
		Animator animator=ai.GetComponent<Animator>();
		HashSet<string> seen=new HashSet<string>();
		PlayerControl target=null;
		Run(30, () => {
			foreach(string s in new[] { "Hunt", "Attack", "Wait", "Run", "UseSkill" })
				if(animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer."+s)) seen.Add(s);
			if(target==null && seen.Contains("Attack")) target=ai.targetControl;
			// Each step the first target the AI attacked is marked sick, and the loop ends once
			// the AI has moved to another target and shown all five states.
			if(target!=null) target.isSick=true;
			return target!=null && ai.targetControl!=target && seen.Count==5;
		});
		Assert.Equal(5, seen.Count);
		// A combined hp below 200 shows that the AI's hits landed on the player or the ally.
		Assert.True(player.hp+ally.hp<200);
		Assert.NotEqual(target, ai.targetControl);
	}

	[Fact]
	public void SpawnsDistinctFightersAndBringsAClearedWaveBackStrongerInPlay(){
		Build();
		PlayerControl[] es=Enemies();
		Assert.Equal(3, es.Select(e => e.nameID).Distinct().Count());
		Assert.All(es, e => Assert.True(e.transform.position.z==8 && e.hp==100));
		foreach(PlayerControl e in es) IntoDeadZone(e);
		Assert.All(es, e => Assert.True(e.isDie));
		// 4.5 s after the wave is cleared, wave 2 revives the same fighters with hp raised from
		// 100 to 120.
		Run(4.5f);
		Assert.Equal(2, logic.waveSpawn.totalWave);
		Assert.All(es, e => Assert.True(!e.isDie && e.hp==120));
		es[0].GetComponent<AutoUpStat>().UpStat(0);
		Assert.Equal(120, es[0].stat.hp);
	}

	[Fact]
	public void DeadZoneKillsAnArmoredFighterAndNothingDeadActs(){
		Build();
		Run(0.1f);
		// Even 5000 armor does not stop the dead zone from setting hp to 0.
		player.DoSetArmor(new PlayerArmor { armorValue=5000 });
		IntoDeadZone(player);
		Assert.True(player.isDie && player.hp==0);
		Assert.Equal("WAIT_FOR_DEAD_ITEM", State());
		player.DoMoveInput(1, 0);
		Assert.False(player.isMoving);
	}

	[Fact]
	public void ItemsGiveACopyOfTheArmorFollowTheUserAndLastOneLife(){
		Build();
		Run(0.1f);
		BaseItem item=armorItem.GetComponent<BaseItem>();
		item.ActiveItem(player.gameObject);
		// After deactivation the armor absorbs nothing, so a 10 hit costs 10 hp (100→90).
		item.DeActiveItem();
		player.DoDamage(null, 10, Vector3.zero, 0);
		Assert.Equal(90, player.hp);
		item.ActiveItem(player.gameObject);
		// Changing the item's armor after activation has no effect, because the player's copy
		// still absorbs 20 of a 30 hit (90→80).
		armorItem.GetComponent<ItemArmor>().armor.armorValue=999;
		player.DoDamage(null, 30, Vector3.zero, 0);
		Assert.Equal(80, player.hp);
		player.transform.position=new Vector3(3, 0, 0);
		Run(0.04f);
		Assert.Equal(3, armorItem.transform.position.x);
		// A 999 hit turns off the armor item and its object.
		player.DoDamage(null, 999, Vector3.zero, 0);
		Run(0.04f);
		Assert.False(item.isActive || armorItem.activeSelf);
		magnetItem.GetComponent<BaseItem>().ActiveItem(player.gameObject);
		AutoMagnet magnet=player.GetComponent<AutoMagnet>();
		Assert.True(magnet.radius==5 && magnet.magnetForce==4);
	}

	[Fact]
	public void MagnetPullsCoinsOfItsLayerInItsRadiusAfterOneSecond(){
		Build();
		Run(1.5f);
		Vector3[] at=coins.Select(c => c.position).ToArray();
		Assert.Equal(at[0], coins[0].position);
		// With radius 5, coin 0 is still in place 0.9 s later and has been pulled toward the
		// player by 1.2 s. Coins 1 and 2 do not move.
		player.GetComponent<AutoMagnet>().radius=5;
		Run(0.9f);
		Assert.Equal(at[0], coins[0].position);
		Run(0.3f);
		Assert.InRange(Vector3.Distance(coins[0].position, player.transform.position), 3.6f, 4.2f);
		Assert.True(at[1].Equals(coins[1].position) && at[2].Equals(coins[2].position));
	}

	[Fact]
	public void JellyBoxSinksWhilePressedAndSpringsBack(){
		Build();
		// Pressing with 0.4 on every step for 0.3 s lowers the box to y = -0.2, squashes its scale
		// to (1.2, 0.8, 1.2) and swaps the material.
		Run(0.3f, () => { jellyBox.PressDown(0.4f); return false; });
		Assert.Equal(-0.2f, jellyBox.transform.position.y, 3);
		Assert.Equal("(1.20, 0.80, 1.20) JellyPressed", jellyBox.transform.localScale+" "+jellyBox.GetComponentInChildren<Renderer>().sharedMaterial.name);
		Run(0.5f);
		Assert.Equal("(-8.00, 0.00, 0.00) (1.00, 1.00, 1.00) Jelly", jellyBox.transform.position+" "+jellyBox.transform.localScale+" "+jellyBox.GetComponentInChildren<Renderer>().sharedMaterial.name);
	}

	[Fact]
	public void RandomRangesIncludeBothEndsAndSequencesAreDistinctBelowMax(){
		HashSet<int> values=new HashSet<int>();
		// Over 200 draws, RandRange(0, 2) returns 0, 1 and 2, so its upper bound is included.
		for(int i=0; i<200; i++) values.Add(AbUtilRand.RandRange(0, 2));
		Assert.Equal(new[] { 0, 1, 2 }, values.OrderBy(v => v));
		// RandRangeSeq(3, 7, 4) returns four distinct values from 3 to 6, so 7 is excluded here.
		Assert.Equal(new[] { 3, 4, 5, 6 }, AbUtilRand.RandRangeSeq(3, 7, 4).OrderBy(v => v));
	}
}
