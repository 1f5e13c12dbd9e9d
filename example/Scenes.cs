using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: for each scene the code loads by name, the root components the code expects there.
/// Null serialized references get blank placeholders from the engine stand-in; prefab references
/// (cards, buttons) point at templates kept under an inactive holder, like prefab assets.
/// </summary>
public static class Scenes
{
	/// <summary>The first scene of the build (index 0, the splash); the code never loads it by name.</summary>
	public const string First = "splash";

	/// <summary>The boot scene the splash opens (SplashManager.next_scene).</summary>
	public const string Loader = "loader";

	/// <summary>The first screen the boot opens (Loader.first_level_to_load).</summary>
	public const string FirstScreen = "campaign_screen";

	public static void Register()
	{
		EngineLoop.RegisterScene(First, BuildSplash);
		EngineLoop.RegisterScene(Loader, BuildLoader);
		EngineLoop.RegisterScene("transit", BuildTransit);
		EngineLoop.RegisterScene("campaign_screen", BuildCampaignScreen);
		EngineLoop.RegisterScene(Campaign.LEVEL_SCENE, BuildLevel);
		// Script Execution Order: a held movement button resends its move after the player's
		// LateUpdate has used up the last one.
		EngineLoop.SetExecutionOrder(typeof(MovementButtonView), 100);
	}

	// The first scene: the splash screens (blank placeholders, hidden until their turn) one after
	// the other, then the loader.
	static void BuildSplash()
	{
		SplashManager splash = new GameObject("SplashManager").AddComponent<SplashManager>();
		splash.next_scene = Loader;
		splash.activation_sequence = new SplashScreen[2];
		for (int i = 0; i < splash.activation_sequence.Length; i++)
		{
			GameObject screen = new GameObject("SplashScreen" + i);
			screen.AddComponent<MeshRenderer>();
			splash.activation_sequence[i] = screen.AddComponent<SplashScreen>();
			screen.SetActive(false);
		}
	}

	// The loader: the event hub wakes first (ShopItems waits for its persistentDataLoaded),
	// then the boot, and the services that live across scenes.
	static void BuildLoader()
	{
		new GameObject("GlobalEventManager").AddComponent<GlobalEventManager>();
		new GameObject("DataLoader").AddComponent<DataLoader>();
		Loader loader = new GameObject("Loader").AddComponent<Loader>();
		loader.first_level_to_load = FirstScreen;
		GameObject store = new GameObject("AppStore");
		store.AddComponent<AppStore>();
		store.AddComponent<GoogleIABEventListener>();
		new GameObject("AdsProvider").AddComponent<AdsProvider>();
		new GameObject("FacebookController").AddComponent<FacebookController>();
	}

	static void BuildTransit()
	{
		new GameObject("Transitioner").AddComponent<Transitioner>();
	}

	static void BuildCampaignScreen()
	{
		new GameObject("ShopController").AddComponent<ShopController>();
		BuildDialogService();

		GameObject canvas = new GameObject("Canvas");
		GameObject prefabs = Holder(canvas, "Prefabs");

		CampaignController campaign = Child<CampaignController>(canvas, "CampaignController");
		GameObject map = campaign.gameObject;
		campaign.animator = map.AddComponent<Animator>();
		campaign.mapScroll = Child<MapScrollRect>(map, "MapScroll");
		campaign.mapScroll.content = Child<RectTransform>(campaign.mapScroll.gameObject, "Content");
		campaign.levelsScroll = Child<ScrollRect>(map, "LevelsScroll");
		campaign.levelsScroll.content = Child<RectTransform>(campaign.levelsScroll.gameObject, "Content");

		LevelButtonView levelButton = Child<LevelButtonView>(prefabs, "LevelButton");
		levelButton.gameObject.AddComponent<Image>();
		levelButton.gameObject.AddComponent<Button>();
		Child<Text>(levelButton.gameObject, "Number");
		levelButton.stars = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			levelButton.stars[i] = Child<Image>(levelButton.gameObject, "Star" + i);
		}
		campaign.levelButtonPrefab = levelButton;
		campaign.labelComingSoonPrefab = Child<Text>(prefabs, "LabelComingSoon");
		campaign.labelComingSoonPrefab.text = "COMING_SOON";

		// The location buttons are placed inactive: CampaignController.PopUpLocations activates them
		// one by one.
		string[] locations = { "TRAIN1", "TRAIN2", "SALOON", "SWAMP", "ICE", "PARIS" };
		campaign.locationButtons = new LocationButtonView[locations.Length];
		for (int i = 0; i < locations.Length; i++)
		{
			LocationButtonView button = Child<LocationButtonView>(campaign.mapScroll.content.gameObject, "Location:" + locations[i], false);
			button.locationId = locations[i];
			button.lockIcon = Child<Image>(button.gameObject, "Lock", false);
			campaign.locationButtons[i] = button;
		}

		GameMode[] modes = { GameMode.NORMAL, GameMode.SURVIVAL, GameMode.HARD };
		campaign.toggles = new GameModeToggle[modes.Length];
		// The mode toggles share one group: turning one on turns the others off.
		ToggleGroup modeGroup = map.AddComponent<ToggleGroup>();
		for (int i = 0; i < modes.Length; i++)
		{
			GameModeToggle toggle = Child<GameModeToggle>(map, "Toggle:" + modes[i]);
			toggle.mode = modes[i];
			toggle.toggle = toggle.gameObject.AddComponent<Toggle>();
			toggle.toggle.group = modeGroup;
			toggle.blockButton = Child<Button>(toggle.gameObject, "Block", false);
			campaign.toggles[i] = toggle;
		}
		Child<LocationLabelView>(map, "LocationLabel").gameObject.AddComponent<Text>();
		Child<LocationIconView>(map, "LocationIcon");
		Child<RequestMissionScreenButtonView>(map, "Button:Missions");
		// The support button's onClick, as the scene wires it, asks for the support panel.
		Child<Button>(map, "Button:Support").onClick.AddListener(() => GlobalEventManager.Events.requestSupportView());

		ShopView shop = Child<ShopView>(map, "ShopView", false);
		shop.cardPrefab = Card<ShopCard>(prefabs, "ShopCard");
		shop.costumeCardPrefab = Card<CostumeCard>(prefabs, "CostumeCard");
		// The category tabs share one group: turning a tab on turns the others off.
		shop.toggleGroup = Child<ToggleGroup>(shop.gameObject, "Tabs");
		shop.toggleAmmo = Tab(shop.toggleGroup, "Toggle:Ammo");
		shop.toggleWeapons = Tab(shop.toggleGroup, "Toggle:Weapons");
		shop.togglePowers = Tab(shop.toggleGroup, "Toggle:Powers");
		shop.toggleCurrency = Tab(shop.toggleGroup, "Toggle:Currency");
		shop.toggleCostumes = Tab(shop.toggleGroup, "Toggle:Costumes");
		campaign.shopView = shop;

		EquipmentSelectionScreen equipment = Child<EquipmentSelectionScreen>(map, "EquipmentSelectionScreen", false);
		equipment.weaponSelectButtonPrefab = Card<WeaponSelectButton>(prefabs, "WeaponSelectButton");
		equipment.powerSelectButtonPrefab = Card<PowerSelectButton>(prefabs, "PowerSelectButton");
		campaign.equipmentSelectionScreen = equipment;

		MissionView missions = Child<MissionView>(map, "MissionView", false);
		missions.cardPrefab = Card<MissionCard>(prefabs, "MissionCard");
		campaign.missionView = missions;

		DailyRewardView daily = Child<DailyRewardView>(map, "DailyRewardView", false);
		daily.dayIconPrefab = Child<Image>(prefabs, "DayIcon");
		daily.days = new Image[RewardController.MAX_STREAK_DAYS];
		for (int i = 0; i < daily.days.Length; i++)
		{
			daily.days[i] = Child<Image>(daily.gameObject, "Day" + (i + 1));
		}
		campaign.dailyRewardView = daily;
	}

	// Kept across scenes (DontDestroyOnLoad in its Awake); a second copy destroys itself.
	static void BuildDialogService()
	{
		GameObject root = new GameObject("DialogService");
		DialogService service = root.AddComponent<DialogService>();
		GameObject prefabs = Holder(root, "Prefabs");

		service.janeDialogView = Child<JaneDialogView>(root, "JaneDialogView", false);
		service.janeDialogView.tutorialSwitchPrefab = Child<RectTransform>(prefabs, "TutorialSwitch");
		service.janeDialogView.tutorialShakePrefab = Child<RectTransform>(prefabs, "TutorialShake");
		service.janeDialogView.tutorialPowerPrefab = Child<RectTransform>(prefabs, "TutorialPower");
		service.janeDialogView.tutorialMissionsPrefab = Child<RectTransform>(prefabs, "TutorialMissions");
		service.janeDialogView.tutorialShopPrefab = Child<RectTransform>(prefabs, "TutorialShop");
		service.janeDialogView.tutorialFirstRunPrefab = Child<RectTransform>(prefabs, "TutorialFirstRun");
		service.dialogView = Child<DialogView>(root, "DialogView", false);
		service.promotionView = Child<PromotionView>(root, "PromotionView", false);
		service.promotionView.scrollRect = Child<ScrollRect>(service.promotionView.gameObject, "Scroll");
		service.promotionView.scrollRect.content = Child<RectTransform>(service.promotionView.scrollRect.gameObject, "Content");
		service.promotionView.cardPrefab = Card<ShopCard>(prefabs, "ShopCard");
		service.rewardView = Child<RewardView>(root, "RewardView", false);
		service.rewardView.grid = Child<GridLayoutGroup>(service.rewardView.gameObject, "Grid").transform as RectTransform;
		service.rewardView.cardPrefab = Card<RewardCard>(prefabs, "RewardCard");
		service.notificationView = Child<NotificationView>(root, "NotificationView", false);
		service.facebookShareView = Child<FacebookShareView>(root, "FacebookShareView", false);
		service.supportView = Child<SupportView>(root, "SupportView", false);
	}

	// The level scene (Campaign.LoadLevel): the level with its streaks, its logic, the camera and
	// the screen effects; the HUD and the player come from their prefabs (Level.Start).
	static void BuildLevel()
	{
		GameObject levelObject = new GameObject("Level");
		Level level = levelObject.AddComponent<Level>();
		levelObject.AddComponent<StreakManager>();
		level.action_tray = Child<Transform>(levelObject, "ActionTray");
		level.left_delimiter = Child<BoxCollider>(levelObject, "LeftDelimiter").gameObject;
		level.right_delimiter = Child<BoxCollider>(levelObject, "RightDelimiter").gameObject;
		level.left_signpost = new GameObject("LeftSignpost");
		level.left_signpost.transform.SetParent(levelObject.transform, false);
		level.right_signpost = new GameObject("RightSignpost");
		level.right_signpost.transform.SetParent(levelObject.transform, false);
		BoxCollider start = Child<BoxCollider>(levelObject, "LevelStartTrigger");
		start.isTrigger = true;
		start.size = new Vector3(1f, 100f, 100f);
		start.gameObject.layer = LayerMask.NameToLayer("LevelStart");
		start.gameObject.AddComponent<LevelStartTrigger>();
		level.levelStartTrigger = start.transform;
		BoxCollider startArea = level.levelStartTrigger.gameObject.AddComponent<BoxCollider>();
		startArea.isTrigger = true;
		startArea.size = new Vector3(2f, 40f, 400f);

		new GameObject("LevelLogic").AddComponent<LevelLogic>();
		LevelResources resources = new GameObject("LevelResources").AddComponent<LevelResources>();
		resources.immediateBulletPrefab = Resources.Load<ImmediateBullet>("bullets/immediate");
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<TestCamControl>();
		camera.AddComponent<CustomOverlay>();
		ScreenEffects effects = camera.AddComponent<ScreenEffects>();
		effects.screen_overlay = camera;
		effects.rattled_object = camera;
		effects.rattle_magnitude = 0.5f;
		effects.rattle_decay = 2f;
	}

	// Helpers

	static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		T component = go.AddComponent<T>();
		go.SetActive(active);
		return component;
	}

	/// <summary>A card template: RectTransform, Image and Button on its root, as the card prefabs have.</summary>
	static T Card<T>(GameObject prefabs, string name) where T : Component
	{
		T card = Child<T>(prefabs, name);
		card.gameObject.AddComponent<Image>();
		if (card.GetComponent<Button>() == null)
		{
			card.gameObject.AddComponent<Button>();
		}
		return card;
	}

	static Toggle Tab(ToggleGroup group, string name)
	{
		Toggle toggle = Child<Toggle>(group.gameObject, name);
		toggle.group = group;
		return toggle;
	}

	/// <summary>An inactive holder: templates under it never wake; Instantiate gives live copies.</summary>
	static GameObject Holder(GameObject parent, string name)
	{
		GameObject holder = new GameObject(name);
		holder.transform.SetParent(parent.transform, false);
		holder.SetActive(false);
		return holder;
	}
}
