/*
 * Builds, in code, the game's first scene and the prefabs and static data that it and later scenes
 * draw on. Register has to run before the scene loads. It fills the static fields through
 * BuildPrefabs and registers BuildScene as the builder for index 0. It also publishes the item
 * data, plus one logo sprite and one prize panel per TELCO_HOST value, as named resources. When
 * the scene loads, BuildScene creates one root per manager, wires each manager's fields by name
 * through Build.Set, and hands over the prefabs and tables held in the static fields.
 * Localization, Audio, Subscribe and Leaderboard each build one manager, with its panel tree,
 * under its own root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using PelleVio;
using UnityEngine;
using UnityEngine.UI;

// The boot scene (build index 0): the persistent managers, the shared panels and dialogs, their prefabs and data.
public static class BootScene
{
	/// <summary>
	/// Registered with build index 0, so SceneManager.LoadScene(0) runs BuildScene under this name.
	/// </summary>
	public const string Name = "Launcher Scene";
	/// <summary>
	/// Prefabs filled once by BuildPrefabs; they stay null until Register runs, and BuildScene and
	/// Leaderboard read them from here.
	/// </summary>
	public static GameObject LoadingTransition, Tutorial, LeaderboardRow;
	/// <summary>
	/// Item and armor tables built in BuildPrefabs; Items is also published as the resource
	/// PlayerItemsStaticData in Register.
	/// </summary>
	public static PlayerItemsStaticData Items;
	public static PlayerArmorStaticData Armor;
	/// <summary>
	/// Model tables that receive one entry per level from 1 to 10, kept private and handed to
	/// G_StaticDatas when the scene is built.
	/// </summary>
	static HorseModelStaticData horses;
	static HorseRiderModelStaticData riders;
	static WeaponModelStaticData weapons;

	public static void Register()
	{
		// Must come first: the Items resource registered below and the prefabs and tables
		// BuildScene uses all come from the static fields BuildPrefabs fills, and before that they
		// are null.
		BuildPrefabs();
		EngineHost.RegisterScene(Name, 0, BuildScene);
		EngineHost.RegisterResource("PlayerItemsStaticData", Items);
		// One pair of resources per enum value, named with the value as written. For a value ABC
		// the logo is "TelcoLogos/ABC", built from sprite "logo_abc", and the panel is
		// "PrizePanels/ABC". TelcoData builds exactly these paths, so the names in the two places
		// must stay in step.
		foreach (TELCO_HOST t in Enum.GetValues(typeof(TELCO_HOST)))
		{
			EngineHost.RegisterResource("TelcoLogos/" + t, Build.Sprite("logo_" + t.ToString().ToLowerInvariant()));
			EngineHost.RegisterResource("PrizePanels/" + t, PrizePanel(t));
		}
	}

	#region Prefabs and data
	static void BuildPrefabs()
	{
		LoadingTransition = Build.Prefab("LoadingTransition");
		// The fill image starts empty (fillAmount 0) and the fade image is a second child; both
		// are wired into S_LoadingTransition, fadeImage through Build.Set by field name.
		var fill = Build.Image("LoadingFill", LoadingTransition.transform);
		fill.fillAmount = 0f;
		var lt = Build.Add<S_LoadingTransition>(LoadingTransition);
		lt.loadingFill = fill;
		Build.Set(lt, "fadeImage", Build.Image("Fade", LoadingTransition.transform));

		horses = Build.Data<HorseModelStaticData>("HorseModelStaticData");
		riders = Build.Data<HorseRiderModelStaticData>("HorseRiderModelStaticData");
		weapons = Build.Data<WeaponModelStaticData>("WeaponModelStaticData");
		// Each pass adds one horse, one rider and one weapon for the same level n. Horse speed is
		// 5 + 0.5·(n−1): 5 at level 1 and 9.5 at level 10. Rider health is 2 + n capped at 8: 3 at
		// level 1 and 8 from level 6 on.
		for (int n = 1; n <= 10; n++)
		{
			var horse = Build.Prefab("Horse" + n);
			// The horse's attach point for its rider is a child object named RiderBone, created
			// inside the horse prefab.
			Build.Add<S_HorseModel>(horse).connectToRiderBone = Build.Obj("RiderBone", horse.transform);
			horses.allHorseModelInfo.Add(new HorseModelInfo { level = n, horsePrefab = horse, horseSpeed = 5f + 0.5f * (n - 1) });

			var rider = Build.Prefab("Rider" + n);
			var rm = Build.Add<S_HorseRiderModel>(rider);
			rm.connectToHorseBoneObj = Build.Obj("HorseBone", rider.transform);
			rm.riderSpine = Build.Obj("Spine", rider.transform);
			// WeaponSocket is nested under Spine, not under the rider root, so it follows the
			// spine transform.
			rm.point001SpawnPos = Build.Obj("WeaponSocket", rm.riderSpine.transform);
			riders.allRiderModelInfo.Add(new HorseRiderModelInfo { level = n, riderPrefab = rider, maxHealth = Math.Min(2 + n, 8) });

			var weapon = Build.Prefab("Weapon" + n);
			var wm = Build.Add<S_WeaponModel>(weapon);
			wm.point001 = Build.Obj("Point001", weapon.transform);
			wm.glowEffect = Build.Obj("Glow", weapon.transform);
			weapons.allWeaponModelInfo.Add(new WeaponModelInfo { level = n, weaponPrefab = weapon });
		}

		Items = Build.Data<PlayerItemsStaticData>("PlayerItemsStaticData");
		Armor = Build.Data<PlayerArmorStaticData>("PlayerArmorStaticData");
		// Items gets one entry per PlayerItemType, with sprite "item_" plus the lowercased name.
		// Armor skips each type whose name ends in "_POTION"; every other type gets eleven levels,
		// 0 to 10, with sprites from "<name>_lv0" to "<name>_lv10".
		var types = (PlayerItemType[])Enum.GetValues(typeof(PlayerItemType));
		Items.itemInfoArray = types.Select(t => new PlayerItemsInfo { itemType = t, itemSprite = Build.Sprite("item_" + t.ToString().ToLowerInvariant()) }).ToArray();
		Armor.playerArmorArr = types.Where(t => !t.ToString().EndsWith("_POTION")).Select(t => new PlayerArmorStaticData.ArmorInfo
		{
			playerItemType = t,
			armorLevelProgress = Enumerable.Range(0, 11).Select(l => new PlayerArmorStaticData.ArmorLevelInfo { level = l, itemSprite = Build.Sprite(t.ToString().ToLowerInvariant() + "_lv" + l) }).ToArray()
		}).ToArray();

		Tutorial = Build.Prefab("Tutorial");
		var tut = Build.Add<S_ImageTutorial>(Tutorial);
		var pages = Build.Rect("TutorialPages", Tutorial.transform);
		var dots = Build.Obj("Dots", Tutorial.transform);
		var dotList = new List<Image>();
		// Each caption yields one page and one dot, so both counts equal captions.Length, four
		// here. Pages sit 800 units apart on x, at 0, 800, 1600 and 2400, side by side inside
		// TutorialPages.
		string[] captions = { "Tap the right side to stab with your spear", "Tap the left side to jump over traps and pits", "Collect stars and potions, dodge the bosses' attacks", "Beat the level's enemies to reach the finish line" };
		for (int i = 0; i < captions.Length; i++)
		{
			var page = Build.Image("Page" + (i + 1), pages.transform);
			page.transform.localPosition = new Vector3(800f * i, 0f, 0f);
			Build.Text("Caption", page.transform, captions[i]);
			var dot = Build.Image("Dot" + (i + 1), dots.transform);
			// Dots start at alpha 0.4, the same value given to the tutorial's opacity field below.
			dot.color = new Color(1f, 1f, 1f, 0.4f);
			dotList.Add(dot);
		}
		Build.Set(tut, "centerPoint", Build.Obj("CenterPoint", Tutorial.transform).transform);
		Build.Set(tut, "imageParent", pages);
		Build.Set(tut, "snapForce", 10f);
		Build.Set(tut, "opacity", 0.4f);
		Build.Set(tut, "maxRange", 200f);
		Build.Set(tut, "dotList", dotList);
		// Build.OnClick wires the Close button to the tutorial's OpenCloseButton method by name,
		// passing true.
		Build.OnClick(Build.Btn("CloseTutorialButton", Tutorial.transform, null, "Close"), tut, "OpenCloseButton", true);

		// The leaderboard row template holds a rank badge, a finalist badge with its label, a rank
		// text and a name; Leaderboard receives it as LeaderboardChildPref.
		LeaderboardRow = Build.Prefab("LeaderboardRow");
		var row = Build.Add<LeaderboardChild>(LeaderboardRow);
		row.Rank = Build.Image("RankBadge", LeaderboardRow.transform).gameObject;
		row.Finalist = Build.Image("FinalistBadge", LeaderboardRow.transform).gameObject;
		Build.Text("FinalistLabel", row.Finalist.transform, "Finalist");
		row.RankText = Build.Text("RankText", LeaderboardRow.transform);
		row.Name = Build.Text("RowName", LeaderboardRow.transform);
	}

	/// <summary>
	/// Built once per carrier from Register; the panel starts inactive, and its Close button calls
	/// SetActive(false) on the panel itself. Only the title varies by carrier; the prize text is
	/// the same for all.
	/// </summary>
	static GameObject PrizePanel(TELCO_HOST telco)
	{
		var p = Build.Prefab("PrizeListPanel");
		p.SetActive(false);
		Build.Text("PrizeTitle", p.transform, telco + " prizes");
		Build.Text("PrizeText", p.transform, "Weekly top 10 finalists win a smartphone; the champion wins RM 5,000 cash.");
		Build.OnClick(Build.Btn("ClosePrizeListButton", p.transform, null, "Close"), p, "SetActive", false);
		return p;
	}

	/// <summary>
	/// Builds one entry per TELCO_HOST value with every web address under Game.BaseUrl. It must run
	/// after Game.Start sets BaseUrl, which holds because BuildScene calls it when the scene loads.
	/// Names of up to two letters are kept as they are, and longer ones become a capital plus
	/// lowercase, so "AB" stays "AB" and "ABCD" becomes "Abcd". The lowercased name ends each web
	/// path, e.g. BaseUrl + "/web/portal/abcd".
	/// </summary>
	public static List<TelcoData> TelcoData()
	{
		string url = Game.BaseUrl;
		return ((TELCO_HOST[])Enum.GetValues(typeof(TELCO_HOST))).Select(t =>
		{
			string n = t.ToString(), name = n.Length <= 2 ? n : n.Substring(0, 1) + n.Substring(1).ToLowerInvariant(), low = n.ToLowerInvariant();
			return new TelcoData
			{
				Telco = t, TelcoLogoPath = "TelcoLogos/" + n, PrizePanelPath = "PrizePanels/" + n,
				GameServiceHeader = name + " Game Hero", GamePortalName = name + " Game Hero", GamePortal = url + "/web/portal/" + low,
				APIURL = url + "/api", GameID = 7, termAndConditionsLink = url + "/web/tnc/" + low, unsubscribeLink = url + "/web/unsubscribe/" + low,
				buyTelcoSimURL = url + "/web/buysim/" + low, WapChargeKeyword = "KNIGHT", serviceKeyword = "ON KNIGHT", contestAPIURL = url + "/api",
				prize = "Win prizes worth RM 10,000 every month!", subscribePrice = "RM4/week, auto-renewal."
			};
		}).ToList();
	}

	// The hero model of the menus and panels (S_CombineCharacterModelOnly builds it from G_StaticDatas when it wakes).
	public static S_CombineCharacterModelOnly Avatar(GameObject go, bool active, CharacterModelAnimationType play)
	{
		// Kept inactive until every field is set, so the model wakes with anim, animationToPlay
		// and playerModelParent already in place; when active is false it stays asleep until a
		// caller switches it on.
		go.SetActive(false);
		LevelBuild.Anim(go, "Galloping:1;Victory:1.5;Death:1.5");
		var m = Build.Add<S_CombineCharacterModelOnly>(go);
		Build.Set(m, "anim", go.GetComponent<Animator>());
		Build.Set(m, "animationToPlay", play);
		Build.Set(m, "playerModelParent", Build.Obj("ModelParent", go.transform).transform);
		go.SetActive(active);
		return m;
	}
	#endregion

	static void BuildScene()
	{
		// The launcher root carries the "ScreenManager" tag and an empty controller array, with
		// the Test component and a line of instructions beside it.
		var launcher = Build.Root("LauncherScreen");
		launcher.tag = "ScreenManager";
		Build.Add<C_LauncherScreenManager>(launcher).gameControllers = new C_GameController[0];
		Build.Add<Test>(launcher);
		Build.Text("LauncherText", launcher.transform, "Launcher: B starts a level, A queues a test log.");

		// GameManager gets the loading transition prefab and the start level, which Game.Start
		// reads from --level and defaults to 1.
		var gm = Build.Add<C_GameManager>(Build.Root("GameManager"));
		gm.loadingTransitionObj = LoadingTransition;
		Build.Set(gm, "gameStartsAtLevel", Game.StartLevel);

		Localization();
		Audio();

		// The contest component gets one TelcoData entry per carrier and lists every TELCO_HOST
		// value as a contest carrier.
		var pv = Build.Add<PelleVio.PelleVio>(Build.Root("PelleVio"));
		Build.Set(pv, "telcoData", TelcoData());
		Build.Set(pv, "defaultContestTelco", TELCO_HOST.TELDERIA);
		Build.Set(pv, "gameName", "Knight Clash");
		pv.ContestTelco = ((TELCO_HOST[])Enum.GetValues(typeof(TELCO_HOST))).ToList();
		pv.nonContestUpdateName = true;

		var am = Build.Root("AccountManager");
		// The name panel, its input and its confirm button are built before AccountManager is
		// added, then wired into it by field name.
		var namePanel = Build.Obj("UpdateNamePanel", am.transform, false);
		Build.Text("UpdateNameTitle", namePanel.transform, "Update Profile: enter your name");
		var account = Build.Add<AccountManager>(am);
		Build.Set(account, "updateNamePanel", namePanel);
		Build.Set(account, "nameInputField", Build.Add<InputField>("NameInput", namePanel.transform));
		Build.Set(account, "confirmNameButton", Build.Btn("ConfirmNameButton", namePanel.transform, null, "Confirm"));

		Build.Add<GameInfoManager>(Build.Root("GameInfoManager"));
		// Static data gets the ten-level model tables from BuildPrefabs;
		// LevelScenes.FillStaticData then fills the rest of the same component.
		var sd = Build.Add<G_StaticDatas>(Build.Root("StaticDatas"));
		Build.Set(sd, "loadedHorseModelData", horses);
		Build.Set(sd, "loadedHorseRiderModelData", riders);
		Build.Set(sd, "loadedWeaponModelData", weapons);
		LevelScenes.FillStaticData(sd);
		Build.Set(Build.Add<MelrevexLogManager>(Build.Root("MelrevexLogManager")), "maxActionLogCount", 20);
		Build.Add<InAppPurchaseManager>(Build.Root("InAppPurchaseManager"));

		Subscribe();
		Leaderboard();
		// The share UI gets the tutorial prefab built in BuildPrefabs.
		var share = Build.Add<MelrevexShareUi>(Build.Root("MelrevexShareUi"));
		Build.Set(share, "tutorialPrefab", Tutorial);

		// Messager gets one panel holding a title, a message and two buttons labelled OK and No;
		// Game.LoadGameInfo shows its retry message through it.
		var msg = Build.Root("Messager");
		var panel = Build.Obj("MessagePanel", msg.transform, false);
		var m = Build.Add<Messager>(msg);
		Build.Set(m, "messagePanel", panel);
		Build.Set(m, "titleText", Build.Text("MessageTitle", panel.transform));
		Build.Set(m, "messageText", Build.Text("MessageText", panel.transform));
		Build.Set(m, "yesButton", Build.Btn("YesButton", panel.transform, null, "OK"));
		Build.Set(m, "noButton", Build.Btn("NoButton", panel.transform, null, "No"));

		var lp = Build.Root("LoadingPanel");
		var overlay = Build.Obj("LoadingOverlay", lp.transform, false);
		Build.Text("LoadingText", overlay.transform, "Loading...");
		Build.Set(Build.Add<LoadingPanel>(lp), "loadingOverlay", overlay);
		// Called last, once all roots above are built and their fields set.
		Build.Activate();
	}

	static void Localization()
	{
		var canvas = Build.Root("LocalizationCanvas");
		var lm = Build.Add<LocalizationManager>(Build.Root("LocalizationManager"));
		var country = Build.Obj("CountryPanel", canvas.transform, false);
		Build.Text("CountryTitle", country.transform, "Select your country");
		var language = Build.Obj("LanguagePanel", canvas.transform, false);
		Build.Text("LanguageTitle", language.transform, "Select your language");
		var loading = Build.Obj("LocalizationLoading", canvas.transform, false);
		Build.Text("LocalizationLoadingText", loading.transform, "Loading...");
		// Copying i into n gives each lambda its own index (0, 1, 2); capturing i itself would
		// hand every button the loop's end value, 3.
		string[] countries = { "MalaysiaButton", "IndonesiaButton", "SriLankaButton" }, labels = { "Malaysia", "Indonesia", "Sri Lanka" };
		for (int i = 0; i < countries.Length; i++)
		{
			int n = i;
			Build.Btn(countries[i], country.transform, () => lm.SetCountry(n), labels[i]);
		}
		// Language buttons get indices 0 to 3; only the buttons at 1 to 3 are handed to the
		// manager below as per-language objects, and the English button is not.
		string[] languages = { "EnglishButton", "IndonesianButton", "SinhalaButton", "TamilButton" }, names = { "English", "Bahasa Indonesia", "Sinhala", "Tamil" };
		var buttons = new GameObject[languages.Length];
		for (int i = 0; i < languages.Length; i++)
		{
			int n = i;
			buttons[i] = Build.Btn(languages[i], language.transform, () => lm.SetLanguage(n), names[i]).gameObject;
		}
		// isMultipleCountry follows the --multi-country option.
		Build.Set(lm, "isMultipleCountry", Game.MultiCountry);
		Build.Set(lm, "CountryPanel", country);
		Build.Set(lm, "LanguagePanel", language);
		Build.Set(lm, "LoadingPanel", loading);
		Build.Set(lm, "IndonesiaLanguage", buttons[1]);
		Build.Set(lm, "SinhalaLanguage", buttons[2]);
		Build.Set(lm, "TamilLanguage", buttons[3]);
	}

	static void Audio()
	{
		var root = Build.Root("AudioManager");
		var bgm = Build.Add<AudioSource>("BGMSource", root.transform);
		// Only the music source loops; the effects get three separate sources, built as an array
		// below.
		bgm.loop = true;
		var sfx = Enumerable.Range(1, 3).Select(i => Build.Add<AudioSource>("SFXSource" + i, root.transform)).ToArray();
		var am = Build.Add<AudioManager>(root);
		am.bgm_source = bgm;
		am.sfx_source = sfx;
		// One music entry per AudioBGMType, with a 60-second clip named "bgm_" plus the lowercased
		// name, and one effect entry per AudioSFXType, with a 0.5-second clip named "sfx_" plus
		// the lowercased name.
		Build.Set(am, "bgmInfoArray", ((AudioBGMType[])Enum.GetValues(typeof(AudioBGMType))).Select(t => new AudioManager.BGMInfo { bgmType = t, bgmClip = Build.Clip("bgm_" + t.ToString().ToLowerInvariant(), 60f) }).ToArray());
		Build.Set(am, "sfxInfoArray", ((AudioSFXType[])Enum.GetValues(typeof(AudioSFXType))).Select(t => new AudioManager.SFXInfo { sfxType = t, sfxClip = Build.Clip("sfx_" + t.ToString().ToLowerInvariant(), 0.5f) }).ToArray());
		am.fadeSpeed = 1f;
		am.audioSettingButton = Build.Btn("AudioSettingsButton", root.transform, am.displayAudioSetting, "Sound").gameObject;
		var panel = Build.Obj("AudioSettingPanel", root.transform, false);
		am.audioSettingPanel = panel;
		// Each slider starts at 1 when its saved on/off flag is true or missing (default true) and
		// at 0 when it is false; both volume labels start at "100" whatever the slider shows.
		am.bgmVolume = Build.Slider("BGMSlider", panel.transform, ObscuredPrefs.GetBool("PrefKeyBGM", true) ? 1f : 0f);
		am.sfxVolume = Build.Slider("SFXSlider", panel.transform, ObscuredPrefs.GetBool("PrefKeySFX", true) ? 1f : 0f);
		am.bgmButtonImg = Build.Btn("BGMButton", panel.transform, am.bgmOnOffToggle, "Music").GetComponent<Image>();
		am.sfxButtonImg = Build.Btn("SFXButton", panel.transform, am.sfxOnOffToggle, "Sound effects").GetComponent<Image>();
		am.bgmVolumeTxt = Build.Text("BGMVolumeText", panel.transform, "100");
		am.sfxVolumeTxt = Build.Text("SFXVolumeText", panel.transform, "100");
		Build.Btn("CloseAudioSettingButton", panel.transform, am.closeAudioSetting, "Close");
		Build.Set(am, "IsUsedLocalUI", true);
	}

	/// <summary>
	/// Builds four sub-panels under one root panel that SubscribeManager gets as ToggleObject:
	/// sign-up, existing user, subscribe offer and non-telco. Each button calls a SubscribeManager
	/// method; "Play for free" appears on two panels, and both call FreeTelcoTempRegister.
	/// </summary>
	static void Subscribe()
	{
		var root = Build.Root("SubscribeManager");
		var sm = Build.Add<SubscribeManager>(root);
		var panel = Build.Obj("SubscribePanelRoot", root.transform, false);
		Build.Set(sm, "ToggleObject", panel);

		var signUp = Build.Obj("NonTelcoSubscribePanel", panel.transform, false);
		Build.Set(sm, "NonTelcoSubscribePanel", signUp);
		Build.Set(sm, "subscribeToTelcoText", Build.Text("SubscribeToTelcoText", signUp.transform));
		Build.Set(sm, "prizeWorth", Build.Text("PrizeWorthText", signUp.transform));
		var free7 = Build.Obj("Free7DayContent", signUp.transform);
		Build.Set(sm, "free7DayContent", free7);
		Build.Set(sm, "freeTrialWelcomeText", Build.Text("FreeTrialWelcomeText", free7.transform));
		Build.LText("FreeTrialDaysText", free7.transform, "free_trial_days", "Enjoy 7 days free!");
		Build.Set(sm, "freeTrialTNCText", Build.Text("FreeTrialTncText", free7.transform));
		Build.Set(sm, "TermAndConditionText", Build.Btn("TncLinkButton", signUp.transform, sm.ShowTnc, "Terms and conditions").gameObject);
		var tnc = Build.Obj("TermAndConditionContent", signUp.transform, false);
		Build.Set(sm, "TermAndConditionContent", tnc);
		Build.Set(sm, "subscribeTNCText", Build.Text("SubscribeTncText", tnc.transform));
		var signUpButton = Build.Btn("SignUpButton", signUp.transform, sm.SignUp);
		Build.Set(sm, "freeTrialButtonText", Build.Text("FreeTrialButtonText", signUpButton.transform));
		Build.Set(sm, "tryForFreeText", Build.LText("TryForFreeText", signUpButton.transform, "try_for_free", "TRY FOR FREE").gameObject);
		Build.Set(sm, "signUpText", Build.LText("SignUpText", signUpButton.transform, "sign_up", "SIGN UP").gameObject);
		Build.Btn("SkipSignUpButton", signUp.transform, sm.skipSignUp, "Skip");
		Build.Btn("CloseSignUpButton", signUp.transform, sm.CloseNonTelcoSubscribePanel, "X");

		var existing = Build.Obj("ExistingUserPanel", panel.transform, false);
		Build.Set(sm, "ExistingUserPanel", existing);
		Build.Set(sm, "existingTelcoText", Build.Text("ExistingTelcoText", existing.transform));
		Build.Btn("ExistingYesButton", existing.transform, sm.TelcoLogin, "Yes, log me in");
		Build.Btn("ExistingNoButton", existing.transform, sm.CloseExistingUserPanel, "No");

		var sub = Build.Obj("SubscribePanel", panel.transform, false);
		Build.Set(sm, "SubscribePanel", sub);
		Build.LText("SubscribeOfferText", sub.transform, "subscribe_offer", "Subscribe now to unlock every level, the lucky chest and the leaderboard prizes.");
		Build.Btn("ConfirmSubscribeButton", sub.transform, sm.Subscribe, "Subscribe");
		Build.Btn("AlreadySubscriberButton", sub.transform, sm.OpenExistingUserPanel, "I am a subscriber");
		Build.Btn("TempAccountButton", sub.transform, sm.FreeTelcoTempRegister, "Play for free");
		Build.Btn("CloseSubscribeButton", sub.transform, sm.CloseSubscibePanel, "X");

		var non = Build.Obj("NonTelcoPanel", panel.transform, false);
		Build.Set(sm, "NonTelcoPanel", non);
		Build.Set(sm, "nonContestTelcoText", Build.Text("NonContestTelcoText", non.transform));
		Build.Btn("BuySimButton", non.transform, sm.BuyTelcoSimCard, "Get a SIM card");
		Build.Btn("PlayFreeButton", non.transform, sm.FreeTelcoTempRegister, "Play for free");
		Build.Btn("CloseNonTelcoButton", non.transform, sm.CloseAllPanel, "X");
	}

	/// <summary>
	/// The panel shows a galloping hero model built by Avatar and receives the row prefab, the
	/// content transform and a prize panel spawn point. Its X button hides the panel through a
	/// lambda instead of a manager method.
	/// </summary>
	static void Leaderboard()
	{
		var root = Build.Root("Leaderboard");
		var lb = Build.Add<Leaderboard>(root);
		var panel = Build.Obj("LeaderboardPanel", root.transform, false);
		Build.Set(lb, "ToggleObject", panel);
		Build.LText("LeaderboardTitle", panel.transform, "leaderboard", "Leaderboard");
		Build.Set(lb, "characterModel", Avatar(Build.Obj("LeaderboardAvatar", panel.transform), true, CharacterModelAnimationType.GALLOPING));
		Build.Set(lb, "currentPlayerName", Build.Text("LeaderboardPlayerName", panel.transform));
		Build.Set(lb, "currentHighScore", Build.Text("LeaderboardHighScore", panel.transform));
		Build.Set(lb, "LeaderboardChildPref", LeaderboardRow);
		Build.Set(lb, "ContentPanel", Build.Rect("LeaderboardContent", panel.transform).transform);
		Build.Set(lb, "prizePanelSpawnPos", Build.Obj("PrizePanelSpawn", panel.transform).transform);
		Build.Btn("PrizeListButton", panel.transform, lb.OpenPrizeListPanel, "Prizes");
		Build.Btn("CloseLeaderboardButton", panel.transform, () => panel.SetActive(false), "X");
	}
}
