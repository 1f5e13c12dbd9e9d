using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class J08_Shop : GameTest
{
	internal static ShopView Shop()
	{
		return Object.FindObjectOfType<CampaignController>().shopView;
	}

	/// <summary>The card of the item once the shop has added it (cards come one by one).</summary>
	internal static ShopCard Card(string id)
	{
		Func<ShopCard> find = () => Shop().content.GetComponentsInChildren<ShopCard>().FirstOrDefault(c => c.id == id);
		// A card is ready once started (subscribed); a rebuild drops the old ones at the frame's end.
		EngineLoop.Step();
		StepUntil(() => find() != null && find().isSubscribed);
		return find();
	}

	static bool Shown(string id)
	{
		EngineLoop.Step(60);
		return Shop().content.GetComponentsInChildren<ShopCard>().Any(c => c.id == id);
	}

	/// <summary>The program started again on the same profile: engine, catalogue and transit fresh, then the map.</summary>
	void Restart()
	{
		EngineLoop.Reset();
		ResetStatics();
		Scenes.Register();
		Boot();
	}

	[Fact]
	public void J08_BuyShopItemWithGold()
	{
		Boot();
		PersistantData.Data.gold = 2000;
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Weapons);
		Card("unlock_shotgun").buttonBuy.onClick.Invoke();

		var shotgun = PersistantData.Data.weapons["shotgun"];
		Assert.True(shotgun.unlocked);
		Assert.Equal(shotgun.max_ammo, shotgun.ammo);
		Assert.Contains("shotgun", PersistantData.Data.selectedWeapons);
		Assert.Equal(1500, PersistantData.Data.gold);
		Assert.Equal("1500", Shop().currencyCount.text);
		// The list is rebuilt: the unlock gives way to the first upgrade.
		Assert.Equal("700", Card("upgrade_shotgun_1").labelBuy.text);
		Assert.False(Shown("unlock_shotgun"));
		Assert.Contains("\"_gold\":1500", File.ReadAllText(PersistantData.ProfilePath(string.Empty)).Replace(" ", ""));

		// Another tab: the ammo of the weapon just unlocked is offered (full from the unlock).
		Shop().toggleAmmo.isOn = true;
		Assert.Equal("MAXED OUT!", Card("ammo_shotgun").itemStats.text);
		int pistolAmmo = PersistantData.Data.weapons["dual_pistols"].ammo;
		Card("ammo_dual_pistols").buttonBuy.onClick.Invoke();
		Assert.Equal(pistolAmmo + 50, PersistantData.Data.weapons["dual_pistols"].ammo);
		Assert.Equal("1450", Shop().currencyCount.text);
	}

	[Fact]
	public void J08_UnlocksStartTheUpgradeChainsAndStayBoughtAfterARestart()
	{
		Boot();
		PersistantData.Data.gold = 2000;
		// A locked power or weapon offers its unlock (to level 0), not yet its first upgrade.
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Powers);
		Assert.Equal("0/2", Card("unlock_powerup_frenzy").itemLevel.text);
		Assert.False(Shown("upgrade_powerup_frenzy_1"));
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Weapons);
		Card("unlock_shotgun").buttonBuy.onClick.Invoke();
		Card("upgrade_shotgun_1").buttonBuy.onClick.Invoke();

		// After a restart the owned weapon's unlock is not offered again; its level and next upgrade stay.
		Restart();
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Weapons);
		Assert.Equal("2/3", Card("upgrade_shotgun_2").itemLevel.text);
		Assert.False(Shown("unlock_shotgun"));
		Assert.Equal(1, PersistantData.Data.weapons["shotgun"].level);
		Assert.Equal(800, PersistantData.Data.gold);
	}

	[Fact]
	public void J08_PurchasesAreRefusedWhenShort()
	{
		Boot();
		PersistantData.Data.gold = 400;
		PersistantData.Data.gems = 5;
		var offers = new List<string>();
		GlobalEventManager.Events.requestPromotion += (item, b) => offers.Add(item.id);

		GlobalEventManager.Events.requestShopCategory(ShopCategory.Weapons);
		ShopCard unlock = Card("unlock_shotgun");
		Assert.Equal(ShopCard.State.Inactive, unlock.state);
		unlock.buttonBuy.onClick.Invoke();
		Assert.False(PersistantData.Data.weapons["shotgun"].unlocked);
		Assert.Equal(400, PersistantData.Data.gold);

		// A buy request the card did not guard (a promotion, a stale card) is refused too; short of
		// gems, the gem packs are offered.
		GlobalEventManager.Events.requestBuy(Definitions.shop.idToItem["scrap_pack_all"]);
		Assert.Equal(5, PersistantData.Data.gems);
		Assert.Equal(new[] { "gems_10" }, offers);
		GlobalEventManager.Events.requestBuy(Definitions.shop.idToItem["unlock_hard_mode"]);
		Assert.False(PersistantData.Data.hardModeUnlocked);

		// Full ammo is not sold.
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Ammo);
		PersistantData.Data.weapons["dual_pistols"].ammo = 200;
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Ammo);
		ShopCard ammo = Card("ammo_dual_pistols");
		Assert.Equal("MAXED OUT!", ammo.itemStats.text);
		ammo.buttonBuy.onClick.Invoke();
		Assert.Equal(200, PersistantData.Data.weapons["dual_pistols"].ammo);
		Assert.Equal(400, PersistantData.Data.gold);
	}

	[Fact]
	public void J08_GemsBuyScrapPacksAndGoldBuysHardModeAndGems()
	{
		Boot();
		PersistantData.Data.gold = 5000;
		PersistantData.Data.gems = 10;
		var gained = new List<int>();
		GlobalEventManager.Events.costumeScrapsGained += (c, n) => gained.Add(n);

		GlobalEventManager.Events.requestShopCategory(ShopCategory.Gold);
		Card("scrap_pack_all").buttonBuy.onClick.Invoke();
		Assert.Equal(0, PersistantData.Data.gems);
		Assert.Equal("0", Shop().hardCurrencyCount.text);
		// The pack is claimed from the reward panel: five scraps for every costume.
		var rewardView = Dialogs.rewardView;
		Assert.Equal(RewardView.State.Claim, rewardView.state);
		rewardView.buttonClose.onClick.Invoke();
		Assert.All(PersistantData.Data.costumes.Values, c => Assert.Equal(5, c.scraps));
		Assert.Equal(PersistantData.Data.costumes.Count, gained.Count);

		Card("unlock_hard_mode").buttonBuy.onClick.Invoke();
		Assert.True(PersistantData.Data.hardModeUnlocked);
		Assert.False(Shown("unlock_hard_mode"));
		Card("gems_10").buttonBuy.onClick.Invoke();
		Assert.Equal(10, PersistantData.Data.gems);
		Assert.Equal(1000, PersistantData.Data.gold);
		Assert.Equal("1000", Shop().currencyCount.text);
	}

	[Fact]
	public void J08_AnItemOfUnknownCategoryLeavesTheOthersOnSale()
	{
		// A downloaded catalogue (shi.txt) whose first item has an unknown category.
		string catalogue = (Resources.Load("shopitems") as TextAsset).text;
		int items = catalogue.IndexOf('[') + 1;
		catalogue = catalogue.Insert(items, "{\"id\":\"bad_item\",\"description\":\"\",\"storeID\":\"\",\"category\":6,\"itemContents\":[],\"displayConditions\":[]},");
		Directory.CreateDirectory(PersistentPath);
		File.WriteAllText(Path.Combine(PersistentPath, "shi.txt"), catalogue);
		Boot();
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Ammo);
		Assert.NotNull(Card("ammo_dual_pistols"));
		Assert.False(Definitions.shop.categorizedItems.ContainsKey(ShopCategory.Unknown));
	}

	[Fact]
	public void J08_AnUnlockBoughtForAnUpgradedWeaponOrPowerKeepsTheUpgrades()
	{
		// The shop still offers the unlocks of a weapon and a power the profile owns, upgraded.
		Boot();
		PersistantData.Data.gold = 2000;
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Weapons);
		var shotgun = PersistantData.Data.weapons["shotgun"];
		shotgun.unlocked = true;
		shotgun.level = 1;
		Card("unlock_shotgun").buttonBuy.onClick.Invoke();
		Assert.Equal(1, shotgun.level);

		GlobalEventManager.Events.requestShopCategory(ShopCategory.Powers);
		var frenzy = PersistantData.Data.powers["frenzy"];
		frenzy.unlocked = true;
		frenzy.level = 1;
		Card("unlock_powerup_frenzy").buttonBuy.onClick.Invoke();
		Assert.Equal(1, frenzy.level);
	}

	[Fact]
	public void J08_ACardOpenedInTheShopIsShownAndScrolledTo()
	{
		// The locked hard mode offers its unlock; the offer's card opens the shop (not yet opened) on it.
		Boot();
		var hard = Object.FindObjectOfType<CampaignController>().toggles.First(t => t.mode == GameMode.HARD);
		hard.blockButton.onClick.Invoke();
		EngineLoop.Step(2);
		Dialogs.promotionView.scrollRect.content.GetComponentInChildren<ShopCard>().selector.onClick.Invoke();
		EngineLoop.Step(120);
		Assert.True(Shop().toggleCurrency.isOn);
		Assert.NotNull(Card("unlock_hard_mode"));
		// Scrolled so the card (at x 0, no layout here) sits mid-viewport.
		Assert.Equal(512f, Shop().content.anchoredPosition.x);

		// A card further along its category, tapped in the shop.
		Shop().content.anchoredPosition = Vector2.zero;
		Card("gems_10").selector.onClick.Invoke();
		EngineLoop.Step(120);
		Assert.Equal(512f, Shop().content.anchoredPosition.x);
		Assert.Empty(LoggedExceptions);
	}
}
