/*
 * Delegate signatures grouped by payload: plain values, units and UI, enemies, shop, campaign and
 * modes, rewards, saved profile data, stories, tutorial steps and streaks. UnityEngine supplies
 * the Color, Sprite, Transform and Vector3 used in several of them.
 */
using UnityEngine;

// The delegate types GlobalEventManager declares its events with.

public delegate void VoidDelegate();
public delegate void StringDelegate(string argument);
public delegate void IntDelegate(int value);
public delegate void FloatDelegate(float value);
public delegate void Float2Delegate(float value, float ratio);
public delegate void BoolDelegate(bool value);
public delegate void StringFloatDelegate(string key, float value);

public delegate void UnitAtPositionDelegate(LevelObject unit, Vector3 position);
public delegate void MovementDelegate(Movement movement);
public delegate void ObjectiveScreenDelegate(ObjectiveScreenView.State state);
public delegate void PowerDataDelegate(PersistantData.PowerData data);
public delegate void WeaponDelegate(Weapon weapon);
public delegate void CurrencyDelegate(CurrencyType type, int amount);

/// <summary>
/// The follow flag is passed with the Transform so a handler can keep the message attached to it.
/// </summary>
public delegate void MessageDelegate(string message, Color color, Transform position, bool follow);
/// <summary>
/// DialogView's request handler has this shape; onConfirm runs only after OK closes the dialog, and
/// its null default lets Block dialogs and plain notices omit it.
/// </summary>
public delegate void DialogDelegate(string message, DialogView.Type type, VoidDelegate onConfirm = null);
/// <summary>
/// Icon and progress default to null and 0, so a caller may pass the message alone.
/// </summary>
public delegate void NotificationDelegate(string message, Sprite icon = null, float progress = 0f);

public delegate void EnemyDelegate(Enemy enemy);
public delegate void EnemyDefinitionDelegate(EnemyDefinition enemyDefinition);

public delegate void ShopItemDelegate(ShopItemDefinition definition);
public delegate void ShopCategoryDelegate(ShopCategory category);
public delegate void PromotionItemDelegate(ShopItemDefinition definition, bool linkToShop);

public delegate void CampaignLevelDelegate(Campaign.LevelItemDescriptor level);
public delegate void TransformDelegate(Transform transform);
public delegate void GameModeDelegate(GameMode mode, GameModeCommand command);

/// <summary>
/// Reward delegates carry the IRewardable itself, so handlers read its LevelReward[] through
/// GetReward when they need the amounts.
/// </summary>
public delegate void RewardOfferDelegate(IRewardable rewardable, RewardOfferType type);
public delegate void RewardableDelegate(IRewardable rewardable);
public delegate void FBShareDelegate(IRewardable rewardable, string title, string description, string imageURI);

public delegate void MissionDataDelegate(PersistantData.MissionData data);
public delegate void CostumeDataDelegate(PersistantData.CostumeData costumeData);
public delegate void CostumeScrapsDelegate(PersistantData.CostumeData costumeData, int amount);

public delegate void LevelStoryDelegate(LevelStory story);
public delegate void TutorialDelegate(TutorialStep step);
public delegate void StreakDelegate(StreakManager.Counter counter);
