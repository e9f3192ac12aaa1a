using System;
using System.Collections.Generic;
using System.Linq;
using PelleVio;
using UnityEngine;
using UnityEngine.UI;
using static LevelBuild;

// The level scenes ("Game Scene" 3, "EndlessScene" 4), their prefabs and the level data of G_StaticDatas.
public static class LevelScenes
{
	/// <summary>
	/// Holds the ten LevelInfo built by EnsureBuilt. FillStaticData hands this same list object to
	/// LevelStaticData.
	/// </summary>
	static readonly List<LevelInfo> Levels = new List<LevelInfo>();
	/// <summary>
	/// player is assigned only after every other build step in EnsureBuilt, so a non-null player
	/// means the whole set is built.
	/// </summary>
	static GameObject player, heart, gemRow;

	// level: enemies (weight), traps, boss
	static readonly (EnemiesId, float)[][] LevelEnemies =
	{
		new[] { (EnemiesId.GOBLIN_WARRIOR, 3f), (EnemiesId.GOBLIN_ARCHER, 1f), (EnemiesId.GOBLIN_RIDER, 1f) },
		new[] { (EnemiesId.GOBLIN_WARRIOR, 1f), (EnemiesId.GOBLIN_ARCHER, 1f), (EnemiesId.GOBLIN_RIDER, 1f), (EnemiesId.GIANT_SPIDER, 1f) },
		new[] { (EnemiesId.ICE_GOBLIN, 2f), (EnemiesId.YETI, 1f), (EnemiesId.FLYING_SKULL, 1f) },
		new[] { (EnemiesId.ICE_GOBLIN, 1f), (EnemiesId.YETI, 1f), (EnemiesId.SKELETON_SPEARMAN, 1f) },
		new[] { (EnemiesId.SAND_DWELLER_WARRIOR, 2f), (EnemiesId.SAND_DWELLER_BOMBER, 1f), (EnemiesId.SCORPION, 1f) },
		new[] { (EnemiesId.SAND_DWELLER_BOMBER, 1f), (EnemiesId.SCORPION, 1f), (EnemiesId.GIANT_SPIDER, 1f) },
		new[] { (EnemiesId.SKELETON_SPEARMAN, 1f), (EnemiesId.FLYING_SKULL, 1f), (EnemiesId.SHADOW_STALKER, 1f) },
		new[] { (EnemiesId.SHADOW_STALKER, 1f), (EnemiesId.SKELETON_SPEARMAN, 1f), (EnemiesId.FIRE_SLIME, 1f) },
		new[] { (EnemiesId.FIRE_SLIME, 1f), (EnemiesId.DRAGON, 1f), (EnemiesId.MINI_FLYING_DRAKE, 1f) },
		new[] { (EnemiesId.DRAGON, 1f), (EnemiesId.CHIMERA, 1f), (EnemiesId.MINI_FLYING_DRAKE, 1f) },
	};
	/// <summary>
	/// Row n-1 of this table and of LevelEnemies belongs to level n. EnsureBuilt reads rows 0 to 9,
	/// so both tables need ten rows.
	/// </summary>
	static readonly TrapsId[][] LevelTraps =
	{
		new[] { TrapsId.LOG_TRAP, TrapsId.BEAR_TRAP }, new[] { TrapsId.LOG_TRAP, TrapsId.BUZZSAW },
		new[] { TrapsId.PIT_FALL_TRAP, TrapsId.FLOOR_SPIKES }, new[] { TrapsId.FLOOR_SPIKES, TrapsId.BUZZSAW },
		new[] { TrapsId.CACTI, TrapsId.DUST_DEVILS }, new[] { TrapsId.CACTI, TrapsId.ROYAL_PAIN_SPIKE },
		new[] { TrapsId.PIT_FALL_TRAP, TrapsId.BEAR_TRAP }, new[] { TrapsId.ROYAL_PAIN_SPIKE, TrapsId.FLOOR_SPIKES },
		new[] { TrapsId.BUZZSAW, TrapsId.DUST_DEVILS }, new[] { TrapsId.ROYAL_PAIN_SPIKE, TrapsId.LOG_TRAP },
	};

	/// <summary>
	/// Prefabs and levels are built before either scene builder is registered, so a scene can never
	/// be built on empty tables.
	/// </summary>
	public static void Register()
	{
		EnsureBuilt();
		EngineHost.RegisterScene("Game Scene", 3, () => BuildScene(false));
		EngineHost.RegisterScene("EndlessScene", 4, () => BuildScene(true));
	}

	/// <summary>
	/// Runs its body once. The prefab tables are built before the ten levels, and player is set
	/// last. If a step throws, player stays null and the next call starts again from Clear.
	/// </summary>
	static void EnsureBuilt()
	{
		if (player != null) return;
		Levels.Clear();
		LevelPrefabs.Clear();
		LevelPrefabs.BuildShots();
		LevelPrefabs.BuildEnemies();
		LevelPrefabs.BuildTraps();
		LevelPrefabs.BuildBosses();
		LevelPrefabs.BuildCollectables();
		LevelPrefabs.BuildEndPlatform();
		// Level n takes row n-1 of both tables. The last argument is true on even levels only: 2,
		// 4, 6, 8 and 10.
		for (int n = 1; n <= 10; n++) Levels.Add(LevelPrefabs.BuildLevel(n, LevelEnemies[n - 1], LevelTraps[n - 1], n % 2 == 0));
		player = LevelPlayer.Build();
		heart = Prefab("HeartIcon");
		heart.AddComponent<Image>().sprite = Build.Sprite("heart_full");
		gemRow = Prefab("InGameGemRow");
		Wire(gemRow.AddComponent<S_ShopGems>());
	}

	/// <summary>
	/// Creates a data asset named after its type, e.g. "LevelStaticData", and lets fill set its
	/// fields before returning it.
	/// </summary>
	static T Data<T>(Action<T> fill) where T : ScriptableObject
	{
		var d = Build.Data<T>(typeof(T).Name);
		fill(d);
		return d;
	}

	/// <summary>
	/// Calls EnsureBuilt itself, so the lists are filled even if Register has not run yet. Each
	/// call creates a fresh set of data assets.
	/// </summary>
	public static void FillStaticData(G_StaticDatas data)
	{
		EnsureBuilt();
		Build.Set(data, "loadedLevelData", Data<LevelStaticData>(d => d.levelInfo = Levels));
		Build.Set(data, "loadedEnemiesData", Data<EnemiesStaticData>(d => d.allEnemiesInfo = LevelPrefabs.Enemies));
		Build.Set(data, "loadedTrapsData", Data<TrapsStaticData>(d => d.allTrapsInfo = LevelPrefabs.Traps));
		Build.Set(data, "loadedStarsData", Data<StarsStaticData>(d => d.allStarsInfo = LevelPrefabs.Stars));
		Build.Set(data, "loadedCollectablesData", Data<CollectablesStaticData>(d => d.allCollectablesInfo = LevelPrefabs.Collectables));
		Build.Set(data, "loadedBossData", Data<EnemyBossStaticData>(d => d.allBossInfo = LevelPrefabs.Bosses));
	}

	/// <summary>
	/// Places a w by h box at (x, y) on layer 2, Unity's Ignore Raycast layer. Without lm it gets
	/// only a type marker. With lm it gets a destroyer whose mask has one entry per layer, e.g.
	/// layer 8 gives 1 &lt;&lt; 8 = 256.
	/// </summary>
	static GameObject Edge(GameObject rig, string name, LevelObjectType type, float x, float y, float w, float h, LevelManagers lm = null, params int[] layers)
	{
		var go = Child(rig, name, x, y);
		go.layer = 2;
		Box(go, w, h);
		if (lm == null) Marker(go, type);
		else Wire(go.AddComponent<OffScreenDestroyer>(), "levelObjectType", type, "levelManager", lm, "delayBeforeDestroy", 0.5f,
			"maskToDestroy", layers.Select(l => (LayerMask)(1 << l)).ToArray());
		return go;
	}

	static void BuildScene(bool endless)
	{
		var screen = Build.Root("LevelScreenManager");
		screen.tag = "ScreenManager";
		var lmGo = Build.Root(endless ? "EndlessLevelManager" : "LevelManager");
		// Typed as the common base so that both the story and endless managers go through the same
		// Wire calls below.
		LevelManagers lm = endless ? lmGo.AddComponent<C_EndlessLevelManager>() : lmGo.AddComponent<C_LevelManager>();

		var rig = Build.Root("HorizontalMovementController");
		var move = Wire(rig.AddComponent<C_HorizontalMovementController>(), "horizontalScrollSpeed", 1f, "horizontalScrollMaxSpeed", 8f);
		// The screen manager receives the controllers in this order: movement first, then the
		// level manager.
		Wire(screen.AddComponent<C_LevelScreenManager>(), "gameControllers", new C_GameController[] { move, lm });
		Wire(rig.AddComponent<HorizontalMovement>(), "moveControlInst", move);
		var hero = Child(rig, "PlayerHero");
		var camGo = Child(rig, "Main Camera");
		camGo.tag = "MainCamera";
		camGo.transform.localPosition = new Vector3(0f, 0f, -10f);
		var cam = camGo.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 5f;
		// The offset repeats the camera's local z of -10, so following the hero keeps the camera
		// at the same depth.
		Wire(camGo.AddComponent<S_CameraFollow>(), "target", hero.transform, "offset", new Vector3(0f, 0f, -10f));
		camGo.AddComponent<CameraShake>().enabled = false;
		var follow = Child(rig, "FollowCamSpawnPoint");
		// The back and bottom edges destroy only the enemy and trap layers. The front edge passes
		// no layers, so its mask array is empty.
		var back = Edge(rig, "OffScreenBackCollider", LevelObjectType.OFFSCREENDESTROYER, -9f, 0f, 1f, 12f, lm, EnemyLayer, TrapLayer);
		var front = Edge(rig, "OffScreenFrontCollider", LevelObjectType.FRONTOFFSCREENDESTROYER, 9f, 0f, 1f, 12f, lm);
		Edge(rig, "OffScreenBottomCollider", LevelObjectType.OFFSCREENDESTROYER, 0f, -10f, 20f, 1f, lm, EnemyLayer, TrapLayer);
		// The activator sits at 7.5, inside the front edge at 9. The deactivator sits at -8.5,
		// inside the back edge at -9. The platform destroyer is further out, at -11.
		Edge(rig, "EnemyActivator", LevelObjectType.ENEMY_ACTIVATOR, 7.5f, 0f, 0.5f, 12f);
		Edge(rig, "EnemyDeactivator", LevelObjectType.ENEMY_DEACTIVATOR, -8.5f, 0f, 0.5f, 12f);
		Edge(rig, "PlatformDestroyer", LevelObjectType.PLATFORMDESTROYER, -11f, 0f, 0.5f, 12f);

		var score = Wire(Build.Root("LevelScoreManager").AddComponent<S_LevelScoreManager>(), "levelManagerInst", lm, "smallEnemyScore", 100, "mediumEnemyScore", 200, "largeEnemyScore", 300);
		var touch = Wire(Build.Root("TouchInputController").AddComponent<C_TouchInputController>());
		var ui = LevelUI(endless);
		// The ground mask has a single bit set, for GroundLayer only.
		Wire(lm, "horizontalMoveControlInst", move, "whatIsGroundLayer", (LayerMask)(1 << GroundLayer), "levelScoreManagerInst", score, "levelUIManager", ui,
			"starsScore", 50, "followCamSpawnPoint", follow.transform, "potionPrefab", LevelPrefabs.Potion, "rainbowPotionPrefab", LevelPrefabs.Rainbow,
			"touchInputController", touch, "playerCharacterPrefab", player, "offScreenBackCollider", back, "offScreenFrontCollider", front, "playerHero", hero.transform);
		// Casts 1 to 10 to WhichLevel, so the enum values must be numbered to match the levels.
		var all = Enumerable.Range(1, 10).Select(i => (WhichLevel)i).ToArray();
		// Endless mode takes level arrays: all ten for active users and the first five for
		// inactive users, with a level change every 1500 score. Story mode takes single caps
		// instead, LEVEL_10 and LEVEL_5.
		if (endless)
			Wire(lm, "activeUserMaxLevel", all, "inactiveUserMaxLevel", all.Take(5).ToArray(), "scoredReqToChangeLevel", 1500f, "maxNumberOfPlatformSetPerInit", 3);
		else
			Wire(lm, "activeUserMaxLevel", WhichLevel.LEVEL_10, "inactiveUserMaxLevel", WhichLevel.LEVEL_5, "maxNumberOfPlatformSetPerInit", 3, "preLevel8Boss", LevelPrefabs.PreBoss.GetComponent<S_PreEnemyBoss>());
		// Runs last, after every component in the scene has been wired.
		Build.Activate();
	}

	/// <summary>
	/// The label is the name without "Button", e.g. "PauseButton" shows "Pause".
	/// </summary>
	static Button Btn(GameObject parent, string name, UnityEngine.Events.UnityAction a)
	{
		var b = Build.Button(name, parent.transform, a);
		Build.Text("Label", b.transform, name.Replace("Button", ""));
		return b;
	}

	/// <summary>
	/// Panels start inactive unless active is passed.
	/// </summary>
	static GameObject Panel(GameObject parent, string name, bool active = false) => Child(parent, name, 0, 0, active);

	static C_LevelUIManager LevelUI(bool endless)
	{
		var canvas = Build.Root("LevelUI");
		var ui = canvas.AddComponent<C_LevelUIManager>();
		Anim(canvas, "Show Boss Warning:1:PlayWarningTextBounceAnim@0.9;Boss Warning Popping:2:IEDelayInBossWarning@0.1,ShowBossHealthProgressBar@2;1|Empty:1;1|Show Boss Indicator:1;2|ComboEmpty:0.5");
		var top = Panel(canvas, "TopBar", true);
		Btn(top, "PauseButton", ui.PauseButton);
		var bossInfo = Panel(top, "BossInfo");
		var progress = Child(top, "ProgressSlider").AddComponent<Slider>();
		var shop = Panel(canvas, "InGameShopPanel");
		var shopMgr = shop.AddComponent<S_InGameShopManager>();
		Btn(shop, "CloseShopButton", shopMgr.CloseInGameShop);

		var pause = Panel(canvas, "PausePanel");
		// Resume calls the same handler as the top bar's pause button.
		Btn(pause, "ResumeButton", ui.PauseButton);
		// The bool passed to RetryButton and MainMenuButton is true only from the pause panel.
		Btn(pause, "RestartButton", () => ui.RetryButton(true));
		Btn(pause, "MainMenuButton", () => ui.MainMenuButton(true));

		var confirm = Panel(canvas, "ConfirmationPanel");
		var gemDisplay = Panel(confirm, "CurrentGemDisplay", true);
		var gemText = Build.Text("CurrentGem", gemDisplay.transform);
		// Yes and No get no listener here. They are handed to the UI manager as confirmationYes
		// and confirmationNo.
		var yes = Btn(confirm, "YesButton", null);
		var no = Btn(confirm, "NoButton", null);

		var wl = Panel(canvas, "WinLosePanel");
		var lose = Panel(wl, "LosePanel");
		Btn(lose, "RetryButton", () => ui.RetryButton(false));
		Btn(lose, "MainMenuButton", () => ui.MainMenuButton(false));
		// Only the lose panel's leaderboard button is kept as leaderBoardButton. The victory
		// panel's button is not stored.
		var board = Btn(lose, "LeaderboardButton", ui.LeaderboardButton).gameObject;
		var win = Panel(wl, "StageClearPanel");
		Btn(win, "NextLevelButton", ui.NextLevelButton);
		Btn(win, "MainMenuButton", () => ui.MainMenuButton(false));
		var victory = Panel(wl, "VictoryPanel");
		Btn(victory, "RetryButton", () => ui.RetryButton(false));
		Btn(victory, "MainMenuButton", () => ui.MainMenuButton(false));
		Btn(victory, "LeaderboardButton", ui.LeaderboardButton);
		// Each result panel gets its own score display, which is active inside its inactive
		// parent.
		foreach (var p in new[] { lose, win, victory })
		{
			var sc = Panel(p, "Score", true);
			Wire(sc.AddComponent<S_DisplayScore>(), "levelUIManagerInst", ui, "newRecordLabel", Panel(sc, "NewRecordLabel"));
		}
		var model = Panel(wl, "PlayerModel", true);
		Anim(model, "Galloping:1;Victory:1;Death:1");
		var sub = Panel(canvas, "SubscribeToTelderiaPanel");
		Btn(sub, "SubscribeButton", () => AbstractShareUIPanel<SubscribeManager>.ShowPanel(() => sub.SetActive(false)));
		Btn(sub, "CloseButton", () => sub.SetActive(false));
		Wire(shopMgr, "confirmPanelGem", gemText, "gemShopChildPref", gemRow, "gemContent", Child(shop, "GemContent").AddComponent<RectTransform>());

		// disableObjects and enableObjects are given empty arrays rather than null.
		Wire(ui, "endless", endless, "subscribeToTelderiaPanel", sub, "fullHealthFillColor", Color.green, "halfHealthFillColor", Color.yellow, "lowHealthFillColor", Color.red,
			"barFill", Build.Image("BossHpBar", bossInfo.transform), "bossIcon", Build.Image("BossIcon", bossInfo.transform), "bossName", Build.Text("BossName", bossInfo.transform),
			"progressSlider", progress, "healthPrefab", heart, "fillHealth", Build.Sprite("heart_full"), "emptyHealth", Build.Sprite("heart_empty"),
			"healthSpawnPoint", Child(top, "Hearts").transform, "scoreTxt", Build.Text("ScoreText", top.transform, "0"), "comboObject", Panel(top, "Combo", true),
			"confirmationPanel", confirm, "confirmationHeader", Build.Text("ConfirmationHeader", confirm.transform), "confirmationContent", Build.Text("ConfirmationContent", confirm.transform),
			"currentGemDisplay", gemDisplay, "currentGem", gemText, "confirmationYes", yes, "confirmationNo", no,
			"winLosePanel", wl, "losePanel", lose, "winPanel", win, "victoryPanel", victory, "leaderBoardButton", board,
			"playerCharacterModel", Wire(model.AddComponent<S_CombineCharacterModelOnly>()), "disableObjects", new GameObject[0], "enableObjects", new GameObject[0],
			"pausePanel", pause, "anim", canvas.GetComponent<Animator>(), "inGameShopPanel", shop, "bossInfoObj", bossInfo);
		return ui;
	}
}
