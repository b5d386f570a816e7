// The start: does Unity's part and no more. It builds the battle scene as the scene file would hold it,
// runs frames, presses buttons and sends the messages of the UI buttons, and prints what the game did.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>The battle scene; Main plays a round through it.</summary>
public static class BattleScene {
	/// <summary>
	/// Build assigns these static fields and overwrites them on every call, so after PlayToResult
	/// they point at the newest scene's objects, and Main and the helpers reach the scene only
	/// through them.
	/// </summary>
	public static GameplayLogic logic;
	public static PlayerControl player;
	public static GameObject deadZone, armorItem, magnetItem;
	public static Transform[] coins;
	public static JellyBox jellyBox;

	/// <summary>An inactive object: the caller adds its components, then activates it, as a scene loads.</summary>
	public static GameObject Obj(string name, float x, float z, Transform parent=null){
		// A child of a root stays active and wakes when its root is activated, because
		// activeInHierarchy also checks the parent. A root is made inactive at once, because
		// AddComponent runs Awake straight away on an object that is active in the hierarchy.
		GameObject g=new GameObject(name);
		g.transform.parent=parent;
		if(parent==null) g.SetActive(false);
		g.transform.position=new Vector3(x, 0, z);
		return g;
	}

	/// <summary>
	/// Used both for scene objects and for prefabs. The hp field is not set here; it stays 0 until
	/// SetStat or DoReSpawn copies stat.hp into it.
	/// </summary>
	public static PlayerControl Fighter(GameObject g, string id, int team, float hp, float attack, bool ai){
		g.AddComponent<PhotonView>();
		PlayerControl pc=g.AddComponent<PlayerControl>();
		pc.nameID=id;
		pc.team=team;
		pc.stat=new CharacterStat { hp=hp, attack=attack, speed=4 };
		g.AddComponent<BoxCollider>();
		// PlayerWaveSpawn calls UpStat(1) on each enemy before it respawns the enemy for the next
		// wave; this is the per-level gain those calls work from.
		g.AddComponent<AutoUpStat>().addCharacterStatPerLevel=new CharacterStat { hp=20, attack=1 };
		GameObject model=Obj("Model", 0, 0, g.transform);
		Animator animator=model.AddComponent<Animator>();
		if(ai){
			// Only AI fighters get a controller. The stub Animator reads this text file from the
			// program's base directory on its first step, and an animator with no controller never
			// changes state.
			animator.runtimeAnimatorController="AISimple.controller";
			model.AddComponent<AISimple>().skillRange=3;
		}
		// The engine sends OnAnimatorMove to the object that holds the Animator. That is this
		// model child, not the root that holds PlayerControl.
		model.AddComponent<BaseOnAnimateMove>();
		return pc;
	}

	static Transform Box(string name, int layer, float x, float z, Vector3 size){
		GameObject g=Obj(name, x, z);
		g.layer=layer;
		g.AddComponent<BoxCollider>().size=size;
		g.AddComponent<Rigidbody>();
		g.SetActive(true);
		return g.transform;
	}

	public static void Build(){
		// LoadLevel clears every object not kept by DontDestroyOnLoad, so a second Build starts
		// from an empty scene. The MonoSingleton instances, such as DataManager, carry over with
		// whatever values they hold.
		Application.LoadLevel("1_Battle");
		DataManager data=MonoSingleton<DataManager>.instance;
		// This runs on every Build, so each round starts from 1000 saved gold.
		// InGameGoldAndScoreManager.Start copies this value into the round's gold.
		data.goldAndDiamon.gold=1000;
		data.charInventory.characterStats["Knight"]=new CharacterStat { hp=100, attack=10, speed=4 };
		MonoSingleton<JellyBoxProperty>.instance.downMaterial=new Material("JellyPressed");
		int coinLayer=LayerMask.NameToLayer("Coin"), bound=LayerMask.NameToLayer("Bound");

		GameObject p=Obj("Player", 0, 0);
		player=Fighter(p, "Knight", 0, 1, 1, false);
		p.AddComponent<GameManager>();
		// With Coin as layer 8, the mask is 1<<8 = 256. It matches the Coin and FarCoin boxes but
		// not Pebble, which sits on layer 0.
		p.AddComponent<AutoMagnet>().layer.value=1<<coinLayer;
		p.AddComponent<InputManager>();
		// The player is activated only after every component is added, so each Awake, including
		// GameManager's setting of localPlayer, sees the full set.
		p.SetActive(true);

		GameObject rest=Obj("RestZone", 0, 8);
		rest.AddComponent<RestZone>();
		rest.SetActive(true);
		GameObject spawner=Obj("EnemySpawner", 0, 0);
		EnemySpawnManager esm=spawner.AddComponent<EnemySpawnManager>();
		esm.list_allPlayer=new[] { "Orc", "Goblin", "Troll", "Ogre" }.Select(n => {
			GameObject e=new GameObject(n);
			// The prefab must leave the scene before Fighter adds components. Without that, the
			// prefab would be active in the hierarchy and its scripts would wake and run as a
			// fifth enemy.
			Resources.Add(e);
			Fighter(e, n, 1, 100, 5, true);
			return e;
		}).ToArray();
		spawner.SetActive(true);

		// The panel and the word objects are children of ui, so they stay asleep until
		// ui.SetActive(true) wakes the whole tree.
		GameObject ui=Obj("NativeUI", 0, 0), g=Obj("Gameplay", 0, 0), panel=Obj("PanelAdAndShare", 0, 0, ui.transform);
		logic=g.AddComponent<GameplayLogic>();
		g.AddComponent<InGameGoldAndScoreManager>();
		g.AddComponent<QuestManager>();
		logic.waveSpawn=g.AddComponent<PlayerWaveSpawn>();
		logic.nativeUIContainer=ui;
		// Dummy is a root object, so Obj leaves it inactive, and nothing here activates it.
		logic.dummy=Obj("Dummy", 0, 0);
		logic.readyWord=Obj("READY", 0, 0, ui.transform);
		logic.fightWord=Obj("FIGHT", 0, 0, ui.transform);
		logic.gameOverWord=Obj("GAME OVER", 0, 0, ui.transform).AddComponent<TweenObject>();
		// One config object is shared by all three fields, so changing it through one field
		// changes the other two.
		logic.readyTweenConfig=logic.fightTweenConfig=logic.gameOverTweenConfig=new MyTweenConfig { scale=new Vector3(2, 2, 2) };
		logic.panelAdAndShare=panel;
		logic.shareScoreButton=Obj("ButtonShare", 0, 0, panel.transform);
		logic.buttonDoubleGold=Obj("ButtonDoubleGold", 0, 0, panel.transform);
		logic.labelEarnGold=Obj("LabelEarnGold", 0, 0, panel.transform).AddComponent<UILabel>();
		ui.SetActive(true);
		g.SetActive(true);

		// Both item objects are roots that Build never activates, so their scripts stay asleep
		// until other code activates them.
		armorItem=Obj("ArmorItem", 0, 0);
		armorItem.AddComponent<BaseItem>();
		armorItem.AddComponent<ItemArmor>().armor=new PlayerArmor { armorValue=20, type=1 };
		magnetItem=Obj("MagnetItem", 0, 0);
		magnetItem.AddComponent<BaseItem>();
		ItemMagnet magnet=magnetItem.AddComponent<ItemMagnet>();
		magnet.radius=5;
		magnet.magnetForce=4;

		// Measured from the player's start at the origin, Coin is about 4.47 away and FarCoin
		// about 9.22. Pebble is only 2 away but on layer 0, outside the magnet's mask.
		coins=new[] { Box("Coin", coinLayer, 4, -2, Vector3.one*0.3f), Box("FarCoin", coinLayer, 9, -2, Vector3.one*0.3f), Box("Pebble", 0, 2, -2, Vector3.one*0.3f) };
		GameObject jelly=Obj("JellyBox", -8, 0);
		jellyBox=jelly.AddComponent<JellyBox>();
		Obj("Mesh", 0, 0, jelly.transform).AddComponent<Renderer>().sharedMaterial=new Material("Jelly");
		jelly.SetActive(true);
		// The dead zone lies beyond the wall at z -12. Fighters reach it only when IntoDeadZone
		// moves them there.
		deadZone=Obj("DeadZone", 0, -15);
		deadZone.AddComponent<BoxCollider>().size=new Vector3(6, 1, 6);
		deadZone.AddComponent<DeadZone>();
		deadZone.SetActive(true);
		// i takes only the values -1 and 1, which gives four walls at x = ±12 and z = ±12, each 24
		// long, closing a 24 by 24 square.
		for(int i=-1; i<=1; i+=2){
			Box("Wall", bound, 12*i, 0, new Vector3(1, 2, 24));
			Box("Wall", bound, 0, 12*i, new Vector3(24, 2, 1));
		}
	}

	/// <summary>
	/// Only the team is checked, so dead enemies are included. Enemies on inactive objects are left
	/// out.
	/// </summary>
	public static PlayerControl[] Enemies(){ return UnityEngine.Object.FindObjectsOfType<PlayerControl>().Where(e => e.team!=player.team).ToArray(); }

	/// <summary>
	/// Reads the private state field by reflection, for printing only.
	/// </summary>
	public static string State(){ return (string)typeof(GameplayLogic).GetField("state", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(logic); }

	/// <summary>Runs frames of 0.02 s for the given time, or until stop answers true.</summary>
	public static void Run(float seconds, Func<bool> stop=null){
		// The 0.001 margin absorbs the drift from adding 0.02 again and again. Run(0.02f) runs
		// exactly one frame and Run(4.5f) runs 225. stop is checked before each frame.
		for(float t=0; t<seconds-0.001f && (stop==null || !stop()); t+=0.02f)
			Engine.Step(0.02f);
	}

	/// <summary>
	/// Input.NextFrame runs at the start of each Step, so GetButtonDown is true in the first frame
	/// and GetButtonUp in the second.
	/// </summary>
	public static void Press(string button){
		Input.SetButton(button, true);
		Run(0.02f);
		Input.SetButton(button, false);
		Run(0.02f);
	}

	public static void Send(string message){ logic.SendMessage(message); }

	/// <summary>Puts the fighter into the dead zone for a frame, then back where it was.</summary>
	public static void IntoDeadZone(PlayerControl pc){
		Vector3 at=pc.transform.position;
		pc.transform.position=deadZone.transform.position;
		// One frame is enough for Step's overlap test to send OnCollisionEnter. The pair's contact
		// ends once the fighter moves back, so a later call enters again.
		Run(0.02f);
		pc.transform.position=at;
	}

	/// <summary>Plays a round to its result: the player gathers the pickups, dies and its dead item runs out.</summary>
	public static void PlayToResult(long pickups=0){
		Build();
		Run(4.5f);
		// The pickups are added after Start has copied the saved gold, so they count as gold
		// earned this round.
		logic.GetComponent<InGameGoldAndScoreManager>().totalGold+=pickups;
		IntoDeadZone(player);
		Send("OnDeadItemTimeOut");
		Run(2.1f);
	}

	static void Say(string text){ Console.WriteLine("== "+text); }
	static string Hp(){ return string.Join(", ", Enemies().Select(e => e.name+" "+e.hp)); }

	public static void Main(){
		Build();
		// -1 marks a moment not yet seen. The stop callback always returns false, so it only
		// records the first time each flag appears.
		float ready=-1, fight=-1, play=-1;
		float start=Time.time;
		Run(4.5f, () => {
			if(ready<0 && logic.readyWord.activeSelf) ready=Time.time;
			if(fight<0 && logic.fightWord.activeSelf) fight=Time.time;
			if(play<0 && GameplayLogic.isGamePlaying) play=Time.time;
			return false;
		});
		Say($"round: READY at {ready-start:F2} s, FIGHT at {fight-start:F2} s, play at {play-start:F2} s; state {State()}");
		Say("spawned at the rest zone: "+Hp()+"; player hp "+player.hp);

		BaseItem armor=armorItem.GetComponent<BaseItem>();
		armor.ActiveItem(player.gameObject);
		magnetItem.GetComponent<BaseItem>().ActiveItem(player.gameObject);
		AutoMagnet magnet=player.GetComponent<AutoMagnet>();
		Say($"items: armor item active {armor.isActive}; magnet radius {magnet.radius}, force {magnet.magnetForce}");
		string Coins(){ return string.Join(" ", coins.Select(c => c.name+c.position)); }
		Run(0.5f);
		Say("magnet after 0.5 s: "+Coins());
		Run(0.6f);
		Say("magnet after 1.1 s: "+Coins());

		JellyBox jelly=jellyBox;
		// PressDown is called on each of the 15 frames.
		Run(0.3f, () => { jelly.PressDown(0.4f); return false; });
		string Jelly(){ return $"at {jelly.transform.position}, scale {jelly.transform.localScale}, material {jelly.GetComponentInChildren<Renderer>().sharedMaterial.name}"; }
		Say("jelly pressed: "+Jelly());
		Run(0.5f);
		Say("jelly released: "+Jelly());

		CrossPlatformInputManager.SetAxis("Vertical", 1);
		Run(0.25f);
		CrossPlatformInputManager.SetAxis("Vertical", 0);
		Say("input: axes moved the player to "+player.transform.position+"; armor item at "+armorItem.transform.position);
		Press("Jump");
		Run(0.3f);
		Say("input: Jump rolled it to "+player.transform.position);
		float top=0;
		player.SendMessage("DoJump");
		Run(0.7f, () => { top=Math.Max(top, player.transform.position.y); return false; });
		Say($"input: DoJump rose {top:F2} and landed at y {player.transform.position.y:F2}");
		string trace="";
		Animator ai=Enemies()[0].GetComponentInChildren<Animator>();
		string[] states={ "Idle", "ChooseTarget", "Hunt", "Attack", "Wait", "Run", "UseSkill" };
		Func<bool> watch=() => {
			// FirstOrDefault gives null for a state outside the list. A name is added to trace
			// only when it differs from the last one added.
			string s=states.FirstOrDefault(n => ai.GetCurrentAnimatorStateInfo(0).IsName("Base Layer."+n));
			if(!trace.EndsWith(" "+s)) trace+=" "+s;
			return false;
		};
		CrossPlatformInputManager.SetAxis("Vertical", 1);
		// The run stops within 1.5 units of the nearest enemy, or after 10 s.
		Run(10, () => watch() || Enemies().Min(e => Vector3.Distance(e.transform.position, player.transform.position))<1.5f);
		CrossPlatformInputManager.SetAxis("Vertical", 0);
		Say("input: closed in at "+player.transform.position+"; enemies "+Hp());
		// Waits at most 2 s for the player to recover from a knockdown, so that the next attack is
		// not refused by CanAct.
		Func<bool> up=() => !player.isSick;
		Run(2, up);
		Press("Fire1");
		Say("input: Fire1 light attack: "+Hp());
		// The button is held for 30 frames before release.
		Input.SetButton("Fire1", true);
		Run(0.6f);
		Input.SetButton("Fire1", false);
		Run(0.04f);
		Say("input: Fire1 held 0.6 s, released a charged hit: "+Hp());
		Run(2, up);
		Press("Fire2");
		Say("input: Fire2 heavy attack: "+Hp()+"; knocked down: "+string.Join(", ", Enemies().Select(e => e.isSick)));
		Run(2, up);
		Press("Fire3");
		Say("input: Fire3 special: "+Hp());
		// This comes well inside skillCooldown (5 s), so IsSkillReady refuses it and no damage is
		// expected.
		Press("Fire3");
		Say("input: Fire3 again during the cooldown: "+Hp());
		Run(8, watch);
		Say($"AI of {ai.transform.root.name}:{trace}; player hp {player.hp}");

		IntoDeadZone(player);
		Say($"dead zone: player hp {player.hp}, dead {player.isDie}; armor item active {armor.isActive}; state {State()}");
		player.DoReSpawn();
		Send("OnContinue");
		Run(0.1f);
		Say($"continue: player hp {player.hp}; state {State()}");
		Send("OnContinue");
		Say("continue while playing: state "+State());

		Say($"wave {logic.waveSpawn.totalWave}: "+string.Join(", ", Enemies().Select(e => e.name+" max hp "+e.stat.hp)));
		foreach(PlayerControl e in Enemies()) IntoDeadZone(e);
		Say($"wave {logic.waveSpawn.totalWave}: "+string.Join(", ", Enemies().Select(e => e.name+" hp "+e.hp+" dead "+e.isDie)));

		logic.GetComponent<InGameGoldAndScoreManager>().totalGold+=250;
		IntoDeadZone(player);
		Send("OnDeadItemTimeOut");
		Run(0.1f);
		DataManager data=MonoSingleton<DataManager>.instance;
		Say($"game over: {logic.gameOverWord.name} shown {logic.gameOverWord.gameObject.activeSelf}; label {logic.labelEarnGold.text}; saved gold {data.goldAndDiamon.gold}; state {State()}");
		Run(2);
		Say("state "+State());
		Send("OnDoubleGold");
		Say($"double gold: saved gold {data.goldAndDiamon.gold}; panel shown {logic.panelAdAndShare.activeSelf}");
		Send("OnHome");
		Run(0.3f);
		Say("loaded level "+Application.loadedLevelName);

		for(int round=2; round<=5; round++){
			PlayToResult();
			// The flags are set between the round and OnHome. Round 4 makes AdMob fail to load,
			// and round 5 leaves Unity Ads uninitialised; any other round restores both.
			InterstitialAd.noFill=round==4;
			Advertisement.isInitialized=round!=5;
			Send("OnHome");
			float waited=0;
			// The check runs before each frame, so waited also counts the check that ends the
			// wait.
			Run(12, () => { waited+=0.02f; return Application.loadedLevelName!="1_Battle"; });
			Say($"round {round}: home with ads count {MonoSingleton<NativeSingleton>.instance.adsCounter}; loaded {Application.loadedLevelName} {waited:F2} s later");
		}
	}
}
