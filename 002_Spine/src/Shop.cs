/*
 * Runs the in-game shop screen, which turns weapon definitions and shop item definitions into list
 * entries for the selected tab and applies purchases to the persisted variables. Changing
 * `current_tab`, calling `activate`, or completing a purchase all go through `update_items`, which
 * rebuilds or refreshes entries with `generate_items` and sets each entry's look from
 * `item_valid`. Gold-spending purchases are applied at once by `OMG_PURCHASE`. Real-money
 * purchases, video ads and restores are started through `AppStore` and finished in the
 * `IStoreListener` callbacks, which unblock the message dialog, save, and refresh the list.
 * `activate` and `deactivate` switch between this screen and the campaign screen, and `Start`
 * leaves the shop deactivated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Shop : MonoBehaviour, IStoreListener {
	/// <summary>
	/// Star total at which `EnoughStarsForIronMaiden` returns true; below it, `outfit_unlockable`
	/// items show as unavailable.
	/// </summary>
	public const int IRON_MAIDEN_STARS_REQUIREMENT = 100;
	public static Shop sharedShop { get; private set; }
	
	public ShopItem item_prefab;
	public HUDVList shop_list;
	public InterfaceText tabTitle;
	public Color activeColor, inactiveColor;
	public InterfaceText ammoTab, weaponsTab, specialTab, goldTab, outfitsTab;
	OutfitsDialog outfits;
	
	/// <summary>
	/// Seconds left before input is accepted again; `start_inactive_period` sets it after each
	/// purchase and `Update` counts it down, so it goes negative while idle.
	/// </summary>
	float inactive_for;
	const float INACTIVE_PERIOD = 0.32f;
	
	public GameObject[] dependent_hud_objects;
	
	/// <summary>
	/// The declared order matters: `item_valid` compares with `rv&gt;Validity.disabled`, which at
	/// that point means only `allowed` because `maxed` and `special` are excluded first.
	/// </summary>
	public enum Validity
	{ hidden, unavailable, disabled, allowed, maxed, special }
	
	string _current_tab = string.Empty;
	
	// Use this for initialization
	void Start () {
		// The static instance is set before anything else, so code reached from the calls below
		// can already use `sharedShop`.
		sharedShop = this;
		Persistence.select_profile ("DEFAULT");
		Definitions.make_sure_defs_are_loaded ();
		// Leaves the shop hidden at startup and shows the campaign screen; because `_current_tab`
		// is still empty, only `ResetWindow` runs on the outfits dialog.
		deactivate ();
		AchievementsManager.Init ();
		TutorialManager.main.Setup();
		SetAppStore();
		// A persisted flag of exactly 1 opens the platform achievements screen straight after
		// setup.
		if( Persistence.vars["goToAchievements"] == 1 )
		{
			ShowAchievementsScreen();
		}
		WinAnimation.CheckStarsCount();
	}
	
	public static bool EnoughStarsForIronMaiden()
	{
		return Persistence.vars["allStars"] >= IRON_MAIDEN_STARS_REQUIREMENT;
	}
	
	void OnDestroy()
	{
		sharedShop = null;
	}
	
	void SetAppStore()
	{
		// With no store instance, product IDs are never registered and no store callbacks reach
		// this class.
		if (AppStore.instance == null)
			return;
		
		foreach (ShopItemDefinition item in Definitions.all_shop_items)
		{
			// Only items in the gold or costume categories are real-money products, so only their
			// IDs are registered with the store before it is set up.
			if (in_filter(item) == "gold" || in_filter(item) == "outfits")
				AppStore.instance.AddProductId(item.id);
		}
		AppStore.instance.storeListener = this;
		AppStore.instance.SetupStore();
	}
	
	// Update is called once per frame
	void Update () {
		inactive_for -= Time.deltaTime;
	}
	
	public string current_tab
	{
		get
		{
			return _current_tab;
		}
		set
		{
			// Setting the same tab again does nothing, so callers that need a rebuild anyway (such
			// as `activate`) call `update_items` themselves.
			if(_current_tab==value) return;
			// The old label is recoloured before `_current_tab` changes; names not handled in
			// `set_tab_text_color` recolour no label.
			set_tab_text_color(_current_tab, inactiveColor);
			_current_tab = value;
			set_tab_text_color (_current_tab, activeColor);
			tabTitle.SetText(_current_tab);
			// Scroll offset is reset before the list is rebuilt for the new tab.
			shop_list.clear_offset();
			on_tab_changed();
		}
	}
	
	void set_tab_text_color(string tabName, Color color)
	{
		if (tabName == "ammo")
			ammoTab.change_text_color(color);
		else if (tabName == "weapons")
			weaponsTab.change_text_color(color);
		else if (tabName == "special")
			specialTab.change_text_color(color);
		else if (tabName == "gold")
			goldTab.change_text_color(color);
		else if (tabName == "outfits")
			outfitsTab.change_text_color(color);
	}
	
	void on_tab_changed()
	{
		update_items();
	}
	
	void generate_items()
	{
		if(current_tab=="weapons")
		{
			// make weapon upgrades
			foreach(WeaponDefinition wpn in Definitions.all_weapons)
			{
				// Persisted counters act as flags here: any value above zero means the weapon is
				// unlocked.
				int wpn_unlocked = Persistence.vars["WEAPON:"+wpn.id+":unlocked"];
				
				if(wpn_unlocked>0)
				{
					int wpn_level = Persistence.vars["WEAPON:"+wpn.id+":level"];
					int levelCount = wpn.levels.Length;
					
					// Levels index `wpn.levels`, so the last valid level is `levelCount-1`. For 3
					// levels at level 1, this makes `Upgrade:<id>:2` offering level 2.
					if (wpn_level < levelCount-1)
					{
						
						int next_level = wpn_level+1;
						
						ShopItem wi = generate_item("Upgrade:"+wpn.id+":"+next_level.ToString(),
							wpn.levels[next_level].upgrade_caption,
							wpn.levels[next_level].upgrade_description,
							wpn.levels[next_level].upgrade_cost,
							ShopItem.Kind.weapon_upgrade,
							wpn.id, next_level,
							wpn.shop_icon);
						
						wi.tab="weapons";
						
						wi.sound = wpn.reload_sound;
						// Falls back to the select sound when the weapon has no reload sound.
						if(wi.sound==string.Empty) wi.sound = wpn.select_sound;
					}
					
					// At level 2 of 3 the ID is `Upgrade:<id>:2` again, so `generate_item` finds
					// the element left by the last upgrade and turns it into a `weapon_max` entry
					// showing the current level's data.
					if(wpn_level==levelCount-1) // max weapon level
					{
						int next_level = wpn_level+1; // for IDs only
						
						ShopItem wi = generate_item("Upgrade:"+wpn.id+":"+wpn_level.ToString(),
							wpn.levels[wpn_level].upgrade_caption,
							wpn.levels[wpn_level].upgrade_description,
							wpn.levels[wpn_level].upgrade_cost,
							ShopItem.Kind.weapon_max,
							wpn.id, next_level,
							wpn.shop_icon);
						
						wi.tab="weapons";
						
						wi.sound = wpn.reload_sound;
						if(wi.sound==string.Empty) wi.sound = wpn.select_sound;
					}
					
					
				}
				else // making weapon unlocks
				{
					// Locked weapons get a single unlock entry with target level 0, priced from
					// the default level.
					ShopItem new_unlock = generate_item("Unlock:"+wpn.id,
						wpn.default_level.upgrade_caption,
						wpn.default_level.upgrade_description,
						wpn.default_level.upgrade_cost,
						ShopItem.Kind.weapon_unlock,
						wpn.id, 0,
						wpn.shop_icon);
					
					new_unlock.tab="weapons";
				}
			}
		}
		
		// for other effects!
		int cost = 0;
		// Every shop definition that passes its conditions and maps to the current tab becomes an
		// entry; the first content's target and value become the entry's target identity and
		// level.
		foreach(ShopItemDefinition sid in Definitions.all_shop_items)
		{
			bool conditions_ok = Definitions.shop.CheckConditionsForItem(sid);
			if(conditions_ok==false) continue;
			
			bool purchase_ok = (in_filter(sid)==current_tab);
			// These two product IDs are also listed on the outfits tab, whatever category they map
			// to.
			if(purchase_ok==false && current_tab=="outfits" &&
					(sid.id == "velvenia.removeads" || sid.id == "velvenia.healthinsurance"))
				purchase_ok = true;
			if(purchase_ok)
			{
				//the ad watch cost
				cost = sid.cost;
				if(sid.id=="video_ad") {
					// The video ad price comes from the platform layer instead of the definition.
					cost = Platform.GetVideoCost();
				}
				
				ShopItem new_item = generate_item("Shopitem:"+sid.id,
						sid.title,
						sid.description,
						cost,
						effect_kind(sid),
						sid.itemContents[0].target, sid.itemContents[0].value, sid.icon);
				new_item.tab = current_tab;
				
				//for updating its state
				// (the current items' display conditions were checked above; they have no VariableConditions)
				new_item.creation_conditions = null;
				
				new_item.sound = sid.sound;
				// A bought non-consumable stands for the old disable conditions.
				if(sid.nonConsumable && PersistantData.Data.shop[sid.id] > 0)
				{
					new_item.make_disabled();
				}
					
				// Sort priority from the definition feeds `shop_list.resort()` at the end of
				// `update_items`.
				new_item.GetComponent<HUDListComponent>().my_sort_weight = sid.sort_prio;
			}
		}
	}
	
	void update_items()
	{
		// Entries are created or refreshed first, then every entry in the list, including ones
		// left from another tab, is given a state.
		generate_items();
		foreach(ShopItem itm in items_in_list)
		{
			Validity validity = item_valid(itm);
				
			// An entry whose tab differs from the current one is always treated as hidden and
			// taken out of the list.
			if(itm.tab!=current_tab) validity = Validity.hidden;
			
			if(validity==Validity.allowed)
			{
				itm.make_enabled();
			}
			else if(validity==Validity.disabled)
			{
				itm.make_disabled();
			}
			else if(validity==Validity.hidden)
			{
				// it already exists in the list? wtf?
				itm.make_disabled();
				// Hidden entries are removed from the list here but not destroyed; only
				// `destroy_items` destroys the game objects.
				shop_list.dispose_of_child(get_item_component(itm));
			}
			else if(validity==Validity.maxed)
			{
				itm.make_maxed();
			}
			else if(validity==Validity.unavailable)
			{
				itm.make_unavailable();
			}
		}
		
		shop_list.resort();
	}
	
	ShopItem[] items_in_list
	{
		get
		{
			// Collects only list children that carry a `ShopItem` component; other list elements
			// are skipped.
			List<ShopItem> rv = new List<ShopItem>();
			foreach(var item in shop_list.all_items)
			{
				var sitem = item.GetComponent<ShopItem>();
				if(sitem) rv.Add(sitem);
			}
			return rv.ToArray();
		}
	}
	
	HUDContainable get_item_component(ShopItem existing_item)
	{
		return existing_item.GetComponent<HUDContainable>();
	}
	
	ShopItem generate_item(string id, string title, string description, int gold_cost,
		ShopItem.Kind kind, string target_identity="", int target_level=0, string icon_id="")
	{
		ShopItem output = null;
		// Elements are keyed by ID, so calling this again with the same ID updates the existing
		// entry instead of adding a duplicate.
		HUDContainable hud_holder = shop_list.find_child(id);
		if(hud_holder)
			output = hud_holder.GetComponent<ShopItem>();
		if(output==null)
			output = shop_list.instantiate_element(item_prefab.GetComponent<HUDListComponent>(), id).GetComponent<ShopItem>();
		output.target_identity=target_identity;
		output.target_level=target_level;
		output.kind = kind;
		output.gold_cost = gold_cost;
		output.description = description;
		output.title = title;
		
		if(icon_id.Length>0)
		{
			output.icon_texture = ResourceManager.get_resource(icon_id) as Texture2D;
			// A separate disabled icon, named with a `_disabled` suffix, is loaded only for kinds
			// other than real-money, like, outfit, video-ad and remove-ads entries.
			if(kind!=ShopItem.Kind.gold && kind!=ShopItem.Kind.fblike && kind!=ShopItem.Kind.outfit &&
					kind!=ShopItem.Kind.videoad && kind!=ShopItem.Kind.remove_ads)
				output.icon_texture_disabled = ResourceManager.get_resource(icon_id+"_disabled") as Texture2D;
		}

		// `construct` runs after every field is assigned, so the entry builds from the final
		// values.
		output.construct();
		
		return output;
	}
	
	void SetOutfitsDialog()
	{
		// The outfits dialog is found by object name once and cached; later calls reuse it.
		if( this.outfits == null ) {
			GameObject dialog = GameObject.Find( "Outfits" );
			if( dialog ) {
				this.outfits = dialog.GetComponent<OutfitsDialog>();
			}
		}
	}
	
	public void activate()
	{
		(transform.Find("Backdrop")).gameObject.SetActiveRecursively(true);
		foreach(GameObject obj in dependent_hud_objects)
		{
			obj.SetActiveRecursively(true);
		}
		
		SetOutfitsDialog();
		// With `outfits_window_kept` set to 1, the shop opens on the outfits tab and hides the
		// outfits dialog; otherwise it only hides the dialog's sub-navigation buttons.
		if( Persistence.vars["outfits_window_kept"] == 1 ) {
			current_tab = "outfits";
			this.outfits.Hide(0);
		} else {
			this.outfits.HideSubNavButtons();			
		}
		// The tab survives `deactivate`, so "ammo" is the default only on the first activation.
		if(current_tab==string.Empty) current_tab = "ammo";
		
		// Needed even when the tab did not change, because `deactivate` destroyed every entry and
		// the setter skips unchanged values.
		update_items();
		
		shop_list.visible = true;
		foreach(HUDContainable item in shop_list.all_items)
		{
			item.visible = true;
		}
		collider.enabled = true;			
		CampaignScreen.instance.Hide();
		
		// Runs after the shop is visible and the campaign screen is hidden.
		TutorialManager.main.ShowPowerUpReminder();
	}
	
	public void deactivate()
	{
		(transform.Find("Backdrop")).gameObject.SetActiveRecursively(false);
		foreach(GameObject obj in dependent_hud_objects)
		{
			obj.SetActiveRecursively(false);
		}

		SetOutfitsDialog();
		// An empty tab means the shop was never activated, so the outfits dialog is left as it is
		// apart from `ResetWindow`.
		if( this.current_tab.Length > 0 ) {
			if( Persistence.vars["outfits_window_kept"] == 1 ) {
				this.outfits.Show(0);
			} else {
				this.outfits.ShowSubNavButtons();			
			}
		}
		this.outfits.ResetWindow();
				
		// Entries are destroyed on every close and rebuilt on the next `activate`.
		destroy_items();
		
		shop_list.visible = false;
		foreach(HUDContainable item in shop_list.all_items)
		{
			item.visible = false;
		}
		collider.enabled = false;
		CampaignScreen.instance.Show();
	}
	
	void destroy_items()
	{
		HUDContainable[] lst = shop_list.all_items;
		foreach(var item in lst)
		{
			shop_list.dispose_of_child(item);
			Destroy(item.gameObject);
		}
	}
	
	public Validity item_valid(ShopItem item)
	{
		Validity rv = Validity.allowed;
		
		// first, check creation conditions
		// if they were met at creation time, we will remove this item if they are no longer true
		if(item.creation_conditions!=null)
		{
			if(Persistence.check_conditions(item.creation_conditions)==false)
			{
				return Validity.hidden;
			}
		}
		
		//do we have them?
		if(item.disable_conditions!=null)
		{
			if(Persistence.check_conditions(item.disable_conditions))
				rv = Validity.disabled;
		}
		
		switch(item.kind)
		{
		case ShopItem.Kind.powerup_unlock:
			{
				// Power-up unlocks count as maxed once their persisted unlock flag is above zero.
				if(Persistence.vars["POWER:"+item.target_identity+":unlocked"]>0) 
				{
					rv = Validity.maxed;
				}
			}
			break;
		case ShopItem.Kind.weapon_unlock:
			{
				if(Persistence.vars["WEAPON:"+item.target_identity+":unlocked"]>0) 
				{
					rv = Validity.hidden; // already unlocked, remove it from the store plz
				}
			}
			break;
		case ShopItem.Kind.weapon_upgrade:
			{
				// The hidden check below runs second, so when both hold, the level check decides.
				if(Persistence.vars["WEAPON:"+item.target_identity+":level"]>=Definitions.weapon(item.target_identity).levels.Length) 
				{
					rv = Validity.maxed;
				}
				// Once the stored level reaches the entry's target level, the upgrade is done and
				// the entry is removed.
				if(Persistence.vars["WEAPON:"+item.target_identity+":level"]>=item.target_level) 
				{
					rv = Validity.hidden; // already unlocked, remove it from the store plz
				}
			}
			break;
		case ShopItem.Kind.weapon_max:
			{
				rv = Validity.maxed;
			}
			break;
		case ShopItem.Kind.ammo_pack:
			{
				if(Persistence.vars["WEAPON:"+item.target_identity+":unlocked"]==0)
				{
					rv = Validity.unavailable; // can't buy ammo without unlocking the weapon lol!
				}
				else
				{
					// Asking for one round is enough to learn whether the weapon's ammo is already
					// at its limit.
					if(can_purchase_how_much_ammo(item.target_identity, 1)<1)
					{
						rv = Validity.disabled;
					}
				}
			}
			break;
		case ShopItem.Kind.gold:
			{
				// Real-money entries show the store's localized price and return `special`, which
				// skips the gold check and ends as `allowed`.
				item.gold_text.SetText(AppStore.instance.GetLocalizedPriceForItem(item.target_identity));
				rv = Validity.special;
			}
			break;
		case ShopItem.Kind.outfit:
			{
				if (Persistence.vars[item.target_identity] != 0)
					rv = Validity.hidden;
				else
				{
					item.gold_text.SetText(AppStore.instance.GetLocalizedPriceForItem(item.target_identity));
					rv = Validity.special;
				}
			}
			break;
		case ShopItem.Kind.outfit_unlockable:
			{
				if(Persistence.vars[item.target_identity] != 0)
					rv = Validity.hidden;
				else if(!EnoughStarsForIronMaiden())
					rv = Validity.unavailable;
			}
			break;
		case ShopItem.Kind.fblike:
			{
				rv = Validity.allowed;
			}
			break;
		case ShopItem.Kind.videoad:
			{
				rv = Validity.special;
			}
			break;
		case ShopItem.Kind.remove_ads:
			{
				if (!GameDefinitions.AdsAllowed())
					rv = Validity.hidden;
				else 
				{
					item.gold_text.SetText(AppStore.instance.GetLocalizedPriceForItem(item.target_identity));
					rv = Validity.special;
				}
			}
			break;
		}
		
		// price checks
		//if its maxed - we're done already 
		//if we cant buy it, its disabled
		if(rv!=Validity.maxed && rv!= Validity.unavailable &&
			rv!=Validity.special &&
			(Persistence.vars["gold"]<item.gold_cost) && rv>Validity.disabled)
		{
			rv = Validity.disabled;
		}
		
		if(rv==Validity.special) rv = Validity.allowed;
		
		return rv;
	}
	
	void unlock_weapon(string identity)
	{
		// The unlock flag is set before the event is posted, so listeners already see the weapon
		// as unlocked; starting ammo comes from the definition.
		Persistence.vars["WEAPON:"+identity+":unlocked"]=1;
		EventManager.PostEvent(EventManager.EType.WEAPON_UNLOCKED,identity);
		Persistence.vars["WEAPON:"+identity+":ammo"] = Definitions.weapon(identity).starting_ammo;
	}
	
	void upgrade_weapon(string identity)
	{
		var Id = "WEAPON:"+identity+":level";
		
		int current_level = Persistence.vars[Id];
		
		Persistence.vars[Id] = current_level+1;
		
		EventManager.PostEvent(EventManager.EType.WEAPON_UPGRADED,identity);
		
		// The maxed event fires when the new level is the last index. With 4 levels, going from 2
		// to 3 posts it.
		if(current_level+1 == Definitions.weapon(identity).levels.Length - 1)
			EventManager.PostEvent(EventManager.EType.WEAPON_MAXED,identity);
	}
	
	void unlock_power(string identity)
	{
		Persistence.vars["POWER:"+identity+":unlocked"]=1;
		EventManager.PostEvent(EventManager.EType.POWER_UNLOCKED,identity);
	}
	
	/// <summary>
	/// Applies a purchase at once, then takes `real_gold_cost` from gold, refreshes the entries,
	/// starts the input pause and saves.
	/// </summary>
	public void OMG_PURCHASE(ShopItem.Kind kind, int gold_cost, string target_identity, int target_level)
	{
		int real_gold_cost = gold_cost;
		switch(kind)
		{
		case ShopItem.Kind.weapon_upgrade:
			upgrade_weapon(target_identity);
			Flurry.sharedFlurry.PostEvent("Upgrade_Weapon_"+target_identity);
			break;

		case ShopItem.Kind.weapon_unlock:
			unlock_weapon(target_identity);
			Flurry.sharedFlurry.PostEvent("Unlock_Weapon_"+target_identity);
			break;

		case ShopItem.Kind.ammo_pack:
			{
				// For ammo packs, `target_level` carries the pack size taken from the definition's
				// first content value.
				int ammo_in_pack = target_level; // hackish
				int ammo_to_buy = can_purchase_how_much_ammo(target_identity, ammo_in_pack);
				if(ammo_to_buy>0)
				{
					// The price scales down to the ammo actually bought. A 10-round pack costing
					// 30 with room for 5 rounds charges 30*5/10 = 15.
					real_gold_cost = gold_cost*ammo_to_buy/ammo_in_pack;
				}
				else { real_gold_cost = 0; }
				Persistence.vars["WEAPON:"+target_identity+":ammo"]+=ammo_to_buy;
			}
			break;

		case ShopItem.Kind.powerup_unlock:
			Flurry.sharedFlurry.PostEvent("Unlock_PowerUp_"+target_identity);
			unlock_power(target_identity);
			break;
		
		case ShopItem.Kind.gold:
			// Store-backed kinds only start the purchase here; the result is applied later in
			// `PurchaseSucces` or `GoldReceived`.
			start_buying_ingame_gold(target_identity);
			break;
		case ShopItem.Kind.outfit:
			start_buying_ingame_gold(target_identity);
			break;
		case ShopItem.Kind.remove_ads:
			start_buying_ingame_gold(target_identity);
			break;
		case ShopItem.Kind.outfit_unlockable:
			unlock_outfit(target_identity);
			break;
		case ShopItem.Kind.videoad:
			// Watching a video ad never charges gold, whatever its listed cost.
			real_gold_cost = 0;
			start_buying_ingame_gold(target_identity);
			break;
		case ShopItem.Kind.fblike:
			// The dialog shows the negated cost, and the subtraction below takes the same cost
			// from gold. For a cost of -50, the message shows 50 and gold rises by 50.
			like_us_fb(target_identity, -real_gold_cost);
			break;
		case ShopItem.Kind.none:
		default:
			break;
		}
		
		Persistence.vars["gold"]-=real_gold_cost;
		
		update_items();
		
		// Blocks input for `INACTIVE_PERIOD` seconds through `can_receive_input`.
		start_inactive_period();
		
		// save
		Persistence.serialize_now();
	}
	
	void unlock_outfit(string target_identity)
	{
		ShopItemDefinition def = GetShopItemDef(target_identity);
		// The first content's value is the costume number used in the `bought_costume_` flag.
		int costume = def.itemContents[0].value;
		
		Persistence.vars[target_identity] = 1;
		Persistence.vars["bought_costume_"+costume] = 1;
		
		var outfit_name = def.title + "_bought";
		
		// Unlocking an outfit this way also sets `healthAdd` to 300.
		Persistence.vars["healthAdd"] = 300;
		// The message uses the localized text keyed by the definition title plus `_bought`.
		JaneMessageDialog.sharedDialog.SetText(Locales.get("STORE_YOU_BOUGHT_OUTFIT").Replace("#X", Locales.get(outfit_name)));
		
	}
	
	void start_buying_ingame_gold(string identity)
	{
		// This identity plays a video ad instead of starting a store purchase.
		if(identity=="adcolony")
		{
			Platform.ShowVideoAd();
			return;
		}

		JaneMessageDialog.sharedDialog.SetText(Locales.get("STORE_CONNECTING_TO_GOOGLE_PLAY"));
		// The dialog stays blocked until a store callback calls `Unblock` or the block runs out.
		JaneMessageDialog.sharedDialog.BlockFor(25);
		AppStore.instance.Buy(identity);
	}
	
	void restore()
	{
		JaneMessageDialog.sharedDialog.SetText(Locales.get("STORE_START_RESTORING"));
		JaneMessageDialog.sharedDialog.BlockFor(35);
		AppStore.instance.RestorePurchases();
	}
	
	void like_us_fb(string identity, int gold)
	{
		Flurry.sharedFlurry.PostEvent("FBlike_PressButton");
		
		Persistence.vars["fb_like"] = 1;
		// The identity must hold at least two parts split by '|', and they are passed to
		// `Platform.OpenFacebook` in reverse order.
		var arr = identity.Split('|');
		Platform.OpenFacebook(arr[1], arr[0]);
		var msg = Locales.get("YOU_WON_GOLD");
		JaneMessageDialog.sharedDialog.SetText(msg.Replace("#X",gold.ToString()));
		
	}
	
	/// <summary>
	/// Returns -1 for a locked weapon, 0 when ammo is at or above the limit, and otherwise the
	/// smaller of `max_amount` and the free room. With a limit of 100, 95 held and a request of 10,
	/// it returns 5.
	/// </summary>
	int can_purchase_how_much_ammo(string weapon_id, int max_amount)
	{
		string ammo_var_id = "WEAPON:"+weapon_id+":ammo";
		if(Persistence.vars["WEAPON:"+weapon_id+":unlocked"]==0) return -1;

		WeaponDefinition wpn = Definitions.weapon(weapon_id);
		int wpn_level = Persistence.vars ["WEAPON:"+weapon_id+":level"];
		// The stored level is clamped into the levels array, so an out-of-range value still reads
		// a valid level's limit.
		WeaponDefinition.WLevel wpn_data = wpn.levels [Mathf.Clamp(wpn_level, 0, wpn.levels.Length-1)];
		int ammo_limit = wpn_data.max_ammo;
		int ammo_has = Persistence.vars[ammo_var_id];
		int ammo_diff = ammo_limit - ammo_has;
		if(ammo_diff<=0) return 0; // no ammo needed!
		int can_buy = max_amount;
		if(ammo_diff<max_amount) can_buy = ammo_diff;
		return can_buy;
	}
	
	void start_inactive_period()
	{
		inactive_for = INACTIVE_PERIOD;
	}
	
	public bool can_receive_input
	{
		get
		{
			return inactive_for<=0;
		}
	}
	
	ShopItemDefinition GetShopItemDef(string itemid)
	{
		// A linear search that returns the first definition with a matching ID, or null when none
		// matches.
		ShopItemDefinition res = null;
		foreach(ShopItemDefinition sid in Definitions.all_shop_items)
		{
			if(sid.id==itemid)
			{
				res = sid;
				break;
			}
		}
		return res;
	}
	//Интерфейс IStoreListener
	public void GoldReceived( int gold )
	{
		JaneMessageDialog.sharedDialog.Unblock();
		// Gold is saved before the message is shown.
		Persistence.vars["gold"] += gold;
		// save
		Persistence.serialize_now();
		string msg = Locales.get("YOU_WON_GOLD");
		JaneMessageDialog.sharedDialog.SetText(msg.Replace("#X",gold.ToString()));
	}
	public void ErrorOccured( AppStore.Message errorKey )
	{
		JaneMessageDialog.sharedDialog.Unblock();
	}
	public void PurchaseSucces( string itemId, bool restored, bool restoringAll )
	{
		// Analytics are posted for any item ID, even when no definition matches.
		ShopItemDefinition def = GetShopItemDef(itemId);
		if (restored)
			Flurry.sharedFlurry.PostEvent("Purchase_Restored_"+itemId);
		else
			Flurry.sharedFlurry.PostEvent("Purchase_Completed_"+itemId);			
		if (def != null)
		{
			// Any purchase with a known definition calls `GameDefinitions.RemoveAds`, not only the
			// remove-ads product.
			GameDefinitions.RemoveAds();
			if (itemId == "velvenia.healthinsurance")
			{
				// Gold and the costume flag are granted only while the product's own flag is 0, so
				// a later restore does not grant them again.
				if (Persistence.vars[itemId] == 0)
				{
					Persistence.vars[itemId] = 1;
					int gold = def.itemContents[0].value;
					Persistence.vars["gold"] += gold;
					Persistence.vars["bought_costume_1"] = 1;
					string msg = Locales.get( "STORE_YOU_BOUGHT_Insurance" );
					// During a restore of all purchases, this message and the outfit and
					// remove-ads messages are skipped; the gold message below is always shown.
					if(!restoringAll)
					JaneMessageDialog.sharedDialog.SetText( msg.Replace( "#X", gold.ToString() ) );
				}
			}
			else if (itemId == "velvenia.removeads")
			{
				Persistence.vars[itemId] = 1;
				int gold = def.itemContents[0].value;
				string msg = Locales.get( "STORE_ADS_REMOVED" );
				if(!restoringAll)
				JaneMessageDialog.sharedDialog.SetText( msg.Replace( "#X", gold.ToString() ) );
			}
			else if (in_filter(def) == "gold")
			{
				int gold = def.itemContents[0].value;
				Persistence.vars[ "gold" ] += gold;
				string msg = Locales.get( "STORE_YOU_BOUGHT_COINS" );
				JaneMessageDialog.sharedDialog.SetText( msg.Replace( "#X", gold.ToString() ) );
			}
			else if (in_filter(def) == "outfits")
			{
				int costume = def.itemContents[0].value;
				Persistence.vars[ itemId ] = 1;
				Persistence.vars["bought_costume_"+costume] = 1;
				string outfit_name = def.title + "_bought";
				if(!restoringAll)
				JaneMessageDialog.sharedDialog.SetText( Locales.get( "STORE_YOU_BOUGHT_OUTFIT" ).Replace( "#X", Locales.get( outfit_name ) ) );
			}
			
		}
		// Saves even when the ID matched no definition, then rebuilds the current tab so entries
		// show their new state.
		Persistence.serialize_now();
		
		JaneMessageDialog.sharedDialog.Unblock();
		
		on_tab_changed();
	}
	
	public void PurchaseFailed( string itemId,  string error )
	{
		// The error text is shown only while the shop list is visible; the dialog is unblocked
		// either way.
		if(shop_list.visible)
		JaneMessageDialog.sharedDialog.SetText(error);
		
		JaneMessageDialog.sharedDialog.Unblock();
	}
	public void RestoreFinished( string error )
	{
		// An empty error string means the restore succeeded.
		if (error.Length == 0)
			JaneMessageDialog.sharedDialog.SetText(Locales.get("STORE_RESTORE_SUCCESS"));
		else
		{
			string msg = Locales.get("STORE_RESTORE_FAIL");
			JaneMessageDialog.sharedDialog.SetText(msg.Replace("#X",error));
		}
		JaneMessageDialog.sharedDialog.Unblock();
	}
	public void ProductListAcquired( List<AppStore.StoreItem> items )
	{
		// Shows the store's price text on every entry whose target identity equals a store product
		// ID.
		foreach (var item in items_in_list)
			foreach (var storeItem in items)
				if (storeItem.id == item.target_identity)
					item.gold_text.SetText(storeItem.price);
				
	}
	public void StatusReport( AppStore.Message status )
	{
		// Unblocks even when the shop is hidden; status messages are shown only while it is
		// visible.
		JaneMessageDialog.sharedDialog.Unblock();
		if (!this.shop_list.visible)
			return;
		if (status == AppStore.Message.NOT_INITIALIZED)
		{
			JaneMessageDialog.sharedDialog.SetText(Locales.get("STORE_INITIALIZING"));
		}
		else if (status == AppStore.Message.NO_INTERNET)
		{
			JaneMessageDialog.sharedDialog.SetText(Locales.get("STORE_NO_INTERNET"));
		}
		else if (status == AppStore.Message.NO_ITEM)
		{
			JaneMessageDialog.sharedDialog.SetText(Locales.get("STORE_NO_ITEM"));
		}
	}
	
	private void ShowAchievementsScreen()
	{
		Flurry.sharedFlurry.PostEvent("Achivments_Map_PressButton");
		Platform.DisplayAchievements();
	}
	
	/// <summary>
	/// The old tab of a current item: its category under the tab names this screen uses.
	/// </summary>
	static string in_filter(ShopItemDefinition sid)
	{
		switch (sid.category)
		{
		case ShopCategory.Ammo: return "ammo";
		case ShopCategory.Weapons: return "weapons";
		case ShopCategory.Powers: return "special";
		case ShopCategory.Gold: return "gold";
		case ShopCategory.Costumes: return "outfits";
		// Categories not listed here give an empty string, which matches none of the tab names
		// this class sets.
		default: return string.Empty;
		}
	}
	
	/// <summary>
	/// The old item kind of a current item's first content.
	/// </summary>
	static ShopItem.Kind effect_kind(ShopItemDefinition sid)
	{
		// Reads only the first content, so later contents never affect the entry's kind; actions
		// not listed give `Kind.none`, which `OMG_PURCHASE` ignores.
		switch (sid.itemContents[0].action)
		{
		case ShopItemDefinition.ItemContent.Action.GIVE_AMMO: return ShopItem.Kind.ammo_pack;
		case ShopItemDefinition.ItemContent.Action.UNLOCK_WEAPON: return ShopItem.Kind.weapon_unlock;
		case ShopItemDefinition.ItemContent.Action.UPGRADE_WEAPON: return ShopItem.Kind.weapon_upgrade;
		case ShopItemDefinition.ItemContent.Action.UNLOCK_POWER: return ShopItem.Kind.powerup_unlock;
		case ShopItemDefinition.ItemContent.Action.GIVE_GOLD: return ShopItem.Kind.gold;
		case ShopItemDefinition.ItemContent.Action.UNLOCK_COSTUME: return ShopItem.Kind.outfit;
		case ShopItemDefinition.ItemContent.Action.FB_LIKE: return ShopItem.Kind.fblike;
		case ShopItemDefinition.ItemContent.Action.REMOVE_ADS: return ShopItem.Kind.remove_ads;
		default: return ShopItem.Kind.none;
		}
	}
}
