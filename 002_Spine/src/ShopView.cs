/*
 * Drives a horizontally scrolling shop panel in which the category toggles choose the list that is
 * shown. Each switch stops pending coroutines, clears the content and refills it with cards,
 * adding one card every 0.1 seconds. Global events (card selected, category requested, item
 * purchased, reward claimed, restore finished, currency changed) reopen the panel, rebuild the
 * shown category or refresh the gold and gem labels from saved data. A card to focus is tweened
 * toward the middle only after its whole list is built. Subscribe adds every handler and
 * Unsubscribe removes them, so the two are meant to be called in pairs.
 */
using System.Collections;
using System.Linq;
using SolmeLin;
using UnityEngine;
using UnityEngine.UI;

public class ShopView : Panel
{
	public const string TAG = "<color=green><b>ShopView: </b></color>";

	[Header("Buttons")]
	public Button buttonClose;

	public Button buttonWatchVideo;
	public Button buttonRestorePurchases;

	[Header("Content")]
	public CustomScrollRect scrollList;

	public RectTransform content;

	[Header("Texts")]
	public Text currencyCount;

	public Text categoryInfo;
	public Text itemName;
	public Text itemInfo;

	[Header("Toggle Group")]
	public ToggleGroup toggleGroup;

	public Toggle toggleAmmo;
	public Toggle toggleWeapons;
	public Toggle togglePowers;
	public Toggle toggleCurrency;
	public Toggle toggleCostumes;

	[Header("Prefabs")]
	public ShopCard cardPrefab;

	public CostumeCard costumeCardPrefab;

	/// <summary>
	/// Initialize fills this with one toggle per category. A rebuild picks the first toggle found
	/// to be on, and the indexer throws for a category that has no entry here.
	/// </summary>
	public System.Collections.Generic.Dictionary<ShopCategory, Toggle> toggles =
		new System.Collections.Generic.Dictionary<ShopCategory, Toggle>(5);

	public Text hardCurrencyCount;

	/// <summary>
	/// Seconds left in the current focus tween, counted down by TweenToSelectedCard.
	/// </summary>
	private float _tweenTimer;
	public float tweenDuration = 0.5f;
	/// <summary>
	/// Start and end anchored positions of the focus tween, both set by FocusElement.
	/// </summary>
	private Vector2 _newContentAchoredPosition;
	private Vector2 _startAP;
	public AnimationCurve tweenCurve;

	private bool _shouldSavePosition = true;

	private float _savedScrollPosition;

	/// <summary>
	/// The category that Start turns on; FocusCard and category requests also update it.
	/// </summary>
	private ShopCategory _requestedShopCategory = ShopCategory.Ammo;

	/// <summary>
	/// Holds the list taken from the shop definitions for the category being built; AddShopCards
	/// iterates it.
	/// </summary>
	private System.Collections.Generic.List<ShopItemDefinition> _list;

	/// <summary>
	/// Item whose card is centered once AddShopCards has finished; it is cleared after each
	/// complete build.
	/// </summary>
	private ShopItemDefinition _focusItem;

	public override bool Initialize()
	{
		if (base.Initialize())
		{
			toggles[ShopCategory.Ammo] = toggleAmmo;
			toggles[ShopCategory.Weapons] = toggleWeapons;
			toggles[ShopCategory.Powers] = togglePowers;
			// The currency toggle stands for the Gold category.
			toggles[ShopCategory.Gold] = toggleCurrency;
			toggles[ShopCategory.Costumes] = toggleCostumes;
			if (Application.platform == RuntimePlatform.WebGLPlayer)
			{
				buttonRestorePurchases.gameObject.SetActive(false);
			}
			else
			{
				buttonRestorePurchases.onClick.AddListener(RestorePurchases);
			}
			return true;
		}
		return false;
	}

	protected override void Start()
	{
		base.Start();
		// Labels start from the saved gold and gems; after that, OnCurrencyChanged keeps them
		// current.
		currencyCount.text = PersistantData.Data.gold.ToString();
		hardCurrencyCount.text = PersistantData.Data.gems.ToString();
		// OnValueChanged is called directly because setting isOn to the value it already has
		// raises no onValueChanged event, and the first content must be built either way.
		toggles[_requestedShopCategory].isOn = true;
		_shouldSavePosition = false;
		OnValueChanged(true);
	}

	public override bool Subscribe()
	{
		if (base.Subscribe())
		{
			// Initialize runs here so the toggle dictionary is filled before listeners are added
			// to its toggles.
			Initialize();
			GlobalEventManager.Events.currencyChanged += OnCurrencyChanged;
			GlobalEventManager.Events.shopCardSelected += OnCardSelected;
			GlobalEventManager.Events.requestShopCategory +=
				OnShopCategoryRequest;
			GlobalEventManager.Events.itemPurchased += OnItemPurchased;
			AdsProvider.instance.onVideoRewarded += OnVideoRewarded;
			GlobalEventManager.Events.rewardClaimed += OnRewardClaimed;
			GlobalEventManager.Events.restorePurchasesCompleted +=
				OnRestorePurchasesCompleted;
			// All toggles share one handler, which itself works out which toggle is on.
			foreach (var item in toggles)
			{
				item.Value.onValueChanged.AddListener(OnValueChanged);
			}
			buttonClose.onClick.AddListener(Close);
			return true;
		}
		return false;
	}

	public override bool Unsubscribe()
	{
		if (base.Unsubscribe())
		{
			// Each handler added in Subscribe is removed here. Without this, a second Subscribe
			// would make each event run its handler twice.
			GlobalEventManager.Events.currencyChanged -= OnCurrencyChanged;
			GlobalEventManager.Events.shopCardSelected -= OnCardSelected;
			GlobalEventManager.Events.requestShopCategory -=
				OnShopCategoryRequest;
			GlobalEventManager.Events.itemPurchased -= OnItemPurchased;
			AdsProvider.instance.onVideoRewarded -= OnVideoRewarded;
			GlobalEventManager.Events.rewardClaimed -= OnRewardClaimed;
			GlobalEventManager.Events.restorePurchasesCompleted -=
				OnRestorePurchasesCompleted;
			foreach (var item in toggles)
			{
				item.Value.onValueChanged.RemoveAllListeners();
			}
			buttonClose.onClick.RemoveAllListeners();

			return true;
		}
		return false;
	}

	public override void Close()
	{
		base.Close();
	}

	public override void Open()
	{
		// Subscribe runs before the base opening, so handlers and toggle listeners are in place
		// once the panel is shown.
		Subscribe();
		base.Open();
	}

	public void RestorePurchases()
	{
		// A blocking dialog covers the wait; OnRestorePurchasesCompleted shows the result message
		// later.
		GlobalEventManager.Events.requestDialog(
			"Restoring Purchases...",
			DialogView.Type.Block,
			null);
		InAppPurchaser.RestorePurchases();
	}

	private void OnRestorePurchasesCompleted(string message)
	{
		// Save
		PersistantData.Data.Save();
		// Refresh
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Gold);
		GlobalEventManager.Events.requestDialog(message, DialogView.Type.Confirm, null);
	}

	private void OnCardSelected(ShopItemDefinition card)
	{
		// Opening first makes sure listeners are subscribed before FocusCard changes toggles.
		Open();
		FocusCard(card);
	}

	private void OnCurrencyChanged(CurrencyType type, int amount)
	{
		if (type == CurrencyType.Soft)
		{
			currencyCount.text = PersistantData.Data.gold.ToString();
		}
		else if (type == CurrencyType.Hard)
		{
			hardCurrencyCount.text = PersistantData.Data.gems.ToString();
		}
	}

	public void OnValueChanged(bool value)
	{
		// detect which value has changed
		scrollList.movementType =
			ScrollRect.MovementType.Clamped; // Instantly clamp while we're generating content

		// Every toggle in the group calls this on each change. The one switched off passes false
		// and is ignored, so only the switch-on rebuilds. When no toggle is on, categ stays None.
		if (value)
		{
			ShopCategory categ = ShopCategory.None;
			foreach (var t in toggles)
			{
				if (t.Value.isOn)
				{
					categ = t.Key;
					break;
				}
			}
			SwitchToCategory(categ);
		}
	}

	private void OnItemPurchased(ShopItemDefinition item)
	{
		// Rebuilds only when the panel is visible and the purchased item's category is the one
		// showing, so the shown cards reflect the purchase.
		if (gameObject.activeInHierarchy && toggles[item.category].isOn)
		{
			OnShopCategoryRequest(item.category);
		}
	}

	private void OnVideoRewarded()
	{
		// do nothing because we will graba the reward later on
	}

	private void OnRewardClaimed(IRewardable rewardable)
	{
		if (gameObject.activeInHierarchy)
		{
			_savedScrollPosition = scrollList.horizontalNormalizedPosition;
			_shouldSavePosition = toggles[_requestedShopCategory].isOn;
			OnValueChanged(true);
		}
	}

	private void SnapToBegining()
	{
		scrollList.StopMovement();
		scrollList.horizontalNormalizedPosition = 0f;
	}

	private void ClearContent()
	{
		// Card-adding and tween coroutines on this component are stopped first, so cards from a
		// previous category stop arriving once the content is cleared.
		StopAllCoroutines();
		content.ClearChildren();
	}

	private void SetCategoryTitle(string info)
	{
		categoryInfo.text = info;
	}

	public void FocusCard(ShopItemDefinition item)
	{
		// Cards are added by a coroutine over several frames, so AddShopCards looks the card up
		// once they all exist; a first Start shows this category too.
		_focusItem = item;
		_requestedShopCategory = item.category;
		// A toggle that is already on raises no event when set on again, so that case calls
		// OnValueChanged directly. Otherwise, turning the toggle on triggers the rebuild through
		// its listener.
		if (toggles[item.category].isOn)
		{
			OnValueChanged(true);
		}
		else
		{
			toggles[item.category].isOn = true;
		}
	}

	public void FocusElement(RectTransform element)
	{
		// Unrestricted lets the content move past the scroll bounds during the tween without the
		// ScrollRect pulling it back.
		scrollList.movementType = ScrollRect.MovementType.Unrestricted;
		// This stays the zero vector unless element is a direct child of content.
		_newContentAchoredPosition = new Vector2();

		if (element != null && element.parent != null &&
			element.parent == content)
		{
			// Puts the card's x at the middle of a 1024-unit width. For example, a card at local x
			// 800 gives content x = 512 - 800 = -288.
			float viewportWidth = 1024f;
			float requiredOffset = viewportWidth / 2f -
				(element.localPosition.x - 0);
			_startAP = content.anchoredPosition;
			_newContentAchoredPosition = content.anchoredPosition;
			_newContentAchoredPosition.x = requiredOffset;
		}

		StartCoroutine(TweenToSelectedCard());
	}

	private IEnumerator TweenToSelectedCard()
	{
		// Eases from _startAP to the target over tweenDuration. With 0.5 s, after 0.1 s the curve
		// is sampled at 1 - 0.4/0.5 = 0.2. LerpUnclamped lets a curve overshoot past 1.
		_tweenTimer = tweenDuration;
		while (_tweenTimer > 0)
		{
			_tweenTimer -= Time.smoothDeltaTime;
			float normalizedTime =
				tweenCurve.Evaluate(1f - _tweenTimer / tweenDuration);
			content.anchoredPosition =
				Vector2.LerpUnclamped(
					_startAP,
					_newContentAchoredPosition,
					normalizedTime);
			yield return null;
		}
		// The last frame can step the timer below zero, so at the end the position is set exactly
		// to the target.
		content.anchoredPosition = _newContentAchoredPosition;
	}

	private void OnShopCategoryRequest(ShopCategory requestedCategory)
	{
		// Open subscribes the panel. The category's toggle is forced on and OnValueChanged is
		// called as well, since a toggle that is already on raises no event.
		_requestedShopCategory = requestedCategory;
		Open();
		_savedScrollPosition = scrollList.horizontalNormalizedPosition;
		_shouldSavePosition = toggles[requestedCategory].isOn;
		toggles[requestedCategory].isOn = true;
		OnValueChanged(true);
	}

	private void SwitchToCategory(ShopCategory selectedCategoty)
	{
		scrollList.StopMovement();
		ClearContent();

		// Costumes come from saved data rather than from shop definitions, so they are built by
		// their own coroutine.
		if (selectedCategoty != ShopCategory.Costumes)
		{
			if (_list == null)
			{
				_list = new System.Collections.Generic.List<ShopItemDefinition>();
			}

			// TryGetValue replaces _list with the definitions' list for the category. A category
			// with no entry only logs a warning and leaves the content empty.
			if (Definitions.shop.categorizedItems.TryGetValue(selectedCategoty,
				out _list))
			{
				// remove the hard mode unlock if it is already unlocked
				if (selectedCategoty == ShopCategory.Gold &&
					PersistantData.Data.hardModeUnlocked)
				{
					ShopItemDefinition item = _list.Where(x =>
						x.id == "unlock_hard_mode").FirstOrDefault();
					_list.Remove(item);
				}

				StartCoroutine(AddShopCards());
			}
			else
			{
				Debug.LogWarningFormat(
					"Selected Category {0} does not have any items in it!",
					selectedCategoty.ToString());
			}
		}
		else
		{
			StartCoroutine(AddCostumeCards());
		}

		// The title is the enum name of the category.
		SetCategoryTitle(selectedCategoty.ToString());

		// Only the vertical position is reset; the horizontal one is left to scrolling and
		// focusing.
		Vector2 ap = content.anchoredPosition;
		ap.y = 0;
		content.anchoredPosition = ap;
	}

	private IEnumerator AddShopCards()
	{
		// Adds one card per item that passes CheckConditionsForItem, each followed by a 0.1 s
		// wait, so 10 available items take about a second. Items that fail add no wait.
		foreach (ShopItemDefinition item in _list)
		{
			if (Definitions.shop.CheckConditionsForItem(item))
			{
				ShopCard newCard =
					GameObject.Instantiate(cardPrefab);
				newCard.selfTransform.SetParent(content);
				newCard.selfTransform.localScale = Vector3.one;
				newCard.selfTransform.localPosition = Vector3.zero;
				newCard.Define(item);
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				Debug.LogFormat("{0}Item id: {1} is not available.", TAG,
					item.id);
			}
		}

		// The card asked for by FocusCard is focused only after every card exists, so its
		// position is final.
		if (_focusItem != null)
		{
			ShopCard[] cards = content.GetComponentsInChildren<ShopCard>();
			foreach (ShopCard card in cards)
			{
				if (card.id == _focusItem.id)
				{
					FocusElement(card.transform as RectTransform);
					break;
				}
			}
			_focusItem = null;
		}
	}

	/// <summary>
	/// Adds one card per saved costume, 0.1 s apart. The card matching selectedCostume is
	/// remembered and centered after the last card is added.
	/// </summary>
	private IEnumerator AddCostumeCards()
	{
		RectTransform costumeInUse = null;
		foreach (PersistantData.CostumeData item in
			PersistantData.Data.allCostumes)
		{
			CostumeCard newCard =
				GameObject.Instantiate(costumeCardPrefab);
			newCard.selfTransform.SetParent(content);
			newCard.selfTransform.localScale = Vector3.one;
			newCard.selfTransform.localPosition = Vector3.zero;
			newCard.AssignData(item);

			if (newCard.definition.id == PersistantData.Data.selectedCostume)
			{
				costumeInUse = newCard.selfTransform;
			}

			yield return new WaitForSeconds(0.1f);
		}

		if (costumeInUse != null)
		{
			FocusElement(costumeInUse);
		}
	}

	public override void ConstructAvailableStates()
	{
		// do nothing
	}
}
