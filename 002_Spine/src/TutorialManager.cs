/*
 * Shows one-off tutorial hints and tracks the playing time of the current level. A single lazily
 * created instance registers once for game events from EventManager and GlobalEventManager. Each
 * handler checks a flag or counter in PersistantData.Data.tutorial, instantiates a hint prefab,
 * and sets its TutorialAboveObject parent so the hint follows a button or enemy; the flag is set
 * only when the hint is actually shown. Level start, pause and end events feed a clock that
 * LevelTime reads, subtracting paused time from elapsed time.
 */
using System;
using UnityEngine;

public class TutorialManager : IEventListener
{
   public TutorialManager()
   {
   }

   public static TutorialManager main
   {
      get
      {
         // The first access builds the instance and registers its listeners; later accesses reuse
         // it.
         if (instance == null)
         {
            instance = new TutorialManager();
            instance.Init();
         }
         return instance;
      }
   }

   void Init()
   {
      // The init flag keeps repeated calls, such as from Setup, from subscribing again, which for
      // the += delegate subscriptions would run handlers twice.
      if (!init)
      {
         EventManager.RegisterListener(this, EventManager.EType.HEAD_DROPPED);
         EventManager.RegisterListener(this, EventManager.EType.LEVEL_STARTED);
         EventManager.RegisterListener(this, EventManager.EType.LEVEL_ENDED);
         EventManager.RegisterListener(this, EventManager.EType.PAUSE_TOGGLED);
         GlobalEventManager.Events.powerCollected += this.PowerPickedUp;
         EventManager.RegisterListener(this, EventManager.EType.POWER_UNLOCKED);
         EventManager.RegisterListener(this, EventManager.EType.SCORE_SCREEN_APPEAR);
         EventManager.RegisterListener(this, EventManager.EType.SCORE_SCREEN_CLOSED);
         EventManager.RegisterListener(this, EventManager.EType.ENEMY_ATTACHED_TO_PLAYER);
         EventManager.RegisterListener(this, EventManager.EType.ENEMY_SPAWNED);
         GlobalEventManager.Events.powerSlotsFull += this.PowerSlotsFull;
         GlobalEventManager.Events.weaponEmpty += this.OnWeaponEmpty;
         GlobalEventManager.Events.weaponReloading += this.OnWeaponReloading;
         GlobalEventManager.Events.weaponOverheated += this.OnWeaponOverheated;

         init = true;
      }
   }

   void OnWeaponEmpty()
   {
   }

   void OnWeaponReloading(Weapon weapon)
   {
   }

   void OnWeaponOverheated()
   {
   }

   public void Setup()
   {
      // Goes through main, so it initialises the shared instance whichever object it is called on.
      main.Init();
   }

   /// <summary>
   /// LEVEL_STARTED only starts the level clock that LevelTime reads; the score screen events are
   /// received but do nothing here.
   /// </summary>
   public void EventTriggered(EventManager.EType eventType, object argument)
   {
      // Arguments are cast by event type: a GameObject for a dropped head, a string for level end,
      // an Enemy for spawn and attach; an argument of another type throws InvalidCastException.
      switch (eventType)
      {
         case EventManager.EType.HEAD_DROPPED:
            HeadDropped((GameObject)argument);
            break;
         case EventManager.EType.LEVEL_STARTED:
            // Resets the clock: LevelTime counts from now, and earlier pauses are forgotten.
            levelTimer = Time.time;
            totalPauseTime = 0;
            break;
         case EventManager.EType.LEVEL_ENDED:
            LevelEnded((String)argument);
            break;
         case EventManager.EType.PAUSE_TOGGLED:
            PauseToggled();
            break;
         case EventManager.EType.SCORE_SCREEN_APPEAR:
            break;
         case EventManager.EType.SCORE_SCREEN_CLOSED:
            break;
         case EventManager.EType.ENEMY_ATTACHED_TO_PLAYER:
            EnemyAttachedToPlayer((Enemy)argument);
            break;
         case EventManager.EType.ENEMY_SPAWNED:
            EnemySpawned((Enemy)argument);
            break;
         case EventManager.EType.POWER_UNLOCKED:
            PowerUnlocked();
            break;
      }
   }

   void PowerUnlocked()
   {
      // Shown at most once; the flag is set only after the hint is created, so a missing
      // GoldDisplay leaves it to retry on the next unlock.
      if (PersistantData.Data.tutorial.learnAboutSpecials)
      {
         return;
      }

      GameObject goldDisplay = GameObject.Find("GoldDisplay");
      if (goldDisplay)
      {
         GameObject infoText = ResourceManager.get_resource("prefabs/tutorials/tut_learn_about_specials", ResType.prefab)
         as GameObject;

         // Instantiates the loaded prefab and points its follower at the display so the hint
         // tracks it.
         infoText = MonoBehaviour.Instantiate(infoText);
         TutorialAboveObject follower = infoText.GetComponent<TutorialAboveObject>();
         follower.theParent = goldDisplay;

         PersistantData.Data.tutorial.learnAboutSpecials = true;
      }
      else
      {
         Debug.LogWarning("nema dugmeta!");
      }
   }

   void PowerSlotsFull()
   {
      if (PersistantData.Data.tutorial.powerSlotsFull)
      {
         return;
      }

      var powerButton = GameObject.Find("Button:Special 2");
      if (powerButton)
      {
         GameObject infoText = ResourceManager.get_resource("prefabs/tutorials/tut_power_slots_full", ResType.prefab)
         as GameObject;

         infoText = MonoBehaviour.Instantiate(infoText);
         TutorialAboveObject follower = infoText.GetComponent<TutorialAboveObject>();
         follower.theParent = powerButton;

         PersistantData.Data.tutorial.powerSlotsFull = true;
      }
      else
      {
         Debug.LogWarning("nema dugmeta!");
      }
   }

   void EnemySpawned(Enemy enemy)
   {
      // These are exact type checks, so subclasses of Coyote or Zonbi show nothing here.
      if (enemy.GetType() == typeof(Coyote))
      {
         //See how much info about dog is displayed
         if (PersistantData.Data.tutorial.dogsKicked < 3)
         {
            GameObject infoText = ResourceManager.get_resource("prefabs/tutorials/tut_kick_dog", ResType.prefab)
            as GameObject;

            infoText = MonoBehaviour.Instantiate(infoText);
            TutorialAboveObject follower = infoText.GetComponent<TutorialAboveObject>();
            follower.theParent = enemy.gameObject;

            PersistantData.Data.tutorial.dogsKicked++;
         }
      }
      else if (enemy.GetType() == typeof(Zonbi))
      {
         bool showInfo = false;
         // The boss check comes first, so a boss whose id also contains charger uses up the boss
         // hint; its charger hint waits for a later spawn.
         if (!PersistantData.Data.tutorial.shootToStunBoss && ((enemy.definition.id.Contains("boss")) || enemy.definition.boss))
         {
            PersistantData.Data.tutorial.shootToStunBoss = true;
            showInfo = true;
         }
         else if (!PersistantData.Data.tutorial.shootToStunCharger && enemy.definition.id.Contains("charger"))
         {
            PersistantData.Data.tutorial.shootToStunCharger = true ;
            showInfo = true;
         }

         if (showInfo)
         {
            GameObject infoText;
            // Bosses and chargers share the same stun hint prefab.
            infoText = ResourceManager.get_resource("prefabs/tutorials/tut_shoot_to_stun", ResType.prefab)
                  as GameObject;

            infoText = MonoBehaviour.Instantiate(infoText);
            TutorialAboveObject follower = infoText.GetComponent<TutorialAboveObject>();
            follower.theParent = enemy.gameObject;
         }
      }
   }

   void EnemyAttachedToPlayer(Enemy enemy)
   {
      //Show kicking info
      if (!PersistantData.Data.tutorial.useKick)
      {
         GameObject kickButton = GameObject.Find("Button:Kick");
         if (kickButton)
         {
            GameObject infoText = ResourceManager.get_resource("prefabs/tutorials/tut_use_kick", ResType.prefab)
            as GameObject;

            infoText = MonoBehaviour.Instantiate(infoText);
            TutorialAboveObject follower = infoText.GetComponent<TutorialAboveObject>();
            follower.theParent = kickButton;

            PersistantData.Data.tutorial.useKick = true;
         }
         else
         {
            Debug.LogWarning("nema dugmeta!");
         }
      }

      // The event is forwarded to GlobalEventManager every time, whether or not a hint was shown.
      GlobalEventManager.Events.enemyAttachedToPlayer(enemy);
   }

   void HeadDropped(GameObject head)
   {
      // Works on a copy and stores it back: the hint appears for the first three dropped heads,
      // with headsKicked going 0, 1, 2 to 3.
      int headsKicked = PersistantData.Data.tutorial.headsKicked;

      if (headsKicked < 3)
      {
         headsKicked++;

         //See how much info about kicking is displayed
         {
            GameObject infoText = ResourceManager.get_resource("prefabs/tutorials/tut_kick_head", ResType.prefab)
            as GameObject;

            infoText = MonoBehaviour.Instantiate(infoText);
            TutorialAboveObject follower = infoText.GetComponent<TutorialAboveObject>();
            follower.theParent = head.gameObject;

            PersistantData.Data.tutorial.headsKicked = headsKicked;
         }
      }
   }
   /// <summary>
   /// The power id is not used; only the first pickup with the Special 1 button present shows the
   /// hint.
   /// </summary>
   void PowerPickedUp(string powerId)
   {
      if (PersistantData.Data.tutorial.powerUsed)
      {
         return;
      }

      GameObject powerButton = GameObject.Find("Button:Special 1");
      if (powerButton)
      {
         GameObject infoText = ResourceManager.get_resource("prefabs/tutorials/tut_power_pickup", ResType.prefab)
         as GameObject;

         infoText = MonoBehaviour.Instantiate(infoText);
         TutorialAboveObject follower = infoText.GetComponent<TutorialAboveObject>();
         follower.theParent = powerButton;

         PersistantData.Data.tutorial.powerUsed = true;
      }
      else
      {
         Debug.LogWarning("nema dugmeta!");
      }
   }

   /// <summary>
   /// Never called, since LEVEL_STARTED only starts the level clock, so currentLevel stays empty.
   /// </summary>
   [Obsolete("Moved to HUDController")]
   void LevelStarted(String levelid)
   {
      currentLevel = levelid;
      lastLevelEnded = String.Empty;
      levelTimer = Time.time;
      totalPauseTime = 0;

      currentStoryName = String.Empty;
      // Only the swamp and ice first levels, normal or hard, get a story name here; graveyard is
      // handled in ShowStory.
      if (currentLevel == "lvl_swamp_1" || currentLevel == "lvl_swamp_1_hard")
      {
         currentStoryName = "story_3";
      }
      else if (currentLevel == "lvl_ice_1" || currentLevel == "lvl_ice_1_hard")
      {
         currentStoryName = "story_5";
      }

      ShowStory();

      //Cycle weapons tutorial
      if (!PersistantData.Data.tutorial.weaponsCycled)
      {
         // The weapon cycling hint needs the achievement counter at 1 or more and the ChangeWeapon
         // button present.
         if (PersistantData.Data.achievements["ach_weapons_all_unlock"] >= 1)
         {
            GameObject changeWeaponButton = GameObject.Find("Button:ChangeWeapon");
            if (changeWeaponButton)
            {
               GameObject infoText = ResourceManager.get_resource("prefabs/tutorials/tut_cycle_weapons", ResType.prefab)
               as GameObject;

               infoText = MonoBehaviour.Instantiate(infoText);
               TutorialAboveObject follower = infoText.GetComponent<TutorialAboveObject>();
               follower.theParent = changeWeaponButton;

               PersistantData.Data.tutorial.weaponsCycled = true;
            }
            else
            {
               Debug.LogWarning("nema dugmeta!");
            }
         }
      }
   }

   void ShowStory()
   {
      // A story chosen by level takes priority; otherwise only the graveyard first level loads
      // story_1.
      if (currentStoryName.Length > 0)
      {
         LoadStory(currentStoryName);
      }
      else
      {
         if (currentLevel == "lvl_graveyard_1" || currentLevel == "lvl_graveyard_1_hard")
         {
            LoadStory("story_1");
         }
      }
   }

   GameObject LoadStory(string storyName)
   {
      storyName = "storyboards/" + storyName;

      // Appends the screen ratio's string form, so each story needs one prefab per ratio, for
      // example storyboards/story_1_ followed by that string.
      storyName = storyName + "_" + Platform.GetScreenRatio().ToString();

      GameObject story = ResourceManager.get_resource(storyName, ResType.prefab) as GameObject;
      // Returns the new instance, not the loaded prefab.
      story = GameObject.Instantiate(story);

      return story;
   }

   void LevelEnded(String levelid)
   {
      // Fixes the final time at the moment the level ends.
      totalLevelTime = Time.time - levelTimer - totalPauseTime;

      // Keeps the ended level for readers of lastLevelEnded and clears the current one.
      lastLevelEnded = currentLevel;
      currentLevel = String.Empty;
   }

   void PauseToggled()
   {
      // Reads the flag after the toggle: true marks a pause start, and false adds the pause length
      // to the total.
      if (Level.current.paused)
      {
         pauseStart = Time.time;
      }
      else
      {
         // Pausing at 30 s and resuming at 40 s adds 10 s.
         totalPauseTime += Time.time - pauseStart;
      }
   }

   public float LevelTime()
   {
      // Recomputed on each call from the current time: a level started at 10 s, paused for 10 s
      // and read at 60 s gives 40 s.
      totalLevelTime = Time.time - levelTimer - totalPauseTime;

      return totalLevelTime;
   }

   public void ShowPowerUpReminder()
   {
      // Only sets the reminder flag once three or more levels are complete; no hint is shown here.
      if (PersistantData.Data.levelsCompleted >= 3)
      {
         if (!PersistantData.Data.tutorial.remindAboutPowers)
         {
            PersistantData.Data.tutorial.remindAboutPowers = true;
         }
      }
   }

   String currentLevel = String.Empty;
   public String lastLevelEnded = String.Empty;   //Used by story teller

   String currentStoryName = String.Empty;

   /// <summary>
   /// Backing field of main; null until first access.
   /// </summary>
   static TutorialManager instance = null;
   bool init = false;

   /// <summary>
   /// Time.time at level start.
   /// </summary>
   float levelTimer;
   float totalPauseTime;
   float pauseStart;
   float totalLevelTime;
}
