using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J10_Costumes : GameTest
{
	readonly List<string> _notes = new List<string>();

	void BootToCostumes()
	{
		Boot();
		GlobalEventManager.Events.requestNotification += (m, s, p) => _notes.Add(m);
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Costumes);
	}

	static CostumeCard Card(string id)
	{
		Func<CostumeCard> find = () => J08_Shop.Shop().content.GetComponentsInChildren<CostumeCard>().FirstOrDefault(c => c.id == id);
		// A card is ready once started (subscribed); a rebuild drops the old ones at the frame's end.
		EngineLoop.Step();
		StepUntil(() => find() != null && find().isSubscribed);
		return find();
	}

	[Fact]
	public void J10_UnlockUpgradeAndSelectCostume()
	{
		BootToCostumes();
		var nurse = PersistantData.Data.costumes["Nurse"];
		nurse.scraps = 55;
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Costumes);
		CostumeCard card = Card("Nurse");
		Assert.Equal("Unlock!", card.labelBuy.text);
		Assert.Equal("0/3", card.itemLevel.text);

		// Unlocking spends the scraps and selects the costume.
		card.buttonBuy.onClick.Invoke();
		Assert.Equal(0, nurse.level);
		Assert.Equal(35, nurse.scraps);
		Assert.Equal("Nurse", PersistantData.Data.selectedCostume);
		Assert.Contains("\"selectedCostume\":\"Nurse\"", File.ReadAllText(PersistantData.ProfilePath(string.Empty)).Replace(" ", ""));
		card = Card("Nurse");
		Assert.Equal("Upgrade!", card.labelBuy.text);
		card.buttonBuy.onClick.Invoke();
		Assert.Equal(1, nurse.level);
		Assert.Equal(5, nurse.scraps);
		Assert.Equal("2/3", Card("Nurse").itemLevel.text);
		Assert.Equal("5 / 50", Card("Nurse").labelBuy.text);

		// An owned costume is selected by its card, once per click however often the card was drawn.
		_notes.Clear();
		CostumeCard jane = Card("Jane");
		jane.AssignData(PersistantData.Data.costumes["Jane"]);
		jane.selector.onClick.Invoke();
		Assert.Equal("Jane", PersistantData.Data.selectedCostume);
		Assert.Equal(new[] { "Costume Selected!" }, _notes);
	}

	[Fact]
	public void J10_ShortOfScrapsAndResetScraps()
	{
		BootToCostumes();
		PersistantData.Data.costumes["DJane"].scraps = 7;
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Costumes);
		CostumeCard djane = Card("DJane");
		Assert.Equal("7 / 20", djane.labelBuy.text);
		djane.buttonBuy.onClick.Invoke();
		Assert.Equal(-1, PersistantData.Data.costumes["DJane"].level);
		Assert.Equal(new[] { "Not enough scrap!" }, _notes);
		// A locked costume is not selected.
		djane.selector.onClick.Invoke();
		Assert.Equal("Jane", PersistantData.Data.selectedCostume);

		// The reset button (hidden until shown) zeroes every costume's scraps and opens the costume
		// tab, here from the ammo tab.
		J08_Shop.Shop().toggleAmmo.isOn = true;
		EngineLoop.Step(30);
		var reset = new GameObject("Button:ResetScraps");
		reset.transform.SetParent(J08_Shop.Shop().transform, false);
		reset.AddComponent<Button>();
		reset.AddComponent<ResetScrapButtonView>();
		Assert.False(reset.activeSelf);
		reset.SetActive(true);
		EngineLoop.Step(2);
		reset.GetComponent<Button>().onClick.Invoke();
		Assert.All(PersistantData.Data.costumes.Values, c => Assert.Equal(0, c.scraps));
		Assert.Equal("Thank you for Recycling!", _notes.Last());
		Assert.Equal("0 / 20", Card("DJane").labelBuy.text);
		Assert.True(J08_Shop.Shop().toggleCostumes.isOn);
	}

	[Fact]
	public void J10_NoCostumePickedPlaysInTheDefaultOutfit()
	{
		// A profile with no costume picked (an empty selectedCostume) starts a level in Jane's outfit.
		LoadLevel("lvl_train1_1", () => PersistantData.Data.selectedCostume = string.Empty);
		Assert.NotNull(PlayerController.Player);
		Assert.Equal("Outfit_Default(Clone)", PlayerController.Player.visual.GetChild(0).name);
	}
}
