using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SolmeLin;
using SolmeLin.Pool;

/// <summary>
/// Drives the in-game overlay. It listens to global game events and animates bars, counters and
/// screens through its state stack.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class HUDController : StateableActor
{
    public const string TAG = "<color=green><b>" + "H" + "U" + "D" + "Controller: " + "</b></color>";
    #region Initialization Methods

    public override bool Initialize()
    {
        if(base.Initialize())
        {
            HUD = this;
            _canvasGroup = GetComponent<CanvasGroup>();
            PersistantData profile = PersistantData.Data;

            // Starts hidden so the fade-in called from Start rises from zero.
            _canvasGroup.alpha = 0;
            infoPool = new Pool<ScreenInfo>(screenInfoPrefab, 3, true);
            _ammoPool = new Pool<Image>(ammoIndicatorPrefab, 16, true);

            if (storyReader == null)
            {
                storyReader = GetComponentInChildren<StoryReader>(true);
            }

            // Survival mode shows the score in this label and other modes show level time.
            // Subscribe picks the matching event with the same test.
            timerLabel.text = (PersistantData.Data.gameMode != GameMode.SURVIVAL) ? "LEVEL TIME:": "SCORE:";
            timer.text = (PersistantData.Data.gameMode != GameMode.SURVIVAL) ? "0:00": "0";

            ammoIndicatorGroup.gameObject.SetActive(false); // Fixes the artifact of the ammo indicator showing at the very start of the game
                
            // Only three slots exist, so selectedPowers must hold at most three entries or
            // SetupPowerButtons indexes past the array.
            powerButtons[0] = powerButton1;
            powerButtons[1] = powerButton2;
            powerButtons[2] = powerButton3;

            SetupPowerButtons();

            return true;
        }

        return false;
    }

    protected override void Start()
    {
        base.Start();
        
        pausePanel.gameObject.SetActive(false);

        currencyCount.text = PersistantData.Data.gold.ToString();

        // Fading in before the story loop matters, because an objective screen request fades the
        // HUD out again and replaces this fade.
        CommandFadeIn();

        LevelDescriptor descriptor = Definitions.allLevels[Campaign.instance.currentLevel.levelID];
        int totalStories = descriptor.stories.Count;
        // Each show-at-end story that comes before the first start story raises an objective
        // screen request. The loop stops at the first start story.
        for (int i = 0; i < totalStories; i ++)
        {
            LevelStory story = descriptor.stories[i];
            if (!story.showAtEnd) // Display the FIRST story marked NOT "show at end"
            {
                storyReader.PlayStory(story.storyID);
                break;
            }
            else // play objective screen
            {
                GlobalEventManager.Events.requestObjectiveScreen(ObjectiveScreenView.State.Start);
            }
        }
        
        // A level with no stories still opens the objective screen.
        if (totalStories == 0)
        {
            GlobalEventManager.Events.requestObjectiveScreen(ObjectiveScreenView.State.Start);
        }
        
        // Hide the weapon switch button on the hud if
        //  the player isn't able to switch weapons (1 weapon or 0 weapons equipped)
        int totalWeaponsEquipped = 0;
        // Empty slots are null or empty strings and are not counted.
        foreach (var weapon in PersistantData.Data.selectedWeapons)
        {
            if (!string.IsNullOrEmpty(weapon))
            {
                totalWeaponsEquipped++;
            }
        }
        if (totalWeaponsEquipped <= 1)
        {
            buttonSwitch.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Subscription Methods

    public override bool Subscribe()
    {
        if(base.Subscribe())
        {
            GlobalEventManager.Events.requestGamePause += OnPauseGameRequest;
            GlobalEventManager.Events.requestGameResume += OnResumeGameRequest;
            GlobalEventManager.Events.requestHUDToggle += OnRequestHUDToggle;
            GlobalEventManager.Events.healthChanged += OnHealthChanged;
            GlobalEventManager.Events.currencyChanged += OnCurrencyCollected;
            GlobalEventManager.Events.weaponSwitched += OnWeaponSwitched;
            GlobalEventManager.Events.ammoCountChanged += OnAmmoCountChanged;
            GlobalEventManager.Events.weaponEmpty += OnWeaponEmpty;
            GlobalEventManager.Events.requestMessageDisplay += OnMessageDisplayRequest;
            GlobalEventManager.Events.weaponReloading += OnWeaponReload;
            GlobalEventManager.Events.requestLevelRestart += OnLevelRestartRequest;
            GlobalEventManager.Events.requestBackToMenu += OnBackToMenuRequest;
            GlobalEventManager.Events.requestBackToShop += OnBackToShopRequest;
            GlobalEventManager.Events.requestObjectiveScreen += OnObjectiveScreenRequest;
            GlobalEventManager.Events.requestLevelMessage += OnLevelMessageRequest;
            // The same mode test appears in Unsubscribe. gameMode must not change between the two
            // calls or the handler stays attached.
            if (PersistantData.Data.gameMode != GameMode.SURVIVAL)
            {
                GlobalEventManager.Events.levelTimeChanged += OnLevelTimeChanged;
            }
            else
            {
                GlobalEventManager.Events.scoreChanged += OnScoreChanged;
            }
            GlobalEventManager.Events.requestStory += OnLevelStoryRequest;

            objectiveScreen.Subscribe(); // Helps the screen listen for player input
            reviveScreen.Subscribe(); // Helps the screen listen for player input
            streakView.Subscribe();

            GlobalEventManager.Events.requestMeleeAttack += OnMeleeAttackRequest;
            GlobalEventManager.Events.enemyAttachedToPlayer += OnEnemyAttach;
            
            return true;
        }

        return false;
    }

    public override bool Unsubscribe()
    {        
        if(base.Unsubscribe())
        {
            GlobalEventManager.Events.requestGamePause -= OnPauseGameRequest;
            GlobalEventManager.Events.requestGameResume -= OnResumeGameRequest;
            GlobalEventManager.Events.requestHUDToggle -= OnRequestHUDToggle;
            GlobalEventManager.Events.healthChanged -= OnHealthChanged;
            GlobalEventManager.Events.currencyChanged -= OnCurrencyCollected;
            GlobalEventManager.Events.weaponSwitched -= OnWeaponSwitched;
            GlobalEventManager.Events.ammoCountChanged -= OnAmmoCountChanged;
            GlobalEventManager.Events.weaponEmpty -= OnWeaponEmpty;
            GlobalEventManager.Events.requestMessageDisplay -= OnMessageDisplayRequest;
            GlobalEventManager.Events.weaponReloading -= OnWeaponReload;
            GlobalEventManager.Events.requestLevelRestart -= OnLevelRestartRequest;
            GlobalEventManager.Events.requestBackToMenu -= OnBackToMenuRequest;
            GlobalEventManager.Events.requestBackToShop -= OnBackToShopRequest;
            GlobalEventManager.Events.requestObjectiveScreen -= OnObjectiveScreenRequest;
            GlobalEventManager.Events.requestLevelMessage -= OnLevelMessageRequest;
            if (PersistantData.Data.gameMode != GameMode.SURVIVAL)
            {
                GlobalEventManager.Events.levelTimeChanged -= OnLevelTimeChanged;
            }
            else
            {
                GlobalEventManager.Events.scoreChanged -= OnScoreChanged;
            }
            GlobalEventManager.Events.requestStory -= OnLevelStoryRequest;

            objectiveScreen.Unsubscribe();
            reviveScreen.Unsubscribe();
            streakView.Unsubscribe();

			GlobalEventManager.Events.requestMeleeAttack -= OnMeleeAttackRequest;
			GlobalEventManager.Events.enemyAttachedToPlayer -= OnEnemyAttach;
			return true;
        }

        return false;
    }

    #endregion

    #region Command Methods
    void OnLevelRestartRequest()
    {
        GlobalEventManager.Events.requestDialog("Are you sure you want to restart? Unsaved data will be lost!", DialogView.Type.Cancel, OnLevelRestartConfirm);
    }
    void OnLevelRestartConfirm()
    {
        Level.current.restart();
    }

    void OnBackToMenuRequest()
    {
        GlobalEventManager.Events.requestDialog("Are you sure you want to go back to menu? Unsaved data will be lost!", DialogView.Type.Cancel, OnBackToMenuConfirm);
    }
    void OnBackToMenuConfirm()
    {
        // Leaving goes through the level-failed path, with the pause cleared and the leave status
        // set before that path runs.
        Level.current.paused = false;
        DataLoader.Data.sessionData.status = "STATUS_LEAVE";
        LevelLogic.instance.level_failed();
    }

    void OnBackToShopRequest()
    {
        GlobalEventManager.Events.requestDialog("Are you sure you want to go back to shop? Unsaved data will be lost!", DialogView.Type.Cancel, OnBackToShopConfirm);
    }
    void OnBackToShopConfirm()
    {
        // Set before the level-failed call so the flag is already in place when that path runs.
        PersistantData.Data.straightToShop = true;
        Level.current.paused = false;
        DataLoader.Data.sessionData.status = "STATUS_LEAVE";

        LevelLogic.instance.level_failed();
    }

    void OnPauseGameRequest()
    {
        pausePanel.SetActive(true);
    }

    void OnResumeGameRequest()
    {
        pausePanel.SetActive(false);
    }
    
    /// <summary>
    /// Any objective screen request, whatever its state, fades the HUD out and stops it blocking
    /// input.
    /// </summary>
    private void OnObjectiveScreenRequest(ObjectiveScreenView.State state)
    {
        CommandFadeOut();
    }

    #endregion

    [Header("Paws")]
    public GameObject pawContainer;


    /// <summary>
    /// Every slot up to the selected count is hidden and initialized first, and a slot with an
    /// empty id stays hidden. Slots beyond the count are left untouched.
    /// </summary>
    private void SetupPowerButtons()
    {
        string powerId;
        for (int i = 0; i < PersistantData.Data.selectedPowers.Count; i ++)
        {
            powerButtons[i].gameObject.SetActive(false);
            powerButtons[i].Initialize();

            powerId = PersistantData.Data.selectedPowers[i];
            if (string.IsNullOrEmpty(powerId))
            {
                continue;
            }

            powerButtons[i].AssignData(PersistantData.Data.powers[powerId]);
            powerButtons[i].gameObject.SetActive(true);
        }
    }

	#region Melee attack-------------------------------------------

    [Header("Prefabs")]
	public Image ammoIndicatorPrefab;
	public ScreenInfo screenInfoPrefab;
	public Pool<ScreenInfo> infoPool;
	public Pool<Image> _ammoPool;
	private void OnMeleeAttackRequest()
	{
		if (pawContainer.activeInHierarchy)
		{
			// Invoke looks the method up by name, so renaming DisablePaws breaks this without a
			// compile error.
			Invoke("DisablePaws", 0.5f);
		}
	}

	public void DisablePaws()
	{
		pawContainer.SetActive(false);
	}

	private void OnEnemyAttach(Enemy enemy)
	{
		// Only an enemy with the id raccoon shows the paws.
		if (enemy.definition.id == "raccoon")
		{
			pawContainer.SetActive(true);
		}
	}

	#endregion
    #region Message Display-------------------------------------------
    void OnLevelMessageRequest(string message)
    {
        levelMessage.text = message;
        AddState(showLevelMessageState);
    }
    void OnMessageDisplayRequest(string message, Color color, Transform parent, bool follow)
    {
        ScreenInfo info = infoPool.Obtain();
        info.ResetFromPool(message, color, parent, follow);
    }

    void OnLevelStoryRequest(LevelStory story)
    {
        storyReader.PlayStory(story.storyID);
    }
    #endregion
    #region Ammo Counter-------------------------------------------

    [Header("Bars")]
    public Image healthBar;
    public HUDCooldownButtonView kickCooldown;
    public HUDCooldownButtonView weaponCooldown;

    [Header("Counters")]
    public Text timer;
    public Text timerLabel;
    public Text currencyCount;
    public Text ammoCount;

    [Header("Icons")]
    public Image ammoIcon;
    public Image currencyIcon;

    [Header("Movement")]
    public Image arrowLeft;
    public Image arrowRight;

    [Header("Buttons")]
    public Image buttonSwitch;
    public Image buttonFire;
    public Image buttonKick;
	public PowerButtonView powerButton1;
	public PowerButtonView powerButton2;
	public PowerButtonView powerButton3;
    
    [Header("Containers")]
    public RectTransform ammoIndicatorGroup;

    void OnWeaponSwitched(Weapon newWeapon)
    {
        int currentAmmo = newWeapon.current_ammo_count;

        ammoCount.text = currentAmmo.ToString();
        // The sprite is looked up by the weapon's pickup texture key, which must exist in the UI
        // resources.
        ammoIcon.sprite = UIResourceManager.Resources.ui[newWeapon.definition.ammo_pickup_texture];

        // Colours reset to white first so a weapon with ammo clears the red left by an empty one.
        ammoIcon.color = Color.white;
        weaponCooldown.icon.color = Color.white;
        weaponCooldown.visualImage.color = Color.white;

        if (currentAmmo == 0)
        {
            ammoIcon.color = Color.red;
            weaponCooldown.icon.color = Color.red;
            weaponCooldown.visualImage.color = Color.red;
        }

        RefreshAmmoIndicator(newWeapon);
    }

    void OnAmmoCountChanged(Weapon weapon)
    {
        // Changes to weapons other than the one held are ignored.
        if(weapon == PlayerController.Player.currentWeapon)
        {
            int currentAmmo = weapon.current_ammo_count;
            
            ammoIcon.color = Color.white;
            weaponCooldown.icon.color = Color.white;
            weaponCooldown.visualImage.color = Color.white;

            ammoCount.text = currentAmmo.ToString();

            if (currentAmmo <= 0)
            {
				ammoIcon.color = Color.red;
                weaponCooldown.icon.color = Color.red;
                weaponCooldown.visualImage.color = Color.red;
            }

            RefreshAmmoIndicator(weapon);
        }
    }


    void OnWeaponEmpty()
    {
        GlobalEventManager.Events.requestMessageDisplay("EMPTY!", Color.red, null, true);
    }

    void OnWeaponReload(Weapon weapon)
    {        
        // The refill never shows more than the ammo left. With a 10-round clip and 4 rounds in
        // total, it fills to 4.
        reloadState.magazineSize = Mathf.Min(weapon.level_def.clip_size, weapon.current_ammo_count);
        reloadState.duration = weapon.level_def.reload_time;
        AddState(reloadState);
    }

    void RefreshAmmoIndicator(Weapon weapon)
    {
        RemoveState(reloadState); // cancel any ongoing reloads

        // A clip size of -1 marks a weapon without clips, while zero still takes this branch.
        if (weapon.level_def.clip_size > -1)
        {
            _ammoPool.FreeAll();
            ammoIndicatorGroup.gameObject.SetActive(true);

            if (weapon.current_ammo_count > 0)
            {
                // Rounds left in the clip, capped by total ammo. A clip of 12 with 5 fired and 30
                // in total gives 7, and with only 3 in total it gives 3.
                int count = Mathf.Min(weapon.level_def.clip_size - weapon.fired_since_last_reload, weapon.current_ammo_count);
                while (count > 0)
                {
                    count--;
                    AddAmmo();
                }
            }
        }
        else
        {
            // weapon that has no clips (unlimited ammo forever)
            ammoIndicatorGroup.gameObject.SetActive(false);
        }
    }

    [ContextMenu("Add Ammo Indicator")]
    public void AddAmmo()
    {
        Image newIndicator = _ammoPool.Obtain();
        // SetParent keeps the world position by default, so local position and scale are reset
        // afterwards to line the indicator up in the group.
        newIndicator.rectTransform.SetParent(ammoIndicatorGroup);
        newIndicator.gameObject.SetActive(true);
        newIndicator.rectTransform.localPosition = Vector3.zero;
        newIndicator.rectTransform.localScale = Vector3.one;
    }

    #endregion
    #region health and currency
    public ChangeHealthState healthState;
    public ChangeCurrencyState currencyState;

    void OnHealthChanged(float health, float fill)
    {
        // Only the fill fraction drives the bar, and the raw health value is not shown.
        healthState.targetValue = fill;
        AddState(healthState);
    }

    void OnCurrencyCollected(CurrencyType type, int amount)
    {
        // Only soft currency is counted. Gold already includes the new amount, and the state
        // counts up from gold minus amount.
        if(type == CurrencyType.Soft)
        {
            currencyState.total = PersistantData.Data.gold;
            currencyState.amount = amount;
            AddState(currencyState);
        }
    }
    #endregion

    void OnRequestHUDToggle(bool fadeIn)
    {
        fadeState.fadeIn = fadeIn;
        // Input blocking changes at once, not when the fade ends.
        _canvasGroup.blocksRaycasts = fadeIn;
        SetToState(fadeState);
    }

    #region Fade Methods
    public AnimationCurve fadeCurve;
    public AnimationCurve pulseCurve;
	private float _startValue;
	private float _targetValue;

	public FadeCanvasState fadeState;
	CanvasGroup _canvasGroup;
	public CanvasGroup canvasGroup
	{
		get { return _canvasGroup; }
	}

	[Header("Fade")]
	public float fadeDuration = 1;
		
    [ContextMenu("Fade In")]
    public void CommandFadeIn()
    {
        fadeState.fadeIn = true;
        _canvasGroup.blocksRaycasts = true;
        SetToState(fadeState);
    }

    [ContextMenu("Fade Out")]
    public void CommandFadeOut()
    {
        fadeState.fadeIn = false;
        _canvasGroup.blocksRaycasts = false;
        SetToState(fadeState);
    }
    #region State methods
    /// <summary>
    /// This method is called after Initialize, in this method you should setup any states that this controlled object should use
    /// </summary>
    /// <seealso cref="InitializeStateStack()"/>
    public override void ConstructAvailableStates()
    {
        // Durations are copied here, so later edits to fadeDuration or levelMessageDuration do not
        // reach the states.
        fadeState = new FadeCanvasState(this);
        fadeState.duration = fadeDuration;
        healthState = new ChangeHealthState(this);	
	    currencyState = new ChangeCurrencyState(this);
        reloadState = new ReloadState(this);
        showLevelMessageState = new ShowLevelMessageState(this);
        showLevelMessageState.duration = levelMessageDuration;
    }
    
    /// <summary>
    /// This method is called after ConstructAvailableStates, in this method you should initialize the state stack, state stack is where your states will reside if they are being updated
    /// </summary>
    /// <seealso cref="ConstructAvailableStates()"/>   
    public override void InitializeStateStack()
    {
        _stateStack = new List<IState>(5);
    }
	#endregion
	#endregion

    public void OnLevelTimeChanged(float newTime)
    {
        timer.text = FormatTime(newTime);
    }

    private void OnScoreChanged(int scoreDelta)
    {
        // The score delta is not used, and the label always shows the stored total.
        timer.text = PersistantData.Data.score.ToString();
    }

    private string FormatTime(float timeInSeconds)
    {
        // Seconds are truncated, so 125.7 gives 2 minutes and 5 seconds, shown as 2:05.
        int minutes = (int)(timeInSeconds / 60f);
        int seconds = (int)(timeInSeconds - (minutes*60));

        return string.Format("{0}:{1}", minutes.ToString(), seconds.ToString("D2"));
    }

    #region Revive screen

    [Header("Pause Panel")]
    public GameObject pausePanel;

    [Header("Story Reader")]
    public StoryReader storyReader;

    [Header("Objective Screen")]
    public ObjectiveScreenView objectiveScreen;

    [Header("Revive Screen")]
    public ReviveScreenView reviveScreen;

    [Header("Level Message Label")]
    public Text levelMessage;

	[Header("Streak Counter")]
	public StreakView streakView;

    #endregion

    #region Managers

    /// <summary>
    /// Set in Initialize. With more than one HUD, the last one to initialize wins.
    /// </summary>
    public static HUDController HUD;

    #endregion

    public ShowLevelMessageState showLevelMessageState; 
    public float levelMessageDuration = 3;

    private ReloadState reloadState;
    private PowerButtonView[] powerButtons = new PowerButtonView[3] ;
}

/// <summary>
/// Fades the HUD canvas group towards fully shown or hidden, following the HUD's fadeCurve.
/// </summary>
public class FadeCanvasState : StateObject<HUDController>
{
    /// <summary>
    /// time value used for handling the state
    /// </summary>
    private float _timer;

    private float _startValue;
    private float _targetValue;

    public bool fadeIn = true;
    public float duration = 1;

	public FadeCanvasState()
	{
        _hasUpdate = true;
		InitializeState();
	}
	
    /// <summary>
    /// Sets up this state without adding it to the controlled object (don't use this constructor unless you know what you're doing)
    /// </summary>
    /// <param name="controlledObject">Controlled object for this state</param>   
    public FadeCanvasState(HUDController controlledObject)
    {
        _controlledObject = controlledObject;
        _hasUpdate = true;
        
        InitializeState();        
    }

    /// <summary>
    /// This method is run when the state enters the state stack
    /// </summary>
    public override void EnterState()
    {
        _timer = duration;
        _targetValue = fadeIn ? 1 : 0;
        // Starting from the current alpha lets a fade reversed midway continue from where it is.
        _startValue = Mathf.Clamp01(_controlledObject.canvasGroup.alpha);
        
        _timer = duration;
        _controlledObject.canvasGroup.alpha = _startValue;
    }

    /// <summary>
    /// This method is called every frame, returns TRUE if the state finished its job and can be exited
    /// </summary>
    /// <returns>returns TRUE if the state finished its job and can be exited</returns>
    public override bool UpdateState()
    {
        // Unscaled time lets the fade run while the time scale is zero.
        _timer -= Time.unscaledDeltaTime;
        if (_timer < 0)
        {
            _timer = 0;
        }

        // Runs from 0 to 1, so duration must be above zero. With duration 1, this is 0.25 after
        // 0.25 s, before the curve is applied.
        float percentage = 1 - (_timer / duration);

        float lerpValue = _controlledObject.fadeCurve.Evaluate(percentage);

        _controlledObject.canvasGroup.alpha = Mathf.Lerp(_startValue, _targetValue, lerpValue);

        if (_timer <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// This method is run when the state exits the state stack
    /// </summary>
    public override void ExitState()
    {
        // Snaps to the end value so a fade cut short still leaves the alpha fully on or off.
        _controlledObject.canvasGroup.alpha = _targetValue;
    }
}

/// <summary>
/// Slides the health bar fill to targetValue over duration seconds.
/// </summary>
public class ChangeHealthState : StateObject<HUDController>
{        
    private float _startValue;

    public float targetValue;

    private float _timer;
    
    public float duration = 0.5f;

    /// <summary>
    /// "empty" constructor used for object pooling 
    /// </summary>        
    public ChangeHealthState()
    {        
        _hasUpdate = true;
        InitializeState();
    }

    /// <summary>
    /// Sets up this state without adding it to the controlled object (don't use this constructor unless you know what you're doing)
    /// </summary>
    /// <param name="controlledObject">Controlled object for this state</param>       
    public ChangeHealthState(HUDController controlledObject)
    {
        _controlledObject = controlledObject;
		_hasUpdate = true;
		
        InitializeState();        
    }

    /// <summary>
    /// This method is run when the state enters the state stack
    /// </summary>
    public override void EnterState()
    {
        // Starting from the current fill lets a new change during an animation continue smoothly.
        _startValue = _controlledObject.healthBar.fillAmount;
        // The bar is white while it moves and turns red once it settles.
        _controlledObject.healthBar.color = Color.white;

        _timer = duration;
    }

    /// <summary>
    /// This method is called every frame, returns TRUE if the state finished its job and can be exited
    /// </summary>
    /// <returns>returns TRUE if the state finished its job and can be exited</returns>
    public override bool UpdateState()
    {
        // Scaled time is used here, so the bar freezes while the time scale is zero, unlike the
        // fade.
        _timer -= Time.deltaTime;
        if (_timer < 0)
        {
            _timer = 0;
        }

        float percentage = 1 - (_timer / duration);

        _controlledObject.healthBar.fillAmount = Mathf.Lerp(_startValue, targetValue, percentage);

        if (_timer <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// This method is run when the state exits the state stack
    /// </summary>
    public override void ExitState()
    {
        _controlledObject.healthBar.fillAmount = targetValue;
        _controlledObject.healthBar.color = Color.red;
    }
}

/// <summary>
/// Counts the currency label up by one per frame, so a gain of 25 takes 25 frames whatever the
/// frame rate.
/// </summary>
public class ChangeCurrencyState : StateObject<HUDController>
{        
    public int amount;
    public int total;
    private int _current;    


    /// <summary>
    /// "empty" constructor used for object pooling 
    /// </summary>        
    public ChangeCurrencyState()
    {        
        InitializeState();
    }

    /// <summary>
    /// Sets up this state without adding it to the controlled object (don't use this constructor unless you know what you're doing)
    /// </summary>
    /// <param name="co">Controlled object for this state</param>       
    public ChangeCurrencyState(HUDController co)
    {
        _controlledObject = co;      
        InitializeState();        
    }

    /// <summary>
    /// This method handles initializing this state
    /// </summary>
    public override void InitializeState()
    {
        _hasUpdate = true;        
    }

    /// <summary>
    /// This method is run when the state enters the state stack
    /// </summary>
    public override void EnterState()
    {
        // With gold at 150 after a pickup of 25, counting starts at 125 and ends at 150.
        _current = total - amount;
    }

    /// <summary>
    /// This method is called every frame, returns TRUE if the state finished its job and can be exited
    /// </summary>
    /// <returns>returns TRUE if the state finished its job and can be exited</returns>
    public override bool UpdateState()
    {
        if (_current >= total)
        {
            return true;
        }

        amount--;
        _current++;
        _controlledObject.currencyCount.text = _current.ToString();

        return false;
    }

    /// <summary>
    /// This method is run when the state exits the state stack
    /// </summary>
    public override void ExitState()
    {
        // If the count is cut short, the label jumps straight to the total.
        amount = 0;
        _current = total;
        _controlledObject.currencyCount.text = total.ToString();
    }
}

/// <summary>
/// Refills the ammo row over duration seconds after a reload, up to magazineSize indicators.
/// </summary>
public class ReloadState : StateObject<HUDController>
{
    public float duration;
    private float _timer;

    public float magazineSize;

    /// <summary>
    /// "empty" constructor used for object pooling 
    /// </summary>        
    public ReloadState()
    {        
        InitializeState();
    }

    /// <summary>
    /// Sets up this state without adding it to the controlled object (don't use this constructor unless you know what you're doing)
    /// </summary>
    /// <param name="co">Controlled object for this state</param>       
    public ReloadState(HUDController co)
    {
        _controlledObject = co;      
        InitializeState();        
    }

    /// <summary>
    /// This method handles initializing this state
    /// </summary>
    public override void InitializeState()
    {
        _hasUpdate = true;        
    }

    /// <summary>
    /// This method is run when the state enters the state stack
    /// </summary>
    public override void EnterState()
    {
        _timer = duration;
    }

    /// <summary>
    /// This method is called every frame, returns TRUE if the state finished its job and can be exited
    /// </summary>
    /// <returns>returns TRUE if the state finished its job and can be exited</returns>
    public override bool UpdateState()
    {
        _timer -= Time.deltaTime;
        if (_timer < 0)
        {
            _timer = 0f;
        }

        float percentage = 1 - (_timer / duration);

        // The target count grows with progress, so magazineSize 6 halfway through gives 3. Only
        // the gap above the group's current child count is added.
        int currentCount = (int)(percentage * magazineSize);
        int indicatorCount = currentCount - _controlledObject.ammoIndicatorGroup.childCount;
        while (indicatorCount > 0)
        {
            indicatorCount--;
            _controlledObject.AddAmmo();
        }

        if (_timer <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// This method is run when the state exits the state stack
    /// </summary>
    public override void ExitState()
    {
        // Tops the row up to the full magazine size on exit, even when the reload was cut short.
        int indicatorCount = ((int)magazineSize) - _controlledObject.ammoIndicatorGroup.childCount;
        while (indicatorCount > 0)
        {
            indicatorCount--;
            _controlledObject.AddAmmo();
        }
    }
}

public class ShowLevelMessageState : StateObject<HUDController>
{
    /// <summary>
    /// time value used for handling the state
    /// </summary>
    private float _timer;
    
    public float duration;

    /// <summary>
    /// "empty" constructor used for object pooling 
    /// </summary>        
    public ShowLevelMessageState()
    {        
        InitializeState();
    }

    /// <summary>
    /// Sets up this state without adding it to the controlled object (don't use this constructor unless you know what you're doing)
    /// </summary>
    /// <param name="co">Controlled object for this state</param>       
    public ShowLevelMessageState(HUDController co)
    {
        _controlledObject = co;      
        InitializeState();        
    }

    /// <summary>
    /// This method handles initializing this state
    /// </summary>
    public override void InitializeState()
    {
        _hasUpdate = true;        
    }

    /// <summary>
    /// This method is run when the state enters the state stack
    /// </summary>
    public override void EnterState()
    {
        // The message stays up for duration seconds of scaled time, then ExitState hides it.
        _timer = duration;
        _controlledObject.levelMessage.gameObject.SetActive(true);
    }

    /// <summary>
    /// This method is called every frame, returns TRUE if the state finished its job and can be exited
    /// </summary>
    /// <returns>returns TRUE if the state finished its job and can be exited</returns>
    public override bool UpdateState()
    {
        _timer -= Time.deltaTime;
        if (_timer <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// This method is run when the state exits the state stack
    /// </summary>
    public override void ExitState()
    {
        _controlledObject.levelMessage.gameObject.SetActive(false);
    }
}

public class HUDCooldownButtonView : HUDButtonView
{
    protected Image _fill;
    protected bool _cooldownTriggered = false;
    
    public float activationRequirements;
    protected override void Awake()
    {
        base.Awake();
        // The visual must have a direct child named Cooldown with an Image, or this throws.
        _fill = _visual.Find("Cooldown").GetComponent<Image>();
    }
    public float cooldown
    {
        get { return _fill.fillAmount; }
        set 
        { 
            // Clamped to the range 0 to 1, and subclasses receive the clamped value.
            _fill.fillAmount = Mathf.Clamp01(value);
            OnCooldownChanged(_fill.fillAmount);
        }
    }

    /// <summary>
    /// Method called when the cooldown value is changed
    /// </summary>
    /// <param name="cooldown">Current value of cooldown</param>
    public virtual void OnCooldownChanged(float cooldown)
    {

    }
}
