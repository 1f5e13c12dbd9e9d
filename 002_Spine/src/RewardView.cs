/*
 * Shows a panel of reward cards when a reward offer is requested. It has two modes: display-only
 * with an OK button, or claim mode with a Claim button and ways to double the reward. Setup
 * empties the grid, spawns one card per reward and rewires the close button. In claim mode it
 * keeps the rewardable so the claim, video and gem handlers can act on it later. Doubling sets
 * each reward's multiplier to 2, then closes and rebuilds the panel. The rewardClaimed event
 * clears the stored rewardable and allows doubling again.
 */
using Spine.Unity;
using SolmeLin;
using UnityEngine;
using UnityEngine.UI;

public class RewardView : Panel {
	public enum State {
		Closed,
		Display,
		Claim
	}
	public RectTransform grid;

	public RewardCard cardPrefab;

	public Button buttonClose;

	public Text lableClose;

	public State state;
	private Color _startColor = Color.white;

	public GameObject[] visibleOnClaim;

	public Button buttonVideo;
	public Button buttonAlchemy;

	IRewardable _lastRewardable;

	public SkeletonGraphic skeletonGraphics;

	/// <summary>
	/// Backing flag for double-up. The property setter also shows or hides the video button, so
	/// assigning the property changes the UI immediately.
	/// </summary>
	private bool _allowDoubleUp = true;
	public bool allowDoubleUp{
		get{
			return _allowDoubleUp;
		}
		set{
			_allowDoubleUp = value;
			buttonVideo.gameObject.SetActive( value );
		}
	}

	protected override void Awake(){
		base.Awake();
		// Falls back to the first GridLayoutGroup under this panel, including inactive children.
		if( grid == null )
			grid = GetComponentInChildren<GridLayoutGroup>( true ).transform as RectTransform;
		// Stores the close button's inspector colour so claim mode can restore it after display
		// mode has painted it white.
		_startColor = buttonClose.image.color;
	}

	override protected void Start(){
		base.Start();
		skeletonGraphics = GetComponentInChildren<SkeletonGraphic>();
	}

	public override bool Subscribe(){
		if( base.Subscribe() ){
			GlobalEventManager.Events.requestRewardOffer += OnRewardOfferRequest;
			GlobalEventManager.Events.rewardClaimed += OnRewardClaimed;
			buttonVideo.onClick.AddListener( OnVideoClick );
			buttonAlchemy.onClick.AddListener( OnAlchemyClick );
			return true;
		}
		return false;
	}

	public override bool Unsubscribe(){
		if( base.Unsubscribe() ){
			GlobalEventManager.Events.requestRewardOffer -= OnRewardOfferRequest;
			GlobalEventManager.Events.rewardClaimed -= OnRewardClaimed;
			buttonClose.onClick.RemoveAllListeners();
			return true;
		}
		return false;
	}

	/// <summary>
	/// SetParent keeps world position by default, so each card's local position and scale are reset
	/// after parenting to sit correctly in the grid.
	/// </summary>
	void AddCards( LevelReward[] items ){
		foreach( LevelReward item in items ){
			RewardCard spawn = Instantiate( cardPrefab );
			spawn.Define( item );
			spawn.selfTransform.SetParent( grid );
			spawn.selfTransform.localPosition = Vector3.zero;
			spawn.selfTransform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Setup the Reward Payout Panel
	/// </summary>
	/// <param name="item">Rewardable Item</param>
	/// <param name="claim"> Whether to Display Claim/Double Up Buttons or only OK</param>
	void Setup( IRewardable item, bool claim ){
		foreach( GameObject go in visibleOnClaim ){
			go.SetActive( claim );
		}
		// Once _allowDoubleUp is false it stays false through Setup, and display mode always hides
		// the video button.
		allowDoubleUp = _allowDoubleUp && claim;
		if( state == State.Closed )
			Open();
		grid.ClearChildren();
		state = claim? State.Claim: State.Display;
		AddCards( item.GetReward() );
		buttonClose.image.color = claim? _startColor: Color.white;
		lableClose.text = claim? Locales.get( "Claim ALL!" ): Locales.get( "OK" );
		// Listeners are cleared before being re-added so repeated Setup calls don't stack
		// handlers. Close is added before OnClaimClick, so the panel is already Closed when the
		// claim request is raised.
		buttonClose.onClick.RemoveAllListeners();
		buttonClose.onClick.AddListener( Close );
		if( claim ){
			_lastRewardable = item;
			buttonClose.onClick.AddListener( OnClaimClick );
		}
	}

	void OnRewardOfferRequest( IRewardable item, RewardOfferType type ){
		// Reset first so only AllowDouble offers show the video button. For example, AllowDouble
		// sets the flag to true, and Setup then computes true && true. Any other non-display type
		// gets claim mode without doubling.
		allowDoubleUp = false;
		switch( type ){
		case RewardOfferType.OnlyDisplay:
			Setup( item, false );
			break;
		case RewardOfferType.AllowDouble:
			allowDoubleUp = true;
			goto default;
		default:
			Setup( item, true );
			break;
		}
	}

	void OnRewardClaimed( IRewardable item ){
		_lastRewardable = null;
		_allowDoubleUp = true;
	}

	/// <summary>
	/// Rebuilds the panel from the stored rewardable after the multipliers are set. The video and
	/// gem paths have already cleared allowDoubleUp, so the video button stays hidden.
	/// </summary>
	void OnRewardDoubleUp(){
		if( _lastRewardable != null ){
			foreach( LevelReward item in _lastRewardable.GetReward() ){
				item.multiplier = 2;
			}
			Close();
			Setup( _lastRewardable, true );
		} else {
			GlobalEventManager.Events.requestDialog( "Null Reward doubled up! WTF!?", DialogView.Type.Confirm, null );
		}
	}

	void OnClaimClick(){
		GlobalEventManager.Events.requestRewaredClaim( _lastRewardable );
	}

	void OnAlchemyClick(){
		// With no gems, gem shop offers are shown instead of the confirmation dialog.
		if( PersistantData.Data.gems > 0 ){
			GlobalEventManager.Events.requestDialog( "Spend 1 gem to try and double your reward?\n(67% chance)", DialogView.Type.Cancel, OnAlchemyConfirm );
		} else {
			ShopController.OfferGemItems();
		}
	}

	void OnAlchemyConfirm(){
		// Double-up is disabled before the roll, so a failed roll also hides the video button.
		allowDoubleUp = false;
		if( ShopController.TryRewardDoubleUpForGem() ){
			DataLoader.Data.sessionData.rewardDoubledGems = true;
			OnRewardDoubleUp();
		} else {
			GlobalEventManager.Events.requestDialog( "No Luck!", DialogView.Type.Confirm, null );
		}
	}


	void OnVideoClick(){
		// Handlers are attached on each click and detached in both the success and failure
		// callbacks, so each video show is answered once.
		AdsProvider.instance.onVideoFailedToDisplay += OnRewardVideoFail;
		AdsProvider.instance.onVideoRewarded 		+= OnRewardVideoSuccess;
		allowDoubleUp = false;
		GlobalEventManager.Events.requestDialog( "Playing Video...", DialogView.Type.Block, null );
		AdsProvider.instance.ShowVideo( string.Empty );
	}

	void OnRewardVideoSuccess(){
		GlobalEventManager.Events.requestDialogRemoval();
		AdsProvider.instance.onVideoFailedToDisplay -= OnRewardVideoFail;
		AdsProvider.instance.onVideoRewarded 		-= OnRewardVideoSuccess;
		DataLoader.Data.sessionData.rewardDoubledVideo = true;
		OnRewardDoubleUp();
		GlobalEventManager.Events.requestNotification( "Double Rewards!", UIResourceManager.Resources.ui["badge"], 0.0f );
	}

	void OnRewardVideoFail(){
		GlobalEventManager.Events.requestDialogRemoval();
		GlobalEventManager.Events.requestNotification( "Show Video Failed", UIResourceManager.Resources.ui["notificationIcon32"], 0.0f );
		AdsProvider.instance.onVideoFailedToDisplay -= OnRewardVideoFail;
		AdsProvider.instance.onVideoRewarded 		-= OnRewardVideoSuccess;
		// Only the button is re-shown; _allowDoubleUp remains false until a reward is claimed.
		buttonVideo.gameObject.SetActive( true );
	}


	public override void Close(){
		// Marking the panel Closed lets the next Setup call Open again.
		state = State.Closed;
		base.Close();
	}

	override public void Open(){
		// Plays "appear" once on track 0, only if Start found a skeleton.
		if( skeletonGraphics != null ) skeletonGraphics.AnimationState.SetAnimation( 0, "appear", false );
		base.Open();
	}

}
