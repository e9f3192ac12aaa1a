using System;
using System.Linq;
using PelleVio;
using UnityEngine;
using UnityEngine.UI;

// "Cover Scene" (1) and "Menu Scene" (2).
public static class MenuScenes
{
	/// <summary>
	/// Built once in Register and used as WheelMenu's menuPref, so Register must run before Menu
	/// builds the scene.
	/// </summary>
	static GameObject wheelButton;

	public static void Register()
	{
		wheelButton = Build.Prefab("WheelMenuButton");
		var wb = Build.Add<WheelMenuButton>(wheelButton);
		var b = Build.Add<Button>(wheelButton);
		Build.Set(wb, "icon", Build.Add<Image>(wheelButton));
		Build.Set(wb, "button", b);
		EngineHost.RegisterScene("Cover Scene", 1, Cover);
		EngineHost.RegisterScene("Menu Scene", 2, Menu);
	}

	/// <summary>
	/// The tap-to-start button starts non-interactable and its text starts hidden. Nothing in this
	/// method turns either of them on.
	/// </summary>
	static void Cover()
	{
		var root = Build.Root("CoverScreen");
		root.tag = "ScreenManager";
		var cover = Build.Add<C_CoverScreenManager>(root);
		// The screen manager is given an empty controller array rather than null.
		cover.gameControllers = new C_GameController[0];
		Build.Image("CoverArt", root.transform);
		Build.LText("GameTitle", root.transform, "game_title", "Knight Clash");
		Build.LText("TelcoNameText", root.transform, "telco_name", "Celcom Game Hero");
		Build.Set(cover, "versionNumber", Build.Text("VersionText", root.transform));
		var loading = Build.Obj("CoverLoading", root.transform, false);
		Build.LText("CoverLoadingText", loading.transform, "loading", "Loading...");
		Build.Set(cover, "tempLoading", loading);
		var tap = Build.Btn("TapToStartButton", root.transform, cover.TouchToStart);
		tap.interactable = false;
		Build.Set(cover, "tapScreenToStartButton", tap);
		var tapText = Build.LText("TapToStartText", root.transform, "tap_to_start", "Tap to start");
		tapText.gameObject.SetActive(false);
		Build.Set(cover, "tapScreenToStartObj", tapText.gameObject);
		Build.Activate();
	}

	static void Menu()
	{
		var root = Build.Root("MenuScreen");
		root.tag = "ScreenManager";
		var screen = Build.Add<C_MenuScreenManager>(root);
		screen.gameControllers = new C_GameController[0];
		var ui = Build.Root("MenuCanvas");
		var mm = Build.Add<MenuManager>(ui);
		var t = ui.transform;

		Build.Set(screen, "playerHeroAvatar", BootScene.Avatar(Build.Obj("PlayerHeroAvatar", t), false, CharacterModelAnimationType.GALLOPING).gameObject);
		var telcoLogo = Build.Image("TelcoLogo", t);
		Build.Add<S_DynamicTelcoLogo>(telcoLogo.gameObject);

		var card = Build.Obj("PlayerCard", t);
		Build.Set(mm, "PlayerName", Build.Text("PlayerNameText", card.transform));
		Build.LText("HighScoreLabel", card.transform, "high_score", "High score");
		Build.Set(mm, "PlayerHighScore", Build.Text("HighScoreText", card.transform, "0"));
		Build.Set(mm, "PlayerGemCount", Build.Text("GemCountText", card.transform, "0"));
		// The "+" button calls ToggleShop(true), while the main Shop button calls
		// ToggleShop(false).
		Build.Btn("GemPlusButton", card.transform, () => mm.ToggleShop(true), "+");

		var free = Build.Btn("FreeGemButton", t, mm.RedeemFreeGem);
		// The free-gem button starts non-interactable, and the amount text below starts hidden.
		free.interactable = false;
		Build.Set(mm, "freeGemClaimButton", free);
		Build.Set(mm, "freeGemClaimTimestamp", Build.Text("FreeGemTimerText", free.transform, "FREE GEMS"));
		var amount = Build.Text("FreeGemAmountText", t);
		amount.gameObject.SetActive(false);
		Build.Set(mm, "freeGemAmount", amount);

		Build.Btn("PlayButton", t, mm.StartLevelInfo, "Play", true, "play");
		Build.Btn("EndlessButton", t, mm.ToggleEndless, "Endless", true, "endless");
		Build.Btn("ShopButton", t, () => mm.ToggleShop(false), "Shop", true, "shop");
		Build.Btn("LeaderboardButton", t, mm.ToggleLeaderboar, "Leaderboard", true, "leaderboard");
		Build.Btn("TutorialButton", t, mm.ToggleTutorial, "How to play");
		Build.Btn("SettingsButton", t, () => mm.ToggleSettingPanel(true), "Settings", true, "settings");
		Build.Set(mm, "SubscribeButton", Build.Btn("SubscribeButton", t, () => mm.ToggleSubscribe(false), "Subscribe", true, "subscribe").gameObject);
		Build.Set(mm, "luckyChestButton", Build.Btn("LuckyChestButton", t, mm.ToggleLuckyDraw, "Lucky chest", true, "lucky_chest").gameObject);
		var banner = Build.Image("TelcoBanner", t);
		// Makes one entry per TELCO_HOST value. The sprite name is the lower-cased value name,
		// e.g. a value ABC loads "banner_abc".
		Build.Set(Build.Add<S_DynamicImgToPlace>(banner.gameObject), "listOfObjToSpawnBaseOnTelco", ((TELCO_HOST[])Enum.GetValues(typeof(TELCO_HOST)))
			.Select(h => new S_DynamicImgToPlace.TelcoToSpawnObj { whichTelco = h, imgToPlace = Build.Sprite("banner_" + h.ToString().ToLowerInvariant()) }).ToArray());
		var prize = Build.LText("ContestPrizeText", t, "contest_prize", "Top the leaderboard to win Celcom prizes!");
		// The prize text is switched off for LORROLIA only.
		Build.Set(Build.Add<S_DynamicTelcoSetActiveObj>(prize.gameObject), "telcoToDeactivateObj", new[] { TELCO_HOST.LORROLIA });
		Build.Set(mm, "disableObjects", new GameObject[0]);
		Build.Set(mm, "enableObjects", new GameObject[0]);

		// All sub-panels are built before Build.Activate, so everything is wired by the time the
		// scene goes live.
		Chest(mm, t);
		Settings(mm, t);
		Wheel(t);
		Ads(screen, mm, t);
		LegacyMenu(t);
		Build.Activate();
	}

	static void Chest(MenuManager mm, Transform t)
	{
		var panel = Build.Obj("ChestPanel", t, false);
		Build.Set(mm, "chestPanel", panel);
		Build.LText("ChestTitle", panel.transform, "lucky_chest", "Pick a lucky chest");
		var chests = Build.Obj("Chests", panel.transform);
		Build.Set(mm, "chestAnim", LevelBuild.Anim(chests, "Default:1;Open:1"));
		// id copies the loop variable so each chest button keeps its own number, 1 to 3. The loop
		// variable itself ends at 4 and is shared by every lambda.
		for (int i = 1; i <= 3; i++)
		{
			int id = i;
			Build.Btn("Chest" + i + "Button", chests.transform, () => mm.OpenChest(id), "Chest " + i);
		}
		Build.Btn("CloseChestButton", panel.transform, () => mm.OpenCloseChestPanel(true), "X");
		var result = Build.Obj("ChestResultPanel", panel.transform, false);
		Build.Set(mm, "resultPanel", result);
		Build.Set(mm, "resultImage", Build.Image("PrizeImage", result.transform));
		Build.Set(mm, "resultCongratulation", Build.LText("CongratulationText", result.transform, "congratulations", "Congratulations! You won"));
		Build.Set(mm, "resultName", Build.Text("PrizeNameText", result.transform));
		Build.Btn("CloseResultButton", result.transform, mm.CloseResultPanel, "OK");
	}

	static void Settings(MenuManager mm, Transform t)
	{
		var panel = Build.Obj("SettingsPanel", t, false);
		Build.Set(mm, "SettingsPanel", panel);
		Build.LText("SettingsTitle", panel.transform, "settings", "Settings");
		// The current toggle states are read once, here. The callbacks read AudioManager.Instance
		// again when they fire.
		var audio = AudioManager.Instance;
		// Switching music also moves the volume slider to 1 or 0, so the slider matches the stored
		// state.
		Build.Toggle("MusicToggle", panel.transform, audio.ToggleBGM, on =>
		{
			AudioManager.Instance.onOffSoundVibe(TogType.BGM, on);
			AudioManager.Instance.bgmVolume.value = on ? 1f : 0f;
		});
		Build.Toggle("SoundToggle", panel.transform, audio.ToggleSFX, on =>
		{
			AudioManager.Instance.onOffSoundVibe(TogType.SFX, on);
			AudioManager.Instance.sfxVolume.value = on ? 1f : 0f;
		});
		// Vibration has no slider, so only the stored flag changes.
		Build.Toggle("VibrationToggle", panel.transform, audio.ToggleVIB, on => AudioManager.Instance.onOffSoundVibe(TogType.VIBE, on));
		var sub = Build.Btn("SettingSubscribeButton", panel.transform, () => mm.ToggleSubscribe(true), "Subscription");
		Build.Set(mm, "SettingSubscribeButton", sub);
		Build.Set(mm, "SettingSubscribeImage", sub.GetComponent<Image>());
		var unsub = Build.Btn("UnsubscribeButton", panel.transform, mm.OpenUnsubscribeLink, "Unsubscribe", false);
		Build.Set(mm, "unSubImg", unsub.gameObject);
		Build.Btn("TncButton", panel.transform, mm.OpenTnc, "Terms and conditions (web)");
		var tnc = Build.Obj("TncPanel", panel.transform, false);
		var dyn = Build.Add<S_DynamicTelcoTNC>(tnc);
		Build.Set(dyn, "firstTNCText", Build.Text("TncText1", tnc.transform));
		Build.Set(dyn, "secondTNCText", Build.Text("TncText2", tnc.transform));
		Build.Btn("CloseTncButton", tnc.transform, () => tnc.SetActive(false), "X");
		Build.Btn("ShowTncButton", panel.transform, () => tnc.SetActive(true), "Terms and conditions");
		Build.Btn("QuitButton", panel.transform, mm.QuitGame, "Quit");
		Build.Btn("CloseSettingsButton", panel.transform, () => mm.ToggleSettingPanel(false), "X");
	}

	/// <summary>
	/// The wheel is created inactive and switched on only after its fields are set. Unity does not
	/// run Awake on an inactive object until it is activated.
	/// </summary>
	static void Wheel(Transform t)
	{
		var wheel = Build.Obj("WheelMenu", t, false);
		var wm = Build.Add<WheelMenu>(wheel);
		// Makes one entry per MenuButton value. The sprite name is "wheel_" plus the lower-cased
		// value name, the same rule the V2 buttons below use.
		Build.Set(wm, "WheelButtonDataInfoList", ((WheelMenuButton.MenuButton[])Enum.GetValues(typeof(WheelMenuButton.MenuButton)))
			.Select(a => new WheelButtonData { sprite = Build.Sprite("wheel_" + a.ToString().ToLowerInvariant()), action = a }).ToList());
		Build.Set(wm, "menuPref", wheelButton);
		wm.forceMultiplier = 2f;
		wm.snappingForce = 10f;
		wheel.SetActive(true);

		var v2 = Build.Obj("WheelMenuV2", t);
		var holder = Build.Add<WheelMenuV2>(v2);
		// V2 gets a fixed set of four actions. Its buttons are built here rather than from the
		// wheelButton prefab.
		foreach (var a in new[] { WheelMenuButton.MenuButton.PLAY, WheelMenuButton.MenuButton.SHOP, WheelMenuButton.MenuButton.LEADERBOARD, WheelMenuButton.MenuButton.SETTINGS })
		{
			var b = Build.Btn("Wheel" + a + "Button", v2.transform, null);
			var wb = Build.Add<WheelMenuButton>(b.gameObject);
			Build.Set(wb, "button", b);
			Build.Set(wb, "icon", b.GetComponent<Image>());
			wb.Setup(Build.Sprite("wheel_" + a.ToString().ToLowerInvariant()), a);
		}
		var touch = Build.Image("WheelTouchArea", t);
		// The touch area drives the V2 holder, not the older WheelMenu.
		Build.Add<S_TouchNMouse>(touch.gameObject).buttonHolder = holder;
	}

	// The older in-game menu (GameMenuManager), kept on the menu screen behind its own pause button.
	static void LegacyMenu(Transform t)
	{
		var go = Build.Obj("LegacyGameMenu", t);
		var gm = Build.Add<GameMenuManager>(go);
		var pause = Build.Obj("GamePausePanel", go.transform, false);
		var revive = Build.Obj("RevivePanel", go.transform, false);
		var clear = Build.Obj("ClearStagePanel", go.transform, false);
		var win = Build.Obj("WinStagePanel", go.transform, false);
		Build.Set(gm, "GamePausePanel", pause);
		Build.Set(gm, "RevivePanel", revive);
		Build.Set(gm, "ClearStage", clear);
		Build.Set(gm, "ClearStageParticleSystem", Build.Add<ParticleSystem>("ClearStageParticles", clear.transform));
		Build.Set(gm, "WinStage", win);
		Build.Btn("LegacyPauseButton", go.transform, () => gm.ToggleGamePause(true), "II");
		Build.Btn("LegacyResumeButton", pause.transform, () => gm.ToggleGamePause(false), "Resume", true, "resume");
		Build.Btn("LegacyReplayButton", pause.transform, gm.ToggleRestartGame, "Replay", true, "restart");
		Build.Btn("LegacyBackToMenuButton", pause.transform, gm.BackToMenu, "Menu", true, "main_menu");
		Build.Btn("LegacyLeaderboardButton", pause.transform, gm.ToggleLeaderboard, "Leaderboard");
		Build.Btn("LegacySubscribeButton", pause.transform, gm.ToggleSubscribe, "Subscribe");
		Build.Btn("LegacyReviveButton", pause.transform, gm.ToggleRevive, "Revive", true, "revive");
		Build.Btn("LegacyClearStageButton", pause.transform, () => gm.ToggleClearStage(true), "Clear stage");
		Build.Btn("LegacyGameOverButton", revive.transform, gm.GameOver, "Give up");
		Build.Btn("LegacyNextLevelButton", clear.transform, gm.NextLevel, "Next level");
	}

	static void Ads(C_MenuScreenManager screen, MenuManager mm, Transform t)
	{
		var canvas = Build.Obj("InHouseAdsCanvas", t, false);
		Build.Set(screen, "inHouseAdsCanvas", canvas);
		Build.Set(screen, "AdsBanner", Banner(canvas.transform, "SlideBanner", mm));
		Build.Set(screen, "PopupBanner", Banner(canvas.transform, "PopupBanner", mm));
	}

	/// <summary>
	/// The banner's content starts inactive. Only a banner named exactly "PopupBanner" gets a close
	/// button.
	/// </summary>
	static UIadsControl Banner(Transform parent, string name, MenuManager mm)
	{
		var go = Build.Obj(name, parent);
		var ads = Build.Add<UIadsControl>(go);
		var content = Build.Obj(name + "Content", go.transform, false);
		ads.GmaeObject = content;
		ads.image = Build.Image(name + "Image", content.transform);
		ads.MainControler = mm;
		Build.Btn(name + "Button", content.transform, ads.on_click);
		if (name == "PopupBanner") Build.Btn("ClosePopupButton", content.transform, () => ads.Hide(true), "X");
		return ads;
	}
}
