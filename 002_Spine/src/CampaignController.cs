/*
 * Drives the campaign map screen: on Start it subscribes to global events and its pop-up views,
 * reveals the location buttons one by one, and sends game-mode lock, unlock and select commands.
 * Choosing a location or a mode rebuilds the level list for the stored location. The list is
 * filtered by the current game mode and sorted by order, and a coroutine adds one button per
 * layout delay. Dragging the map stops that coroutine and hides the list. Awake must run before
 * Subscribe, since it gathers the child subscribers and the location-button index that later calls
 * read.
 */
using SolmeLin;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CampaignController : MonoBehaviour, ISubscribable
{
    [Header("Resources")]
    public LevelButtonView levelButtonPrefab;
    public Text labelComingSoonPrefab;

    [Header("ScrollRects")]
    public ScrollRect levelsScroll;
    public ScrollRect mapScroll;

    public LocationButtonView[] locationButtons;

    public Animator animator;
    /// <summary>
    /// Set in Awake and read by IsViewShowing, so it refers to the most recently awoken controller
    /// and stays null until one exists.
    /// </summary>
    private static CampaignController _instance;

    [Header("Shop View")]
    public ShopView shopView;

    [Header("Weapom Selection Screen")]
    public EquipmentSelectionScreen equipmentSelectionScreen;

    [Header("Mission View")]
    public MissionView missionView;

    [Header("Daily Reward View")]
    public DailyRewardView dailyRewardView;

    [Header("Mode Toggle Group")]
    public GameModeToggle[] toggles;

    protected bool _isSubscribed;

    /// <summary>
    /// Levels of the open location for the current mode; null when the location has no entry, which
    /// OpenLocation turns into a count of zero.
    /// </summary>
    private List<Campaign.LevelItemDescriptor> _filterList;
    /// <summary>
    /// Copied from _filterList.Count, so a missing list gives zero and AddLevelButton shows the
    /// coming-soon label instead of buttons.
    /// </summary>
    private int _levelButtonCount;

    /// <summary>
    /// Location id to button, filled in Awake from locationButtons; empty ids are skipped and a
    /// repeated id keeps the last button.
    /// </summary>
    private Dictionary<string, LocationButtonView> _locationButtons = new Dictionary<string, LocationButtonView>(8);
    private List<ISubscribable> _subscribableChildren = new List<ISubscribable>();

    public float layoutDelay = 0.1f;
    /// <summary>
    /// Built once in Awake from layoutDelay and reused by both reveal coroutines, so changing
    /// layoutDelay afterwards has no effect.
    /// </summary>
    private WaitForSeconds _wait;
    /// <summary>
    /// Handle of the running level-button coroutine, kept so OpenLocation and a map drag can stop
    /// it.
    /// </summary>
    private Coroutine _addLevelButton;

    public static bool IsViewShowing
    {
        get
        {
            if (_instance != null)
            {
                // True while any one of the four views is active in the hierarchy.
                if (_instance.shopView.gameObject.activeInHierarchy || _instance.equipmentSelectionScreen.gameObject.activeInHierarchy || _instance.missionView.gameObject.activeInHierarchy || _instance.dailyRewardView.gameObject.activeInHierarchy)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }

    #region ISubscribable

    /// <summary>
    /// Hooks the four global events, initializes and subscribes each view, then subscribes the
    /// children collected in Awake. The flag makes a second call return false without adding
    /// handlers twice.
    /// </summary>
    public bool Subscribe()
    {
        if (!_isSubscribed)
        {
            GlobalEventManager.Events.requestLevelStart += OnLevelRequest;
            GlobalEventManager.Events.locationSelected += OpenLocation;
            GlobalEventManager.Events.commandGameMode += OnGameModeCommand;
            GlobalEventManager.Events.mapDragStarted += OnMapDragStarted;

            shopView.Initialize();
            shopView.Subscribe();

            equipmentSelectionScreen.Initialize();
            equipmentSelectionScreen.Subscribe();

            missionView.Initialize();
            missionView.Subscribe();

            dailyRewardView.Initialize();
            dailyRewardView.Subscribe();

            foreach (var subscribeable in _subscribableChildren)
            {
                subscribeable?.Subscribe();
            }

            _isSubscribed = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The daily reward view, a child, is unsubscribed in the loop over the subscribable children.
    /// </summary>
    public bool Unsubscribe()
    {
        if (_isSubscribed)
        {
            GlobalEventManager.Events.requestLevelStart -= OnLevelRequest;
            GlobalEventManager.Events.locationSelected -= OpenLocation;
            GlobalEventManager.Events.commandGameMode -= OnGameModeCommand;
            GlobalEventManager.Events.mapDragStarted -= OnMapDragStarted;

            shopView.Unsubscribe();
            equipmentSelectionScreen.Unsubscribe();
            missionView.Unsubscribe();

            foreach (var subscribable in _subscribableChildren)
            {
                subscribable?.Unsubscribe();
            }

            _isSubscribed = false;
            return true;
        }
        return false;
    }

    public bool isSubscribed
    {
        get
        {
            return _isSubscribed;
        }
    }

    #endregion ISubscribable

    /// <summary>
    /// Detaches from the global events so they stop calling handlers on a destroyed controller.
    /// </summary>
    protected virtual void OnDestroy()
    {
        Unsubscribe();
    }

    #region CampaignController

    /// <summary>
    /// Rebuilds the level list from scratch. A running AddLevelButton is stopped first so it
    /// cannot keep adding buttons to the cleared content; the location pop-up keeps running.
    /// </summary>
    public void OpenLocation(string locationName)
    {
        if (_addLevelButton != null)
        {
            StopCoroutine(_addLevelButton);
        }

        levelsScroll.content.ClearChildren();

        //filter and sort
        if (Campaign.instance.locationToLevels.TryGetValue(locationName, out _filterList))
        {
            // FindAll builds a new list, so the sort below does not reorder the list stored in
            // Campaign. When TryGetValue fails it sets _filterList to null, which the count step
            // below handles.
            _filterList = _filterList.FindAll(x => x.mode == PersistantData.Data.gameMode);
            // Ascending by order: orders 3, 1, 2 become 1, 2, 3, which is the order the buttons
            // appear on screen.
            _filterList.Sort((x, y) => x.order.CompareTo(y.order));
        }

        if (_filterList != null)
        {
            _levelButtonCount = _filterList.Count;
        }
        else
        {
            _levelButtonCount = 0;
        }

        // Stored so a later mode change can rebuild the list for this same location.
        PersistantData.Data.selectedLocation = locationName;
        ToggleLevelScroll(true);
        _addLevelButton = StartCoroutine(AddLevelButton());

        LocationButtonView value = null;
        if (_locationButtons.TryGetValue(locationName, out value))
        {
            // Only locations registered in Awake get a highlight; others open their level list
            // without one.
            GlobalEventManager.Events.requestLocationHighlight(value.selfTransform);
        }
    }

    private IEnumerator AddLevelButton()
    {
        // Resets the scroll to its start before the first button appears.
        levelsScroll.normalizedPosition = Vector2.zero;
        if (_levelButtonCount > 0)
        {
            // One button per layoutDelay: with 10 levels and 0.1 s, the first appears at once and
            // the tenth about 0.9 s later.
            for (int i = 0; i < _levelButtonCount; i++)
            {
                LevelButtonView newButton = Instantiate(levelButtonPrefab);
                newButton.selfTransform.SetParent(levelsScroll.content, false);

                newButton.Define(_filterList[i]);

                //disable stars for survival
                foreach (var star in newButton.stars)
                {
                    // Stars stay visible in every mode except survival.
                    star.enabled = (PersistantData.Data.gameMode != GameMode.SURVIVAL);
                }

                yield return _wait;
            }
        }
        else
        {
            // No levels for this mode and location: a single label is shown, and its prefab text
            // is used as the localization key.
            Text newLabel = Instantiate(labelComingSoonPrefab);
            newLabel.transform.SetParent(levelsScroll.content, false);
            newLabel.text = Locales.get(newLabel.text);
        }
    }

    private void OnGameModeCommand(GameMode requestedMode, GameModeCommand command)
    {
        // Only Select changes anything here; this handler ignores Lock and Unlock commands.
        if (command == GameModeCommand.Select)
        {
            PersistantData.Data.gameMode = requestedMode;

            if (!string.IsNullOrEmpty(PersistantData.Data.selectedLocation))
            {
                // Reopening applies the new mode's filter to the location already shown.
                OpenLocation(PersistantData.Data.selectedLocation);
            }
        }
    }

    public void OnLevelRequest(Campaign.LevelItemDescriptor descriptor)
    {
        Campaign.LoadLevel(descriptor);
    }

    private void OnMapDragStarted()
    {
        // Stops adding buttons before the list is cleared and hidden.
        if (_addLevelButton != null)
        {
            StopCoroutine(_addLevelButton);
        }
        ToggleLevelScroll(false);
    }

    public void ToggleLevelScroll(bool toggleOn)
    {
        // Clears the list whether showing or hiding it, so an opened list always starts empty.
        levelsScroll.content.ClearChildren();

        // Enabled before the bool is set, so the isActive change is acted on even if the animator
        // had been switched off.
        animator.enabled = true;
        animator.SetBool("isActive", toggleOn);
    }
    #endregion CampaignController

    private void Awake()
    {
        _instance = this;

        _wait = new WaitForSeconds(layoutDelay);

        GetComponentsInChildren(true, _subscribableChildren);
        // GetComponentsInChildren includes this object's own component. Without removing it,
        // Subscribe would call itself before setting the flag and recurse without end.
        _subscribableChildren.Remove(this);

        foreach (var location in locationButtons)
        {
            if (!string.IsNullOrEmpty(location.locationId))
            {
                _locationButtons[location.locationId] = location;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Subscribing first means the mode commands sent below already reach OnGameModeCommand.
        Subscribe();
        StartCoroutine(PopUpLocations());

        // A one-shot request: the flag is cleared before the ammo category is requested, so it
        // fires on this load only.
        if (PersistantData.Data.straightToShop)
        {
            PersistantData.Data.straightToShop = false;
            GlobalEventManager.Events.requestShopCategory(ShopCategory.Ammo);
        }

        // Normal mode is always unlocked; hard and survival follow the stored unlock flags.
        GlobalEventManager.Events.commandGameMode(GameMode.NORMAL, GameModeCommand.Unlock);

        if (!PersistantData.Data.hardModeUnlocked)
        {
            GlobalEventManager.Events.commandGameMode(GameMode.HARD, GameModeCommand.Lock);
        }
        else
        {
            GlobalEventManager.Events.commandGameMode(GameMode.HARD, GameModeCommand.Unlock);
        }

        if (!PersistantData.Data.survivalModeUnlocked)
        {
            GlobalEventManager.Events.commandGameMode(GameMode.SURVIVAL, GameModeCommand.Lock);
        }
        else
        {
            GlobalEventManager.Events.commandGameMode(GameMode.SURVIVAL, GameModeCommand.Unlock);
        }

        PersistantData.Data.playSessionCount++;
        GlobalEventManager.Events.mapLoaded();
        // Re-selects the stored mode last, after the locks are set; through OnGameModeCommand this
        // reopens the stored location.
        GlobalEventManager.Events.commandGameMode(PersistantData.Data.gameMode, GameModeCommand.Select);
    }

    IEnumerator PopUpLocations()
    {
        foreach (var button in locationButtons)
        {
            // Buttons appear in array order, one per layoutDelay.
            button.gameObject.SetActive(true);
            yield return _wait;
        }
    }
}
