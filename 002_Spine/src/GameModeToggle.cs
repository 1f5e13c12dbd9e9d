/*
 * Drives one game-mode toggle in a menu and keeps it in step with the other toggles through the
 * global commandGameMode event. Start attaches the handlers for the event, the toggle and the lock
 * button, and OnDestroy detaches them. Turning the toggle on while isLocked is false broadcasts a
 * Select command for this mode. Each toggle reacts only to commands that name its own mode: it can
 * select itself, show or hide its lock overlay, or show or clear its notification badge.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

using SolmeLin;


public class GameModeToggle : MonoBehaviour, ISubscribable
{
    public Button blockButton;
    public Image notification;
    public Toggle toggle;

    public GameMode mode;

    public bool isLocked;

    protected bool _isSubscribed = false;

    /// <summary>
    /// Attaches all three handlers only on the first call and returns true then; later calls return
    /// false, so calling Subscribe again cannot add duplicate listeners.
    /// </summary>
    public bool Subscribe()
    {
        if (!_isSubscribed)
        {
            GlobalEventManager.Events.commandGameMode += OnGameModeCommand;
            toggle.onValueChanged.AddListener(OnValueChanged);
            blockButton.onClick.AddListener(OnLockClick);

            _isSubscribed = true;

            return true;
        }

        return false;
    }

    public bool Unsubscribe()
    {
        if (_isSubscribed)
        {
            GlobalEventManager.Events.commandGameMode -= OnGameModeCommand;
            toggle.onValueChanged.RemoveListener(OnValueChanged);
            blockButton.onClick.RemoveListener(OnLockClick);

            _isSubscribed = false;

            return true;
        }

        return false;
    }

    public bool isSubscribed
    {
        get { return _isSubscribed; }
    }


    protected virtual void OnDestroy()
    {
        if (_isSubscribed)
        {
            Unsubscribe();
        }
    }


    // Use this for initialization
    void Start()
    {
        if (!_isSubscribed)
        {
            Subscribe();
        }
    }


    /// <summary>
    /// Runs when the lock overlay button is pressed, and the response depends on mode. For HARD it
    /// requests a promotion of the shop item with id unlock_hard_mode, and List.Find passes null if
    /// no such item exists. Any mode value not listed here throws.
    /// </summary>
    private void OnLockClick()
    {
        switch (mode)
        {
            case GameMode.NORMAL:
                GlobalEventManager.Events.requestDialog("This mode should never be locked. WTF!?", DialogView.Type.Confirm, null);
                break;
            case GameMode.SURVIVAL:
                GlobalEventManager.Events.requestDialog("You must complete first location to unlock Survival Mode.", DialogView.Type.Confirm, null);
                break;
            case GameMode.HARD:
                GlobalEventManager.Events.requestPromotion(Definitions.shop.items.Find(x => x.id == "unlock_hard_mode"), true);
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    public void OnValueChanged(bool value)
    {
        // Only a change to on is broadcast, and never while isLocked is true; the Select command
        // then comes back to this toggle through OnGameModeCommand.
        if (value && !isLocked)
        {
            GlobalEventManager.Events.commandGameMode(mode, GameModeCommand.Select);
        }
    }

    private void OnGameModeCommand(GameMode mode, GameModeCommand command)
    {
        // The parameter hides the field, hence this.mode; commands for any other mode are ignored.
        if (mode == this.mode)
        {
            switch (command)
            {
                case GameModeCommand.None:
                    break;
                case GameModeCommand.Select:
                    this.toggle.isOn = true;
                    break;
                case GameModeCommand.Lock:
                    ToggleLock(true);
                    break;
                case GameModeCommand.Unlock:
                    ToggleLock(false);
                    break;
                case GameModeCommand.Notify:
                    Notify();
                    break;
                case GameModeCommand.Clear:
                    RemoveNotification(true);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Only shows or hides the overlay button; isLocked is not changed here.
    /// </summary>
    public void ToggleLock(bool toggleOn)
    {
        this.blockButton.gameObject.SetActive(toggleOn);
    }

    public void Notify()
    {
        notification.enabled = true;
        // The badge stays until the toggle is next turned on, when RemoveNotification hides it and
        // detaches itself.
        toggle.onValueChanged.AddListener(RemoveNotification);
    }

    void RemoveNotification(bool value)
    {
        if(value)
        {
            notification.enabled = false;
            toggle.onValueChanged.RemoveListener(RemoveNotification);
        }
    }

}
