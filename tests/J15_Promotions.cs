using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class J15_Promotions : GameTest
{
	static PromotionView Promotion()
	{
		return Dialogs.promotionView;
	}

	static ShopCard[] Cards()
	{
		return Promotion().scrollRect.content.GetComponentsInChildren<ShopCard>();
	}

	[Fact]
	public void J15_LockedPowerIsOfferedAndBoughtFromThePromotion()
	{
		// Four weapons owned: a level click opens the loadout, where a locked power is offered.
		Boot();
		foreach (var id in new[] { "shotgun", "gatling", "bone_bow" })
			PersistantData.Data.weapons[id].unlocked = true;
		PersistantData.Data.gold = 1000;
		Object.FindObjectOfType<LevelButtonView>().GetComponent<Button>().onClick.Invoke();
		EngineLoop.Step(2);
		var frenzy = Object.FindObjectOfType<CampaignController>().equipmentSelectionScreen.selectButtonsPowers["frenzy"];
		Assert.Equal(EquipmentSelectButton.State.Locked, frenzy.state);
		frenzy.GetComponent<Button>().onClick.Invoke();
		EngineLoop.Step(2);

		Assert.True(Promotion().gameObject.activeSelf);
		var card = Assert.Single(Cards());
		Assert.Equal("unlock_powerup_frenzy", card.id);
		card.buttonBuy.onClick.Invoke();

		// Bought: gold paid, the power unlocked and put in a free slot, the card gone and the panel closed.
		Assert.Equal(700, PersistantData.Data.gold);
		Assert.True(PersistantData.Data.powers["frenzy"].unlocked);
		Assert.Contains("frenzy", PersistantData.Data.selectedPowers);
		Assert.Equal(EquipmentSelectButton.State.Selected, frenzy.state);
		Assert.False(Promotion().gameObject.activeSelf);
	}

	[Fact]
	public void J15_ShortOfGemsOffersGemPacksThatStayOnOffer()
	{
		Boot();
		var data = PersistantData.Data;
		data.gems = 0;
		data.gold = 1500;
		var scraps = Definitions.shop.idToItem["scrap_pack_all"];
		GlobalEventManager.Events.requestBuy(scraps);
		EngineLoop.Step(2);
		Assert.Equal(0, data.gems);

		// The gem packs bought with gold are offered, not linked to the shop.
		var card = Assert.Single(Cards());
		Assert.Equal("gems_10", card.id);
		Assert.False(card.selector.interactable);
		card.buttonBuy.onClick.Invoke();
		Assert.Equal(10, data.gems);
		Assert.Equal(500, data.gold);

		// A pack is bought again and again: it stays, now greyed out for want of gold.
		EngineLoop.Step(2);
		Assert.True(Promotion().gameObject.activeSelf);
		card = Assert.Single(Cards());
		Assert.Equal(ShopCard.State.Inactive, card.state);
		card.buttonBuy.onClick.Invoke();
		Assert.Equal(10, data.gems);

		// A repeated offer adds no second card; a card opened in the shop closes the panel.
		ShopController.OfferGemItems();
		Assert.Single(Cards());
		card.selector.onClick.Invoke();
		Assert.False(Promotion().gameObject.activeSelf);
		Assert.True(Object.FindObjectOfType<CampaignController>().shopView.gameObject.activeSelf);
	}
}
