/*
 * Runs the outfits screen. It reads the worn outfit and each outfit's bought state from
 * Persistence.vars, shows one of three tabbed costume sets, and labels each outfit's action button
 * as buy, dress, in use or locked. Outfit slots are walked as index -1 to 6: -1 remaps to the
 * special slot 16, and 0 to 6 stay as they are. Start must run first, because it caches the root
 * and localizes labels that later drawing reads; Show reloads state before each redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OutfitsDialog : MonoBehaviour 
{
	/// <summary>
	/// Slots 0 to 3 are normal outfits; HIDDEN_OUTFITS adds slots 4 to 6, which count as display
	/// outfits and show as locked until bought.
	/// </summary>
	private const int NORMAL_OUTFITS = 4;
	private const int HIDDEN_OUTFITS = 3;
	private const int DEFAULT_OUTFIT_INDEX = 0;
	private const int SPECIAL_OUTFITS = 1;
	/// <summary>
	/// With one special outfit, the enum value IronMaiden maps to slot 16 + 0 = 16, which is also
	/// where index -1 remaps.
	/// </summary>
	private const int SPECIAL_OUTFIT_INDEX = 16;
	private const int TABS = 3;
	private int _selectedTab = 0;
	private GameObject _outfitsRoot = null;
	private GameObject _subNavAchievements = null;
	private GameObject _subNavOutfits = null;
	private GameObject _subNavShop = null;
	/// <summary>
	/// Indexed by real slot, 0 to 16; it stays null until _LoadOutfitsAvailability runs.
	/// </summary>
	private List<OutfitStatus> _outfitStatus = null;
	private int _currentOutfit = 0;
	private Shop _shop = null;
	
	/// <summary>
	/// The order must match LabelEnum, because labels are picked by casting that enum to int; the
	/// keys are replaced in place by localized text.
	/// </summary>
	private string[] _buttonLabels = 
	{
		"BUY",
		"DRESS",
		"IN USE",
		"LOCKED"
	};
	
	private enum LabelEnum
	{
		Buy,
		Dress,
		InUse,
		Locked
	};
	
	private string[] _tabLabels =
	{
		"OUTFITS_0",
		"OUTFITS_1",
		"OUTFITS_2"
	};
	
	/// <summary>
	/// Available can be worn, Unavailable can be bought (Action opens the shop for it), and Locked
	/// allows neither.
	/// </summary>
	private enum OutfitStatus
	{
		Available,
		Unavailable,
		Locked
	}
	
	private enum SpecialOutfits
	{
		IronMaiden = 0
	}
	
	/// <summary>
	/// Show and Hide take this as an int; only 1 shows the sub-navigation buttons, and any other
	/// value hides them.
	/// </summary>
	public enum SubNavButtons
	{
		Hide = 0,
		Show = 1
	}
	
	void Start () 
	{
		// Must come first: the locale and label steps below use _outfitsRoot, which is set here.
		_InitSubNavButtons();
		
		_SetLocaleStrings();
		
		_LoadCurrentOutfit();
		_LoadOutfitsAvailability();
		
		// The shop is found by object name and may stay null; Action checks for this before
		// opening it.
		GameObject shop = GameObject.Find("Shop");
		if (shop)
		{
			_shop = shop.GetComponent<Shop>();
		}
	}
	
	/// <summary>
	/// Lazy, so ShowSubNavButtons and HideSubNavButtons also work if they are called before Start;
	/// the buttons are searched for from the root of the whole hierarchy.
	/// </summary>
	private void _InitSubNavButtons()
	{
		if (_outfitsRoot == null)
		{
			_outfitsRoot = gameObject;
		}
		
		if (_subNavAchievements == null)
		{
			_subNavAchievements = Utility.FindChildRecursively(_outfitsRoot.transform.root, "Button:Achievements").gameObject;
		}
		
		if (_subNavOutfits == null)
		{
			_subNavOutfits = Utility.FindChildRecursively(_outfitsRoot.transform.root, "Button:Outfits").gameObject;
		}
		
		if (_subNavShop == null)
		{
			_subNavShop = Utility.FindChildRecursively(_outfitsRoot.transform.root, "Button:Shop").gameObject;
		}
	}
	
	/// <summary>
	/// The keys are overwritten in place, so a second call would look up already-translated text as
	/// if it were a key.
	/// </summary>
	private void _SetLocaleStrings()
	{
		for (int index = 0; index < _buttonLabels.Length; index++)
		{
			_buttonLabels[index] = Locales.get(_buttonLabels[index]);
		}
		
		for (int index = 0; index < _tabLabels.Length; index++)
		{
			_tabLabels[index] = Locales.get(_tabLabels[index]);
		}
		
		_SetOutfitTabLabels();
		
		_UpdateMainCaption();
		
		_SetSpecialOutfitInfos();
	}
	
	private void _SetOutfitTabLabels()
	{
		GameObject tabs = _outfitsRoot.transform.FindChild("Tabs").gameObject;
	
		for (int index = 0; 
			 index < TABS; 
			 index++)
		{
			tabs.transform
				.Find("Button:Tab" + index + "/compensator/_mesh/_text").GetComponent<TextMesh>()
					.text = _tabLabels[index];
		}
	}
	
	private void _UpdateTabs()
	{
		// Only the selected tab's highlight and costume set stay active; the others are turned
		// off.
		GameObject tabs = _outfitsRoot.transform.FindChild("Tabs").gameObject;
		
		// TABS must stay equal to the number of CostumeSet children.
		for (int index = 0; index < TABS; index++)
		{
			tabs.transform
				.Find("Button:Tab" + index + "/tab").gameObject
					.SetActive((_selectedTab == index) ? true : false);
		
			_outfitsRoot.transform
				.Find("CostumeSet" + index).gameObject
					.SetActiveRecursively((_selectedTab == index) ? true : false);
		}
	}
	
	private void _SetSpecialOutfitInfos()
	{
		// Shows the persisted allStars count against 100 on the special outfit's info panel in the
		// first costume set.
		Transform t = _outfitsRoot.transform.Find("CostumeSet0/Outfit16/Info");
		(t.FindChild("amount").GetComponent<TextMesh>()).text = Persistence.vars["allStars"] + "/" + 100;
	}
	
	/// <summary>
	/// param is a tab index from 0 to 2; the tab returned by the relabel pass is ignored, so the
	/// selection stays at param.
	/// </summary>
	public void TabSelect (int param)
	{
		_selectedTab = param;
		
		_UpdateTabs();
		_UpdateMainCaption();
		_UpdateAllOutfitsInTab();
		
		_FindTabInFocusAndUpdateAllLabels();
	}
	
	private void _UpdateMainCaption()
	{
		_outfitsRoot.transform.FindChild("_caption").gameObject.GetComponent<TextMesh>().text = _tabLabels[_selectedTab];
	}
	
	public void Show (int showButtons)
	{
		Flurry.sharedFlurry.PostEvent("Outfits_Map_PressButton");
		_LoadCurrentOutfit();
		_LoadOutfitsAvailability();
		_Toggle(true, showButtons);
	}
	
	public void Hide (int showButtons)
	{
		_Toggle(false, showButtons);
	}
	
	public void ShowSubNavButtons()
	{
		_InitSubNavButtons();
		_subNavShop.SetActiveRecursively(true);
		_subNavAchievements.SetActiveRecursively(true);
		_subNavOutfits.SetActiveRecursively(true);
	}
	
	public void HideSubNavButtons()
	{
		_InitSubNavButtons();
		_subNavShop.SetActiveRecursively(false);
		_subNavAchievements.SetActiveRecursively(false);
		_subNavOutfits.SetActiveRecursively(false);
	}
	
	private void _LoadCurrentOutfit()
	{
		// The stored value is a real slot index, 0 to 16, not the -1 based button index.
		_currentOutfit = Persistence.vars["use_costume"];
	}
	
	private void _SaveCurrentOutfit()
	{
		Persistence.vars["use_costume"] = _currentOutfit;
	}
	
	private void _LoadOutfitsAvailability()
	{
		// 17 slots cover real indices 0 to 16; slots 7 to 15 are never visited below and stay
		// Unavailable.
		int outfitCount = 17;
		
		_outfitStatus = new List<OutfitStatus>(outfitCount);
		
		for (int index = 0; index < outfitCount; index++)
		{
			_outfitStatus.Add(OutfitStatus.Unavailable);
		}
		
		// Example: index -1 remaps to 16, and 0 to 6 are used unchanged.
		for (int index = -1; index < NORMAL_OUTFITS + HIDDEN_OUTFITS; index++)
		{
			int realIndex = _GetRemappedOutfitIndex(index);
			
			var isDefaultOutfit = realIndex == DEFAULT_OUTFIT_INDEX;
			var isAvailable = (Persistence.vars["bought_costume_" + realIndex] != 0);
			var isDisplay = realIndex > NORMAL_OUTFITS - 1;
			
			// Outfit 0 is always Available; a bought outfit is Available; an unbought display
			// outfit, slot 4 or above, is Locked; an unbought normal outfit stays Unavailable, so
			// it can be bought.
			if (index >= 0)
			{
				if (isDefaultOutfit || isAvailable)
				{
					_outfitStatus[realIndex] = OutfitStatus.Available;
				}
				else if(isDisplay)
				{
					_outfitStatus[realIndex] = OutfitStatus.Locked;
				}
				else
				{
					// outfit is normal but not yet bought
				}
			}
			else
			{
				// The unbought special outfit stays Unavailable; once bought it becomes Available,
				// or Locked while Shop.EnoughStarsForIronMaiden is false.
				if (realIndex == _GetSpecialOutfitIndex(SpecialOutfits.IronMaiden))
				{
					if (isAvailable)
					{
						_outfitStatus[realIndex] = OutfitStatus.Available;
						
						if (Shop.EnoughStarsForIronMaiden() == false)
						{
							_outfitStatus[realIndex] = OutfitStatus.Locked;
						}
					}
				}
			}
		}
	}
	
	private int _GetSpecialOutfitIndex (SpecialOutfits outfit)
	{
		return SPECIAL_OUTFIT_INDEX + (int)outfit;
	}
	
	private int _GetRemappedOutfitIndex (int index)
	{
		int remappedIndex = index;
		if (index < 0)
		{
			// Example: -1 gives 16 - (-1) - 1 = 16.
			remappedIndex = (SPECIAL_OUTFIT_INDEX) - index - SPECIAL_OUTFITS;
		}
	
		return remappedIndex;
	}
	
	private void _Toggle(bool show, int showButtons)
	{
		if (showButtons == (int)SubNavButtons.Show)
		{
			ShowSubNavButtons();	
		}
		else
		{
			HideSubNavButtons();
		}
	
		if (show == true)
		{
			_outfitsRoot.transform.FindChild("_caption").gameObject.SetActive(true);
			_outfitsRoot.transform.FindChild("Background").gameObject.SetActiveRecursively(true);
			_outfitsRoot.transform.FindChild("Button:Close").gameObject.SetActiveRecursively(true);
			_outfitsRoot.transform.FindChild("Tabs").gameObject.SetActiveRecursively(true);
			
			// A worn outfit that is no longer Available falls back to outfit 0 for display; this
			// fallback is not saved.
			_ValidateCurrentlySelectedOutfit();
			// Opens on the tab that holds the worn outfit, or on tab 0 if none does.
			_selectedTab = _FindTabInFocusAndUpdateAllLabels();
			
			_UpdateTabs();
			_UpdateMainCaption();
			_UpdateAllOutfitsInTab();
		}
		else
		{
			// The whole tree is deactivated, then only the root is reactivated, so this object
			// keeps running while all of its children are hidden.
			_outfitsRoot.SetActiveRecursively(false);
			_outfitsRoot.active = true;
		}

	}
	
	private void _ValidateCurrentlySelectedOutfit()
	{
		if (_IsOutfitAvailable(_currentOutfit) == false)
		{
			_currentOutfit	= DEFAULT_OUTFIT_INDEX;
		}
	}
	
	private bool _IsOutfitAvailable (int realOutfitIndex)
	{
		return (_outfitStatus[realOutfitIndex] == OutfitStatus.Available);
	}
	
	private bool _IsOutfitUnavailable (int realOutfitIndex)
	{
		return (_outfitStatus[realOutfitIndex] == OutfitStatus.Unavailable);
	}
	
	/// <summary>
	/// Only touches outfits that exist as children of the selected CostumeSet; slots without a
	/// matching child are skipped.
	/// </summary>
	private void _UpdateAllOutfitsInTab ()
	{
		Transform buttons = _outfitsRoot.transform;
		
		Transform t;
		
		for (int index = -1; index < NORMAL_OUTFITS + HIDDEN_OUTFITS; index++)
		{
			int outfitIndex = _GetRemappedOutfitIndex(index);
		
			t = buttons.FindChild("CostumeSet" + _selectedTab + "/" + "Outfit" + outfitIndex);
			
			if (t != null)
			{
				t.gameObject.SetActiveRecursively(true);
				
				t.FindChild("Button:Action").gameObject.SetActiveRecursively(true);
				// The Enabled overlay follows availability for normal slots 0 to 3 and is always
				// on for the others.
				if (outfitIndex < NORMAL_OUTFITS)
				{
					t.FindChild("Enabled").gameObject.active = _IsOutfitAvailable(outfitIndex);
				}
				else
				{
					t.FindChild("Enabled").gameObject.active = true;
				}
	
				
				// The Disabled overlay is set only for slots 1 to 3 and 16; for example, a special
				// outfit that is bought but Locked shows it.
				if (outfitIndex != DEFAULT_OUTFIT_INDEX)
				{
					if ((outfitIndex >= NORMAL_OUTFITS && outfitIndex < SPECIAL_OUTFIT_INDEX))
					{
					
					}
					else
					{
						t.FindChild("Disabled").gameObject.active = !_IsOutfitAvailable(outfitIndex);
					}
				}
			}
		}
	}
	
	public void KeepWindow()
	{
		Persistence.vars["outfits_window_kept"] = 1;
	}
	
	public void ResetWindow()
	{
		Persistence.vars["outfits_window_kept"] = 0; // outfits tab should always be the default window to open after war map
	}
	
	public void Action (int param)
	{
		// param uses the -1 to 6 button index; the remapped slot decides Available, Unavailable or
		// Locked.
		int remappedParam = _GetRemappedOutfitIndex(param);
		
		if (param != _currentOutfit)
		{
			// An Available outfit becomes the worn one, is relabeled as in use across all tabs,
			// and is saved.
			if (_IsOutfitAvailable(remappedParam))
			{	
				int oldOutfit = _currentOutfit;
				
				_currentOutfit = remappedParam;
				
				_FindTabInFocusAndUpdateAllLabels();
				
				_SaveCurrentOutfit();
			}
			else
			{
				// An Unavailable outfit keeps this window flagged, hides the dialog together with
				// its sub-navigation buttons, and opens the shop if one was found; a Locked outfit
				// does nothing.
				if (_IsOutfitUnavailable(remappedParam))
				{
					KeepWindow();
					Hide(0);
					
					if (_shop)
					{
						_shop.activate();
					}
				}
				else
				{
					// outfit is merely locked out
				}
			}
		}
		else
		{
			// we are trying to press "in use" button
		}
	}
	
	/// <summary>
	/// Relabels every outfit in every tab and returns the last tab that contains the worn outfit,
	/// or 0 if no tab does.
	/// </summary>
	private int _FindTabInFocusAndUpdateAllLabels()
	{
		string strLabel = string.Empty;
		int retTab = 0;
	
		for (int indexTab = 0; indexTab < TABS; indexTab++)
		{
			for (int index = -1; index < NORMAL_OUTFITS + HIDDEN_OUTFITS; index++)
			{
				int outfitIndex = _GetRemappedOutfitIndex(index);
		
				Transform buttons;
				buttons = _outfitsRoot.transform;
				
				Transform t = buttons.FindChild("CostumeSet" + indexTab + "/Outfit" + outfitIndex);
				if (t != null)
				{
					if (_currentOutfit != outfitIndex)
					{
						// The label follows the status: Available shows Dress, Unavailable shows
						// Buy, and Locked shows Locked.
						switch (_outfitStatus[outfitIndex])
						{
							case OutfitStatus.Available:
								strLabel = _buttonLabels[(int)LabelEnum.Dress];
								break;
							case OutfitStatus.Unavailable:
								strLabel = _buttonLabels[(int)LabelEnum.Buy];
								break;
							case OutfitStatus.Locked:
								strLabel = _buttonLabels[(int)LabelEnum.Locked];
								break;
						}
					}
					else
					{
						strLabel = _buttonLabels[(int)LabelEnum.InUse];
						retTab = indexTab;
					}
	
					t.Find("Button:Action/compensator/_mesh/_text").GetComponent<TextMesh>().text = strLabel;
				}
			}
		}
		return retTab;
	}
	
	public void ShowAchievements()
	{
	}
}
