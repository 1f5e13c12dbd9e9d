/*
 * Acts as a global event bus. One persistent instance, reached through the static Events field,
 * exposes public delegate fields: senders invoke them, and listeners add handlers with += and
 * remove them with -=. Every delegate except unitCreatedAtPosition starts out pointing at a
 * matching static no-op, so invoking it before anyone listens does nothing instead of throwing.
 * Awake keeps only the first instance across scene loads and hooks the Unity log. In player
 * builds, each exception with a stack trace not yet seen is posted once, with device details, to
 * an error report endpoint.
 */
using System;
using System.Runtime.Remoting;

using UnityEngine;

using System.Collections.Generic;

using SolmeLin;


public class GlobalEventManager : MonoBehaviour 
{ 
    /// <summary>
    /// Stays null until the first instance runs Awake. Scripts that use it from Start, as the game
    /// mode toggles do, run after the Awake of objects loaded with the same scene.
    /// </summary>
    public static GlobalEventManager Events = null;  
      
    /// <summary>
    /// Holds the stack traces already reported in this run so that each distinct exception is sent
    /// only once; entries are only ever added.
    /// </summary>
    private List<string> _exceptionList = new List<string>();

    /// <summary>
    /// Each field is a multicast delegate. Assigning a field with = instead of += would replace its
    /// no-op and every handler added so far.
    /// </summary>
    public VoidDelegate				sceneLoaded					= VoidIdle;
	public StringDelegate			gameInitializationStarted	= StringIdle;

	public VoidDelegate				levelCreationFinished		= VoidIdle;
	public VoidDelegate				levelStarted				= VoidIdle;
    public VoidDelegate             persistentDataLoaded        = VoidIdle;


    public VoidDelegate             mapLoaded                   = VoidIdle;
    /// <summary>
    /// Unlike the other fields, this one has no no-op initializer, so it stays null until a handler
    /// is added, and invoking it with no listeners throws a NullReferenceException.
    /// </summary>
    public UnitAtPositionDelegate   unitCreatedAtPosition;


    public MovementDelegate			requestMovement             = MovementIdle;
    public VoidDelegate             requestMeleeAttack          = VoidIdle;
    public VoidDelegate             requestCurrentWeaponAttack  = VoidIdle;
    public VoidDelegate             requestWeaponSwitch         = VoidIdle;
    public VoidDelegate             requestGamePause            = VoidIdle;
    public VoidDelegate             requestGameResume           = VoidIdle;
    public VoidDelegate             requestLevelRestart         = VoidIdle;
    public VoidDelegate             requestBackToMenu           = VoidIdle;
    public VoidDelegate             requestBackToShop           = VoidIdle;
    public VoidDelegate             endScreenOpened             = VoidIdle;
    public VoidDelegate             endScreenClosed             = VoidIdle;
    public ObjectiveScreenDelegate	requestObjectiveScreen		= ObjectiveIdle;
	public VoidDelegate				requestReviveScreen			= VoidIdle;

    public BoolDelegate				requestHUDToggle			= BoolIdle;
    public BoolDelegate				toggleInput					= BoolIdle;
	
	public StringDelegate			powerCollected				= StringIdle;
	public StringDelegate			powerUsed					= StringIdle;
	public VoidDelegate				powerSlotsFull				= VoidIdle;
	public PowerDataDelegate		requestPowerUse				= PowerDataIdle;
	public StringFloatDelegate		powerCooldownChanged		= StringFloatIdle;
	
	public VoidDelegate				weaponOverheated			= VoidIdle;
	public VoidDelegate				weaponEmpty					= VoidIdle;
	public WeaponDelegate		    weaponReloading            	= WeaponIdle;
	
	public VoidDelegate				meleeWeaponUsed				= VoidIdle;
	public FloatDelegate			meleeCooldownChanged		= FloatIdle;
	
	public WeaponDelegate			weaponSwitched				= WeaponIdle;
	public FloatDelegate			weaponCooldownChanged		= FloatIdle;
	
	public Float2Delegate			healthChanged				= Float2Idle;
	public VoidDelegate				playerDied					= VoidIdle;
	public VoidDelegate				playerRevived				= VoidIdle;
	public VoidDelegate				requestPlayerRevive			= VoidIdle;
	
	public CurrencyDelegate			currencyChanged				= CurrencyIdle;
	public WeaponDelegate			ammoCountChanged			= WeaponIdle;
	
    public MessageDelegate			requestMessageDisplay		= MessageIdle;
    /// <summary>
    /// GameModeToggle invokes this with a Confirm dialog and a null onConfirm callback when the
    /// lock button of a NORMAL or SURVIVAL toggle is pressed.
    /// </summary>
    public DialogDelegate			requestDialog				= DialogIdle;
    public VoidDelegate				requestDialogRemoval		= VoidIdle;

    public StringDelegate			requestLevelMessage			= StringIdle;
    public StringDelegate			weaponUnlockedWithId		= StringIdle;

    public EnemyDelegate			requestEnemyDisplay			= EnemyIdle;
    public EnemyDelegate			bossHealthChanged			= EnemyIdle;
    public EnemyDelegate			bossKilled					= EnemyIdle;
    public EnemyDefinitionDelegate  enemyKilled					= EnemyDefinitionIdle;
	
	public VoidDelegate				levelTimeStarted			= VoidIdle;
	public FloatDelegate			levelTimeChanged            = FloatIdle;
	public VoidDelegate             levelTimeStopped            = VoidIdle;

    public IntDelegate				scoreChanged				= IntIdle;

    public ShopItemDelegate			shopCardSelected			= ShopItemIdle;
    public ShopItemDelegate			requestBuy					= ShopItemIdle;
    public ShopCategoryDelegate     requestShopCategory         = ShopCategoryIdle;
    /// <summary>
    /// Takes a shop item and a flag; GameModeToggle passes true for the flag, along with an item
    /// looked up by id that may be null.
    /// </summary>
    public PromotionItemDelegate    requestPromotion            = PromoItemIdle;
    public ShopItemDelegate			itemPurchased				= ShopItemIdle;

    public StringDelegate           restorePurchasesCompleted   = StringIdle;

    public CampaignLevelDelegate	requestLevelStart			= CampaignLevelIdle;
	public StringDelegate			locationSelected			= StringIdle;
    public VoidDelegate				mapDragStarted				= VoidIdle;
    public TransformDelegate		requestLocationHighlight	= TransformIdle;
    public TransformDelegate		locationHighlighted			= TransformIdle;

    /// <summary>
    /// GameModeToggle both invokes this, with Select when a toggle is turned on, and listens to it
    /// so it can react to commands for its own mode.
    /// </summary>
    public GameModeDelegate         commandGameMode             = GameModeIdle;

    public CampaignLevelDelegate	levelCompleted				= CampaignLevelIdle;

    public IntDelegate				requestDailyRewardView		= IntIdle;
    public VoidDelegate				requestMissionView			= VoidIdle;
    public RewardOfferDelegate		requestRewardOffer			= RewardOfferIdle;
    public RewardableDelegate		requestRewaredClaim			= RewardableIdle;
    public RewardableDelegate		rewardClaimed				= RewardableIdle;

    public FBShareDelegate			requestFacebookShareView  	= FBShareIdle;

    public MissionDataDelegate		missionRemoved				= MissionDataIdle;
    public MissionDataDelegate		missionAdded				= MissionDataIdle;
    public MissionDataDelegate		missionCompleted			= MissionDataIdle;

    public StringDelegate			weaponSelected				= StringIdle;
    public StringDelegate			powerSelected				= StringIdle;
    public IntDelegate				weaponSlotSelected			= IntIdle;
    public IntDelegate				powerSlotSelected			= IntIdle;
    public VoidDelegate				weaponSlotEmptied			= VoidIdle;
    public VoidDelegate				powerSlotEmptied			= VoidIdle;
    public VoidDelegate				requestEquipmentSelectionScreen	= VoidIdle;

    public CostumeDataDelegate		costumeUpgraded				= CostumeDataIdle;
    public CostumeScrapsDelegate    costumeScrapsGained         = CostumeScrapsIdle;

    public VoidDelegate             FacebookShareFailed			= VoidIdle;
    public VoidDelegate				FacebookShareSucceeded		= VoidIdle;
    public VoidDelegate				InAppPurchaseFailed			= VoidIdle;
    public StringDelegate			InAppPurchaseSuceeded		= StringIdle;
    public StringDelegate			InAppPurchaseTryAutoRestoreItem = StringIdle;

    public NotificationDelegate		requestNotification			= NotificationIdle;

    public LevelStoryDelegate		requestStory				= LevelStoryIdle;
    public VoidDelegate				storyClosed					= VoidIdle;

    public VoidDelegate				requestSupportView			= VoidIdle;
    public StringDelegate			requestJaneDialog			= StringIdle;

    public TutorialDelegate         requestTutorialStep         = TutorialIdle;
    public TutorialDelegate         requestTutorialStepQueue    = TutorialIdle;

    public EnemyDelegate            enemyAttachedToPlayer       = EnemyIdle;

    public StreakDelegate           streakCooldown              = StreakIdle;
    public StreakDelegate           streakEnded                 = StreakIdle;
    public StreakDelegate           streakChanged               = StreakIdle;
    public VoidDelegate             dockOnNotify                = VoidIdle;

    public StreakManager.MilestoneDelegate streakMilestoneEntered      = MilestoneIdle;


    /// <summary>
    /// The first instance to wake becomes Events. Any later copy, such as one brought in by a
    /// reloaded scene, destroys its own GameObject and returns before it can persist or hook the
    /// log, so only one handler reports exceptions.
    /// </summary>
    private void Awake()
    {
        if (Events == null)
        {
            Events = this;//comment this out if you want to have it as an independant object in the scene
        }
        else if (Events != this)
        {
            // Destroy takes effect at the end of the frame, so the return is what keeps this copy
            // from running the rest of Awake.
            Destroy(gameObject);
            return;
        }

        //This is so the object isn't destroyed when reloading the main scene.
        DontDestroyOnLoad(gameObject);


        // Hooked only by the surviving instance and removed in OnDestroy. Unity calls it for every
        // log message, so the handler checks build, type and stack trace before it does anything
        // else.
        Application.logMessageReceived += Application_logMessageReceived;
    }

    /// <summary>
    /// Static no-op handlers, one per delegate signature, used as initial values so each delegate
    /// field has a target. Because they are static, they do not depend on an instance existing.
    /// </summary>
    public static void MilestoneIdle(StreakMilestone milestone)
    {
    }

    public static void StreakIdle(StreakManager.Counter counter)
    {
    }

    public static void TutorialIdle(TutorialStep step)
    {
    }

    public static void PowerDataIdle(PersistantData.PowerData data)
    {
    }

    public static void StringFloatIdle(string key, float vlaue)
    {
    }

    public static void NotificationIdle(string message, Sprite icon, float progress)
    {
    }

    public static void RewardOfferIdle(IRewardable rewardable, RewardOfferType type)
    {
    }

    public static void RewardableIdle(IRewardable rewardable)
    {
    }

    public static void MissionDataIdle(PersistantData.MissionData data)
    {
    }

    public static void ObjectiveIdle(ObjectiveScreenView.State state)
    {
    }

    public static void EnemyIdle(Enemy enemy)
    {
    }

    /// <summary>
    /// Initial target of commandGameMode, so a Select broadcast with no toggles listening does
    /// nothing.
    /// </summary>
    public static void GameModeIdle(GameMode mode, GameModeCommand command)
    {
    }

    public static void TransformIdle(Transform transform)
    {
    }

    public static void CampaignLevelIdle(Campaign.LevelItemDescriptor level)
    {
    }

    public static void LevelDescriptorIdle(LevelDescriptor level)
    {
    }

    public static void ShopCategoryIdle(ShopCategory category)
    {
    }

    public static void ShopItemIdle(ShopItemDefinition definition)
    {
    }

    public static void PromoItemIdle(ShopItemDefinition definition, bool linkToShop)
    {
    }

    public static void CurrencyIdle(CurrencyType type, int amount)
    {
    }

    public static void CardIdle(ShopCard card)
    {
    }

    /// <summary>
    /// Initial target of requestDialog; with no dialog view listening, the message is dropped and
    /// onConfirm is never invoked.
    /// </summary>
    public static void DialogIdle(string message, DialogView.Type type, VoidDelegate onConfirm)
    {
    }

    public static void IntIdle(int value)
    {
    }

    public static void FloatIdle(float value)
    {
    }

    public static void Float2Idle(float value, float ratio)
    {
    }

    public static void BoolIdle(bool value)
    {
    }

    public static void MovementIdle(Movement movement)
    {
    }

    public static void VoidIdle()
    {
    }

    public static void StringIdle(string argument)
    {
    }

    public static void WeaponDefinitionIdle(WeaponDefinition weapon)
    {
    }

    public static void WeaponIdle(Weapon weapon)
    {
    }

    public static void MessageIdle(string message, Color color, Transform position, bool follow)
    {
    }

    public static void WeaponLevelIdle(WeaponDefinition.WLevel level)
    {
    }

    public static void EnemyDefinitionIdle(EnemyDefinition enemyDefinition)
    {
    }

    public static void CostumeDataIdle(PersistantData.CostumeData costumeData)
    {
    }

    public static void CostumeScrapsIdle(PersistantData.CostumeData costumeData, int amount)
    {
    }

    public static void LevelStoryIdle(LevelStory story)
    {
    }

    public static void FBShareIdle(IRewardable rewardable, string title, string description, string imageURI)
    {
    }

    /// <summary>
    /// Also runs on a duplicate destroyed in Awake, which never added the handler; removing a
    /// handler that was not added does nothing.
    /// </summary>
    void OnDestroy()
    {
        Application.logMessageReceived -= Application_logMessageReceived;
    }

    void Application_logMessageReceived(string condition, string stackTrace, LogType type)
    {
        // Reports only in player builds, only exceptions, and only the first exception with a
        // given stack trace. For example, two exceptions with different messages but the same
        // stack trace send one report, while the same message thrown from two call paths sends
        // two.
        if(!Application.isEditor && type == LogType.Exception && !_exceptionList.Contains(stackTrace))
        {
            // Recorded before the request starts, so a repeat of this exception while the report
            // is still being sent is skipped.
            _exceptionList.Add(stackTrace);

            string path = "http://errors.example/errorreport.php";

            // Form fields for the report: the log type and message, then device, graphics, OS,
            // processor and memory details from SystemInfo. Numeric and enum SystemInfo values are
            // converted to strings, while logType passes the LogType value itself.
            List<PostItem> items = new List<PostItem>();
            items.Add(new PostItem() { Key = "logType", Value = type });
            items.Add(new PostItem() { Key = "condition", Value = condition });
            items.Add(new PostItem() { Key = "stackTrace", Value = stackTrace });
            items.Add(new PostItem() { Key = "deviceType", Value = SystemInfo.deviceType.ToString() });
            items.Add(new PostItem() { Key = "deviceModel", Value = SystemInfo.deviceModel });
            items.Add(new PostItem() { Key = "graphicsDeviceType", Value = SystemInfo.graphicsDeviceType.ToString() });
            items.Add(new PostItem() { Key = "graphicsDeviceName", Value = SystemInfo.graphicsDeviceName });
            items.Add(new PostItem() { Key = "graphicsDeviceVendor", Value = SystemInfo.graphicsDeviceVendor });
            items.Add(new PostItem() { Key = "graphicsMemorySize", Value = SystemInfo.graphicsMemorySize.ToString() });
            items.Add(new PostItem() { Key = "maxTextureSize", Value = SystemInfo.maxTextureSize.ToString() });
            items.Add(new PostItem() { Key = "os", Value = SystemInfo.operatingSystem });
            items.Add(new PostItem() { Key = "processorCount", Value = SystemInfo.processorCount.ToString() });
            items.Add(new PostItem() { Key = "processorFreq", Value = SystemInfo.processorFrequency.ToString() });
            items.Add(new PostItem() { Key = "processorType", Value = SystemInfo.processorType });
            items.Add(new PostItem() { Key = "systemMemorySize", Value = SystemInfo.systemMemorySize.ToString() });

            // The coroutine runs on this object, which persists across scene loads, so a scene
            // change does not stop a report that is still being sent.
            StartCoroutine(WebRequest.Post(path, items, null));
        }
    }
}
