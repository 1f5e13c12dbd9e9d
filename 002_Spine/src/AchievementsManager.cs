/*
 * Tracks achievement progress and shows unlock popups. The lazily created singleton loads
 * definitions from an XML resource, reads each definition's saved progress and social flag from
 * PersistantData, and registers for unlock events. Event handlers add progress to per-item and
 * aggregate achievements, and each achievement that completes is posted to the platform and
 * queued. Queued popups are instantiated one at a time: the next one appears when the current
 * plate reports its destruction, and the score screen clears both the popup and the queue.
 */
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IDictionary = System.Collections.IDictionary;

public class AchievementsManager : IEventListener {
		#pragma warning disable CS0618
    static AchievementsManager _instance = null;

    public class AchievementDefinition{
				enum AchState{
						UNACHIEVED = -1,
						NONE = 0,
						ACHIEVED = 1,
				};
        public string id = string.Empty;
        public string platformId = string.Empty;
        /// <summary>
        /// -1 marks a value not yet read from XML, and LoadProgress logs an error for it.
        /// </summary>
        public int maxValue = -1;
        public int progress;

		public int socialValue;
		AchState state;
		public bool socialPerformed;

        public bool IsAchieved(){
						return state == AchState.ACHIEVED;
        }

        public void LoadProgress(){
						if( maxValue == -1 ){
								Debug.LogError(string.Format("max value for {0} is not set!!!", id));
						}

						// A missing id leaves progress at 0, and the write-back creates the entry
						// so later writes and reads by id find it.
						progress = 0;
            PersistantData.Data.achievements.TryGetValue(id, out progress);
            PersistantData.Data.achievements[id] = progress;

			//achieved or not
			if( progress < maxValue ){
				state = AchState.UNACHIEVED;
			}else{
				state = AchState.ACHIEVED;
			}

			//social bonus
			socialPerformed = false;
			// The social share is stored as a separate id + "_social" entry, and any non-zero
			// value means it was done.
			int fbValue = 0;
			PersistantData.Data.achievements.TryGetValue(id + "_social", out fbValue);
			PersistantData.Data.achievements[id + "_social"] = fbValue;
			socialPerformed = fbValue == 0 ? false : true;
        }

        /// <summary>
        /// Returns true only on the call that completes the achievement, and once achieved further
        /// calls change nothing, so callers queue the popup at most once. Progress is not clamped
        /// here: 3 + 2 against a maxValue of 4 saves 5.
        /// </summary>
        public bool AddProgress(int progressChange){
            if( state == AchState.ACHIEVED ){
                return false;
            }

            progress += progressChange;
            PersistantData.Data.achievements[id] = progress;
            if(progress >= maxValue){
                state = AchState.ACHIEVED;
                return true;
            }

            return false;
        }

        public bool SetProgress(int newProgress){
						if( state == AchState.ACHIEVED ){
								return false;
						}

						progress = newProgress;
						// Unlike AddProgress, this caps the value at maxValue, so 7 against a max
						// of 5 saves 5.
						if( progress > maxValue ) progress = maxValue;
        		PersistantData.Data.achievements[id] = progress;
						if( progress >= maxValue ){
								state = AchState.ACHIEVED;
								return true;
						}

						return false;
				}

		public void PerformSocial(){
			PersistantData.Data.achievements[id + "_social"] = 1;
			socialPerformed = true;
		}
		}
    GameObject currentAchievement = null;
    Dictionary<string, AchievementDefinition> definitions = new Dictionary<string, AchievementDefinition>();
    List<AchievementDefinition> queuedAchievements = new List<AchievementDefinition>();


    #region singleton
    /// <summary>
    /// Every access runs Init, so the first use anywhere builds the manager, loads definitions and
    /// registers it.
    /// </summary>
    public static AchievementsManager instance{
        get{
            Init();
            return _instance;
        }
    }

    public static void Init(){
        if( _instance == null ){
            _instance = new AchievementsManager();
            _instance.LoadDefinitions();
            // Kills also arrive through the GlobalEventManager delegate. EventTriggered has no
            // case for ENEMY_KILLED or LEVEL_STARTED, so only the delegate path acts on kills.
            EventManager.RegisterListener(_instance, EventManager.EType.ENEMY_KILLED);
            EventManager.RegisterListener(_instance, EventManager.EType.SCORE_SCREEN_APPEAR);
            EventManager.RegisterListener(_instance, EventManager.EType.LEVEL_STARTED);
            EventManager.RegisterListener(_instance, EventManager.EType.POWER_UNLOCKED);
            EventManager.RegisterListener(_instance, EventManager.EType.WEAPON_UNLOCKED);
            EventManager.RegisterListener(_instance, EventManager.EType.WEAPON_MAXED);
            GlobalEventManager.Events.powerUsed += _instance.PowerUsed;
            GlobalEventManager.Events.enemyKilled += _instance.EnemyKilled;
        }
    }

    void OnDestroy(){
        GlobalEventManager.Events.powerUsed -= _instance.PowerUsed;
        GlobalEventManager.Events.enemyKilled -= _instance.EnemyKilled;
    }
    #endregion


    void LoadDefinitions(){
        XmlDocument xmlDoc = ResourceManager.get_xml_resource( "definitions/achievements/achievements" );
        XmlNodeList nodes = xmlDoc.GetElementsByTagName("achievement");

        foreach( XmlNode node in nodes ){
            AchievementDefinition achievementDef = new AchievementDefinition();
            // Each achievement element needs id, pltformId, maxValue and socialValue attributes. A
            // missing or non-numeric attribute throws, and a duplicate id makes Dictionary.Add
            // throw.
            achievementDef.id = node.Attributes["id"].Value;
            achievementDef.platformId =  node.Attributes["pltformId"].Value;
            achievementDef.maxValue = int.Parse( node.Attributes["maxValue"].Value );
						achievementDef.socialValue = int.Parse( node.Attributes["socialValue"].Value );
            achievementDef.LoadProgress();

            definitions.Add(achievementDef.id, achievementDef);
        }
    }

    public void ClearAchievements(){
        if( currentAchievement != null ){
            GameObject.Destroy( currentAchievement );
        }
				currentAchievement = null;
				queuedAchievements.Clear();
    }

    public void AchievementDestroyed( GameObject achievement ){
        // Only the plate currently on screen advances the queue; destroying any other plate
        // changes nothing here.
        if( currentAchievement == achievement ){
            currentAchievement = null;
            ShowAchievement();
        }
    }

    public AchievementDefinition GetAchievementById(string id){
        // Throws KeyNotFoundException for an unknown id.
        return definitions[id];
    }

    public void EventTriggered(EventManager.EType eventType, object argument){
        switch( eventType ){
        // The argument is cast to string, so these events must carry the item id.
        case EventManager.EType.POWER_UNLOCKED: PowerUnlocked( (string)argument ); break;
        case EventManager.EType.WEAPON_UNLOCKED: WeaponUnlocked( (string)argument ); break;
        case EventManager.EType.WEAPON_MAXED: WeaponMaxed( (string)argument ); break;
        case EventManager.EType.SCORE_SCREEN_APPEAR: ScoreScreenAppeared(); break;
        }
    }

    #region event from other classes
    void PowerUsed(string id){
        if( id == "stampede" ){
            AchievementDefinition def = definitions["ach_cows_train"];
            // Stampede uses count toward ach_cows_train only on levels whose descriptor name
            // contains "train".
            if( !def.IsAchieved() && Level.current.levelDescriptor.name.Contains("train") ){
                if( def.AddProgress(1) ){
                    QueueAchivement(def);
                }


            }
        }

    }

    void PowerUnlocked(string powerId){
        string achId = "ach_" + powerId + "_unlock";
        AchievementDefinition def = definitions[achId];
        // The aggregate gains one for each newly unlocked item, so its maxValue is the number of
        // items it covers; an already achieved item adds nothing to it.
        if( !def.IsAchieved() ){
            AchievementDefinition allDef = definitions["ach_all_power_unlock"];
            if( def.AddProgress(1) ){
                QueueAchivement(def);
            }
            if( allDef.AddProgress(1) ){
                QueueAchivement(allDef);
            }
        }
    }

    void WeaponUnlocked( string weaponId ){
        string achId = "ach_" + weaponId + "_unlock";
        AchievementDefinition def = definitions[achId];

        if( !def.IsAchieved() ){
            if( def.AddProgress(1) ){
                QueueAchivement(def);
            }

            // Same aggregate counting as PowerUnlocked, here against ach_weapons_all_unlock.
            AchievementDefinition allDef = definitions["ach_weapons_all_unlock"];
            if( allDef.AddProgress(1) ){
                QueueAchivement(allDef);
            }
        }
    }

    void WeaponMaxed( string weaponId ){
        // A maxed weapon counts once toward its own _all achievement and once toward
        // ach_weapons_all.
        string achId = "ach_" + weaponId + "_all";
        AchievementDefinition def = definitions[achId];

        if( !def.IsAchieved() ){
            if( def.AddProgress(1) ){
                QueueAchivement(def);
            }

            AchievementDefinition allDef = definitions["ach_weapons_all"];
            if( allDef.AddProgress(1) ){
                QueueAchivement(allDef);
            }
        }
    }
    #endregion

    void ScoreScreenAppeared(){
        ClearAchievements();
    }

    void EnemyKilled(EnemyDefinition enemyDef){

        // Kills also feed the survival score: the points are added to the saved score and then
        // broadcast.
        if ( PersistantData.Data.gameMode == GameMode.SURVIVAL ){
            PersistantData.Data.score += enemyDef.score_points;
            GlobalEventManager.Events.scoreChanged(enemyDef.score_points);
        }
    }

    void QueueAchivement(AchievementDefinition def){
        // The platform is notified when the achievement is queued, before its popup shows.
        Platform.PostAchievement(def.platformId, def.progress);
        queuedAchievements.Add(def);
        // With no popup on screen the new one shows at once; otherwise it waits for
        // AchievementDestroyed.
        if( currentAchievement == null ){
            ShowAchievement();
        }
    }

    void ShowAchievement(){
        if( queuedAchievements.Count > 0 ){
            AchievementDefinition def = queuedAchievements[0];
            // The path repeats the id, for example
            // prefabs/achievements/ach_cows_train/ach_cows_train, and the loaded prefab reference
            // is then replaced by its instance.
            currentAchievement = ResourceManager.get_resource( "prefabs/achievements/" + def.id + "/" + def.id, ResType.prefab ) as GameObject;
            currentAchievement = GameObject.Instantiate(currentAchievement);
            Audio.play("Achievement");
            queuedAchievements.RemoveAt(0);
        }
    }

    public void ResetAchievements(){
        // Rebuilds every definition from the XML and re-reads progress, so the result reflects
        // whatever PersistantData holds at that moment.
        definitions.Clear();
        LoadDefinitions();
    }
}
