/*
 * Shows a HUD panel for one boss at a time: its name, a socket sprite chosen by game mode, its
 * icon and a health bar. It follows the global display, health and killed events only outside
 * survival mode. When the shown boss is killed, it hides the panel and forgets the boss.
 */
using UnityEngine.UI;
using UnityEngine;

public class BossView : SolmeLin.StateableActor
{
    [Header("Group")]
    public RectTransform wrapper;
    [Header("Images")]
    public Image icon;
    public Image socket;
    public Image frame;
    [Header("Bar")]
    public Image healthBar;
    [Header("Texts")]
    public Text name;

    Enemy _boss;

    public override bool Subscribe()
    {
        if (base.Subscribe())
        {
            if (PersistantData.Data.gameMode != GameMode.SURVIVAL)
            {
                GlobalEventManager.Events.requestEnemyDisplay += this.OnEnemyRequestDisplay;
                GlobalEventManager.Events.bossHealthChanged += this.OnBossHealthChanged;
                GlobalEventManager.Events.bossKilled += this.OnBossKilled;
            }
            return true;
        }
        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            if (PersistantData.Data.gameMode != GameMode.SURVIVAL)
            {
                GlobalEventManager.Events.requestEnemyDisplay -= this.OnEnemyRequestDisplay;
                GlobalEventManager.Events.bossHealthChanged -= this.OnBossHealthChanged;
                GlobalEventManager.Events.bossKilled -= this.OnBossKilled;
            }
            return true;
        }
        return false;
    }

    void OnEnemyRequestDisplay(Enemy enemy)
    {
        // A new enemy replaces the shown one only when none is shown or the shown one has no hit
        // points left; requests while a living boss is displayed are ignored.
        if (_boss == null || _boss.hit_points <= 0)
        {
            _boss = enemy;
            wrapper.gameObject.SetActive(true);
            name.text = enemy.definition.name_singular;

            switch (PersistantData.Data.gameMode)
            {
                case GameMode.NORMAL:
                    socket.sprite = UIResourceManager.Resources.missions["icon_mission_bg_normal"];
                    break;
                case GameMode.SURVIVAL:
                    socket.sprite = UIResourceManager.Resources.missions["icon_mission_bg_survival"];
                    break;
                case GameMode.HARD:
                    socket.sprite = UIResourceManager.Resources.missions["icon_mission_bg_hard"];
                    break;
                default:
                    socket.sprite = UIResourceManager.Resources.missions["icon_mission_bg_any"];
                    break;
            }
            Sprite sprite = null;
            // If there is no icon for this id, the previous sprite stays.
            if (UIResourceManager.Resources.bosses.TryGetValue(_boss.definition.id, out sprite))
            {
                icon.sprite = sprite;
            }
            UpdateBar();
        }
    }

    void OnBossHealthChanged(Enemy boss)
    {
        if (boss == _boss)
        {
            UpdateBar();
        }
    }

    void OnBossKilled(Enemy enemy)
    {
        if (enemy == _boss)
        {
            wrapper.gameObject.SetActive(false);
            // Clearing the boss lets the next display request be accepted.
            _boss = null;
        }
    }

    public void UpdateBar()
    {
        // The float casts force floating-point division, so 30 of 120 hit points fills a quarter
        // of the bar. A boss must be set, since _boss is dereferenced.
        healthBar.fillAmount = (float)_boss.hit_points / (float)_boss.maxHealth;
    }

    public override void ConstructAvailableStates() { }

    public override void InitializeStateStack()
    {
        _stateStack = new System.Collections.Generic.List<SolmeLin.IState>();
    }
}
