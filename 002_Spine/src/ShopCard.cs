/*
 * Presents one shop item. Define binds a ShopItemDefinition, and RefreshLabels fills in the name,
 * description, stats, level and price, and styles the buy button. The card's state comes from
 * ShopController.ResolveState and can be raised by an override returned from ResolveStats. Only an
 * Active card lets the buy click raise a purchase request. Button listeners are attached in Start
 * and removed in OnDestroy, and _isSubscribed stops them being added twice.
 */
using System;
using FyberPlugin;
using SolmeLin;
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class ShopCard : MonoBehaviour, ISubscribable {
	/// <summary>
	/// Locked (3) has the same bits as Active|Inactive, so the test state &amp; Inactive (3 &amp; 2
	/// = 2) also treats Locked cards as inactive.
	/// </summary>
	[Flags]
	public enum State{
		None = 0,
		Active = 1,
		Inactive = 2,
		Locked = 3
	}

	protected bool _isSubscribed = false;

	#region Members
	[Header( "Level" )]
	public Text 	itemLevel;			// Item Level Text Box
	public Image 	levelContainer;

	[Header( "Description" )]
	public Text 	itemName;			// Item Name Text Box
	[Header( "Description" )]
	public Text 	itemDescription;	// Item Description Text Box
	[Header( "Description" )]
	public Text 	itemStats;			// Item Stats Text Box
	public Button 	selector;

	[Header( "Buy" )]
	public Button 	buttonBuy;			// Purchase Button
	public Text 	labelBuy;			// Cost label for the Item
	public Image	iconCurrency;		// Currency Icon

	[Header("Misc")]
	private ShopItemDefinition 	_definition;	// The Definition bound to this view
	public State 				state = State.Active;

	public RectTransform 		selfTransform;

	public Image 				selfImage;
	#endregion

	#region Subscription


	public bool Subscribe(){
		if( !_isSubscribed ){
			buttonBuy.onClick.AddListener( OnBuyClicked );
			selector.onClick.AddListener( OnCardSelected );

			_isSubscribed = true;
			return true;
		}
		return false;
	}

	public bool Unsubscribe(){
		if( _isSubscribed ){
			// RemoveAllListeners also drops any listeners added to these buttons elsewhere.
			buttonBuy.onClick.RemoveAllListeners();
			selector.onClick.RemoveAllListeners();

			_isSubscribed = false;
			return true;
		}
		return false;
	}

	public bool isSubscribed{get{return _isSubscribed;}}

	protected virtual void OnDestroy(){
		Unsubscribe();
	}
	#endregion Subscription

	#region Public Interface

	public ShopItemDefinition definition{get{return _definition;}}

	/// <summary>
	/// Returns an empty string while no definition is bound.
	/// </summary>
	public string id{
		get {
			if( _definition != null ){
				return _definition.id;
			}
			return string.Empty;
		}
	}

	#endregion

	#region Event Handlers

	/// <summary>
	/// Replaces the inspector references with components on this same object. selector becomes null
	/// if the object has no Button.
	/// </summary>
	void Awake(){
		selfTransform = GetComponent<RectTransform>();
		selector = GetComponent<Button>();
		selfImage = GetComponent<Image>();
	}

	void Start(){
		Subscribe();
	}

	/// <summary>
	/// Defines the Visual Information of the Card
	/// </summary>
	/// <param name="definition"> The Shop Item Definition that the semantically defines the Shop Item visualization</param>
	public ShopCard Define( ShopItemDefinition definition ){
		_definition = definition;
		RefreshLabels();
		return this;
	}

	/// <summary>
	/// Updates the visual representation of teh card based on the Definition
	/// </summary>
	void RefreshLabels(){
		if( _definition == null ) return;
		state = ShopController.ResolveState( _definition );
		State stateOverride = State.None;
		if( icon ){
			icon.sprite = UIResourceManager.Resources.shopItems[ _definition.icon ];
		}
		if( itemStats ){
			itemStats.text = ShopController.ResolveStats( _definition, out stateOverride );
		}
		// Keeps the higher of the two enum values. For example, ResolveState Active (1) with
		// override Inactive (2) gives Inactive, while an override of None (0) leaves Active.
		state = (State)Mathf.Max( (int)state, (int)stateOverride );
		
		if( itemName ){
			itemName.text = Locales.get( _definition.title );
		}

		if( itemDescription ){
			itemDescription.text = Locales.get( _definition.description );
		}

		// Weapons and powers read the first itemContents entry. Its value is the current level,
		// and its target is the key into the player's weapon or power data. The maximum shown is
		// max_level+1: with max_level 4 a maxed item shows "5/5".
		if( _definition.category == ShopCategory.Weapons || _definition.category == ShopCategory.Powers ){
			int maxLevel = 0;
			int currentLevel = _definition.itemContents[0].value;
			string targetID = _definition.itemContents[0].target;
			switch( _definition.category ){
				case ShopCategory.Weapons:
					maxLevel = PersistantData.Data.weapons[ targetID ].max_level+1;
					if( PersistantData.Data.weapons[ targetID ].isMaxed ) currentLevel = maxLevel;
					break;
				case ShopCategory.Powers:
					maxLevel = PersistantData.Data.powers[ targetID ].max_level+1;
					if( PersistantData.Data.powers[ targetID ].isMaxed ) currentLevel = maxLevel;
					break;
				default:
					break;
			}
			if( levelContainer ) levelContainer.gameObject.SetActive( true );
			if( itemLevel ) itemLevel.text = currentLevel + "/" + maxLevel;
		} else if( levelContainer ){
			levelContainer.gameObject.SetActive( false );
		}

		if( labelBuy ){
			// Real-money items show the localized price string. The label is moved to x 3.5 and
			// the currency icon is hidden.
			if( _definition.currencyType == CurrencyType.Real ){
				labelBuy.text = _definition.localizedPrice;
				Vector3 pos = labelBuy.GetComponent<RectTransform>().localPosition;
				pos.x = 3.5f;
				labelBuy.GetComponent<RectTransform>().localPosition = pos; 
				if( this.iconCurrency ) this.iconCurrency.gameObject.SetActive( false );
			} else {
				if( iconCurrency ){ 
					iconCurrency.gameObject.SetActive( true );
					iconCurrency.sprite = _definition.currencyType == CurrencyType.Soft? UIResourceManager.Resources.ui["coin_shadow"]: UIResourceManager.Resources.ui["gems"];
				}
				// A non-positive cost reads as a grant. For example, cost -50 shows the localized
				// "Get" followed by 50.
				labelBuy.text = _definition.cost > 0? _definition.cost.ToString(): Locales.get( "Get" ) + " " + (-_definition.cost);
			}
		}

		// Inactive and Locked cards get a red button and the inactive icon material. If the owned
		// level equals this item's level, the stats text is moved onto the buy label and the stats
		// field is cleared.
		if( (state & State.Inactive) == State.Inactive ){
			labelBuy.color = Color.white;
			buttonBuy.image.sprite 		= UIResourceManager.Resources.ui["button_default_red"];
			icon.material				= UIResourceManager.Resources.inactiveMaterial;
			if( definition.category == ShopCategory.Weapons && PersistantData.Data.weapons[ definition.itemContents[0].target ].level == definition.itemContents[ 0 ].value 
			|| definition.category == ShopCategory.Powers && PersistantData.Data.powers[ definition.itemContents[0].target ].level == definition.itemContents[ 0 ].value ){
				labelBuy.text 		= itemStats.text;
				itemStats.text 		= string.Empty;
			}
		}

	}

	/// <summary>
	/// Separate from State.Locked; this only toggles the lock icon.
	/// </summary>
	bool _isLocked = false;
	public bool isLocked{
		get{return _isLocked;}
		set{_isLocked = value; lockIcon.gameObject.SetActive( value );}
	}

	public Image icon;

	/// <summary>
	/// Handles Buttonclick for the purchase button
	/// </summary>
	public void OnBuyClicked(){
		// Only exactly Active allows buying; None, Inactive and Locked play the Cancel sound.
		// After the request the card re-resolves its state and labels.
		if( _definition != null && state == State.Active ){
			GlobalEventManager.Events.requestBuy( _definition );
			RefreshLabels();
		} else {
			Audio.play("Cancel");
		}
	}

	[Header( "Lock" )]
	public Image lockIcon;

	public void OnCardSelected(){
		// Sends the bound definition, which is null if Define was never called.
		GlobalEventManager.Events.shopCardSelected( _definition );
	}

	#endregion
}
