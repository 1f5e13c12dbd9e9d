/*
 * Holds the game's shared HUD and menu behaviours, most of which read or write state in
 * Persistence.vars and Level.current. Shop entries are built once by construct and then switched
 * between looks by the shop: enabled, disabled, maxed or unavailable. StoryPlate pages through
 * story panels, and StorySkip forwards skip, next and previous to the StoryPlate on its parent.
 * WinAnimation runs the score screen and closes the level when tapped. SimpleLoadCommand sets
 * gameMode before loading scenes. The health and cooldown bars scale their transforms each frame,
 * and HUDSpawner creates the victory, lose and boss displays from prefabs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// class should inherit from this, if it wants to use the multi-listener object.
// useful for facebook and sharekit
public interface IFacebookResultListener
{
	void OnFacebookResult(FacebookNative.ResultType resultType);
	string GetId();
}

/// <summary>
/// Shop entry view. construct fills the texts, computes the sort weight and enables the entry.
/// make_enabled and make_disabled each return early when _enabled already matches. make_maxed and
/// make_unavailable ignore that flag.
/// </summary>
public class ShopItem : MonoBehaviour
{
	public enum Kind
	{
		none,
		ammo_pack,
		weapon_unlock,
		weapon_upgrade,
		weapon_max,
		powerup_unlock,
		health_increase,
		gold,
		outfit,
		fblike,
		weblink,
		videoad,
		outfit_unlockable,
		remove_ads,
		ubound
	}
	
	// state
	internal Kind kind;
	internal string target_identity;
	internal int target_level;
	internal string sound;
	internal Texture2D icon_texture;
	internal Texture2D icon_texture_disabled;
	
	// specific
	public InterfaceText title_text;
	public InterfaceText desc_text;
	public InterfaceText gold_text;
	public HUDButton buy_button;
	public MeshRenderer icon_renderer;
	public MeshRenderer icon_renderer_disabled;
	public GameObject regularButton;
	public GameObject redButton;
	public GameObject coin;
	public GameObject levelPlate;
	public InterfaceText levelPlateText;
	public GameObject quantityBox;
	public InterfaceText quantityText;
	public GameObject lockIcon;
	public Color regularTitleColor;
	public Color disabledTitleColor;
	public Color maxedColor;
	
	public GameObject fb;
	public GameObject tapjoy;
	public GameObject star;
	
	Animation anim;
	
	// for conditional accessibility
	public IEnumerable<VariableCondition> creation_conditions;
	public IEnumerable<VariableCondition> disable_conditions;

	bool _enabled;

	// externally set (or otherwise)
	internal int gold_cost = 1;
	internal string title = "(generic title)";
	internal string description = "(generic description )";
	internal string tab = "none";
	
	public void construct()
	{
		title_text.SetText( this.title );
		desc_text.SetText( this.description );
		gold_text.SetText(this.gold_cost.ToString());

		// set sort weight
		int alpha = (int)this.kind;
		if( this.kind == Kind.weapon_unlock )
			alpha = (int)Kind.weapon_upgrade;
		
		// GetHashCode can be negative, so beta ranges from -99 to 99. target_identity must be
		// non-null here.
		int beta = target_identity.GetHashCode() %100;
		
		HUDListComponent hlc = GetComponent<HUDListComponent>();
		// All three weapon kinds share alpha 2 and sort by the weapon's sort_index. For example,
		// sort_index 3 gives 20030, whether the entry is an unlock, an upgrade or a max.
		if ( (this.kind == Kind.weapon_upgrade) ||
			 (this.kind == Kind.weapon_unlock) ||
			 (this.kind == Kind.weapon_max) ) {
			alpha = (int)Kind.weapon_unlock;
			beta = Definitions.weapon(this.target_identity).sort_index * 10; // so subsequent actions are less likely to invoke a layout shuffle
			hlc.my_sort_weight = (alpha * 10000) + beta;
		} else {
			// For example, gold (ordinal 7) with a hash remainder of 42 and target_level 0 gives
			// 70042.
			hlc.my_sort_weight = (alpha * 10000) + beta + this.target_level;
		}
		this.buy_button.name = "Button:Buy:"+this.target_identity;
		if( icon_texture != null ) {
			icon_renderer.material.mainTexture = icon_texture;
		}
		if( icon_texture_disabled != null ) {
			icon_renderer_disabled.material.mainTexture = icon_texture_disabled;
		}
		if( this.kind == Kind.powerup_unlock )
			lockIcon.SetActive( true );
		else
			lockIcon.SetActive( false );
		// Only the upgrade and max kinds show the level plate with the target level. Every other
		// kind hides it.
		if( (this.kind == Kind.weapon_upgrade) || (this.kind == Kind.weapon_max) )
			levelPlateText.SetText(target_level.ToString());
		else
			levelPlate.SetActive( false );
		
		// Cleared so that the make_enabled call below does not return early and always applies the
		// full enabled look.
		this._enabled = false;
		//facebook
		fb.active = false;
		//tapjoy
		tapjoy.active = false;
		
		star.SetActive(false);
		this.make_enabled();		
	}

	Shop _shop = null;
	/// <summary>
	/// Found lazily through the list component's parent and then cached. This requires the
	/// HUDListComponent to have a parent that carries a Shop.
	/// </summary>
	Shop parent_shop { get {
		if( _shop == null )
			_shop = GetComponent<HUDListComponent>().parent.GetComponent<Shop>();
		return _shop;
	} }

	/// <summary>
	/// Does nothing while the shop blocks input. If the shop reports the item as allowed, it
	/// restarts the click animation, has the shop perform the purchase with this entry's kind,
	/// cost, target and level, and plays the entry's sound if one is set. Otherwise it plays
	/// Cancel.
	/// </summary>
	void try_purchase()
	{
		if( !parent_shop.can_receive_input )
			return;
		if( parent_shop.item_valid( this ) == Shop.Validity.allowed ) {
			// The child Animation is cached on first use. Stop before Play restarts the clip even
			// if it is mid-play.
			if( anim == null )
				anim = GetComponentInChildren<Animation>();
			if( anim != null ) {
				anim.Stop();
				anim.Play("shopitem_clicked");
			}
			parent_shop.OMG_PURCHASE( this.kind, this.gold_cost, target_identity, target_level );
			if( parent_shop.item_valid( this ) == Shop.Validity.allowed ) {
			}
			if( sound!=null && sound.Length > 0 )
				Audio.play(sound);
		} else {
			Audio.play("Cancel");
		}
	}

	void clicked() { }
	
	/// <summary>
	/// Gives the entry the red, unaffordable look. For ammo packs it shows the stored ammo count,
	/// and when that count already reaches the weapon level's max_ammo it shows the MAXED look with
	/// the regular button instead.
	/// </summary>
	public void make_disabled()
	{
		if( !this._enabled )
			return;
		this.title_text.GetComponent<InterfaceText>().change_text_color( Color.red );
		this.redButton.SetActive(true);
		this.buy_button.display_object = redButton;

		if (this.kind == Kind.ammo_pack) {
			quantityBox.SetActive(true);
			// Ammo and weapon level are read from the persistent keys WEAPON:<id>:ammo and
			// WEAPON:<id>:level.
			int ammo = Persistence.vars["WEAPON:"+this.target_identity+":ammo"];
			quantityText.SetText( ammo.ToString() );

			// it could possibly be maxed...
			WeaponDefinition def = Definitions.weapon(this.target_identity);
			int weapon_level = Persistence.vars["WEAPON:"+this.target_identity+":level"];
			// The clamp keeps the index inside levels. For example, a stored level of 7 on a
			// weapon with 5 levels uses index 4, and a negative level uses 0.
			WeaponDefinition.WLevel level = def.levels[Mathf.Clamp( weapon_level, 0, def.levels.Length-1 )];
			int max = level.max_ammo;
			if( max <= ammo ) {
				quantityText.change_text_color(this.maxedColor);
				desc_text.SetText("MAXED");
				desc_text.change_text_color(this.maxedColor);
				gold_text.SetText("MAX");
				gold_text.change_text_color(this.maxedColor);
				title_text.change_text_color(this.regularTitleColor);
				regularButton.SetActive(true);
				redButton.SetActive(false);
				coin.SetActive(false);
				icon_renderer.gameObject.SetActive(true);
				icon_renderer_disabled.gameObject.SetActive(false);
			}
		} else {
			this.quantityBox.SetActive(false);
		}
		if( this.kind == Kind.weapon_unlock || this.kind == Kind.powerup_unlock ) {
			this.lockIcon.gameObject.SetActive(true);
		}
		this._enabled = false;
	}
	
	/// <summary>
	/// Gives the entry the buyable look. Gold, outfit and remove_ads hide the coin. Locked unlocks
	/// show their disabled icon. The fblike and videoad kinds replace the price with their badge
	/// and empty gold text.
	/// </summary>
	public void make_enabled()
	{
		if( this._enabled )
			return;
		title_text.GetComponent<InterfaceText>().change_text_color( Color.white );
		this.regularButton.SetActive(true);
		this.redButton.SetActive(false);
		this.icon_renderer.gameObject.SetActive(true);
		this.icon_renderer_disabled.gameObject.SetActive(false);
		this.buy_button.display_object = regularButton;
		if( this.kind == Kind.powerup_unlock ) {
			this.icon_renderer.gameObject.SetActive(false);
			this.icon_renderer_disabled.gameObject.SetActive(true);
			this.lockIcon.gameObject.SetActive(false);
		}
		if( this.kind == Kind.ammo_pack ) {
			this.quantityBox.SetActive(true);
		} else {
			this.quantityBox.SetActive(false);
		}
		if( this.kind == Kind.weapon_unlock ) {
			this.icon_renderer.gameObject.SetActive(false);
			this.icon_renderer_disabled.gameObject.SetActive(true);
			this.lockIcon.gameObject.SetActive(false);
			this.levelPlate.SetActive(false);
		}
		
		if ( this.kind == Kind.gold || this.kind == Kind.outfit || this.kind == Kind.remove_ads) {
			this.coin.SetActive(false);
		} else {
			this.coin.SetActive(true);
		}
		
		if ( this.kind == Kind.outfit_unlockable) {
			// Integer division: a cost of 2500 shows "2 K", and any cost below 1000 shows "0 K".
			int stud_cost = this.gold_cost/1000;
			gold_text.SetTextNoLocalisation( stud_cost.ToString()+" K");
		}

		if (this.kind == Kind.fblike) {
			this.coin.SetActive(false);
			this.fb.SetActive(true);
			gold_text.SetText(string.Empty);
		} else {
			this.fb.SetActive(false);
		}
		
		if (this.kind == Kind.videoad) {
			this.coin.SetActive(false);
			gold_text.SetText(string.Empty);
			this.tapjoy.SetActive(true);
		} else {
			this.tapjoy.SetActive(false);
		}
		
		this.collider.enabled = true;
		this._enabled = true;
	}

	/// <summary>
	/// Runs whether or not the entry is enabled. Ammo packs get the same max check as in
	/// make_disabled. powerup_unlock shows ACTIVE, and weapon_max shows MAXED_WPN_LEVEL with the
	/// level plate in the maxed colour.
	/// </summary>
	public void make_maxed()
	{
		// if we are disabled, this can still happen
		if( this.kind == Kind.ammo_pack ) {
			quantityBox.SetActive(true);
			int ammo = Persistence.vars["WEAPON:"+this.target_identity+":ammo"];
			quantityText.SetText( ammo.ToString() );
			
			// it could possibly be maxed...
			WeaponDefinition def = Definitions.weapon(this.target_identity);
			int weapon_level = Persistence.vars["WEAPON:"+this.target_identity+":level"];
			WeaponDefinition.WLevel level = def.levels[Mathf.Clamp( weapon_level, 0, def.levels.Length-1 )];
			int max = level.max_ammo;
			if( max <= ammo ) {
				quantityText.change_text_color(this.maxedColor);
				desc_text.SetText("MAXED");
				desc_text.change_text_color(this.maxedColor);
				gold_text.SetText("MAX");
				gold_text.change_text_color(this.maxedColor);
				title_text.change_text_color(this.regularTitleColor);
				regularButton.SetActive(true);
				redButton.SetActive(false);
				coin.SetActive(false);
				icon_renderer.gameObject.SetActive(true);
				icon_renderer_disabled.gameObject.SetActive(false);
			}
		} else {
			this.quantityBox.SetActive(false);
		}
		if( this.kind == Kind.powerup_unlock ) {
			this.icon_renderer.gameObject.SetActive(true);
			this.icon_renderer_disabled.gameObject.SetActive(false);
			desc_text.change_text_color(this.maxedColor);
			gold_text.SetText("ACTIVE");
			gold_text.change_text_color(this.maxedColor);
			title_text.change_text_color(this.regularTitleColor);
			regularButton.SetActive(true);
			redButton.SetActive(false);
			coin.SetActive(false);
			lockIcon.SetActive(false);
		}
		if( this.kind == Kind.weapon_max ) {
			this.icon_renderer.gameObject.SetActive(true);
			this.icon_renderer_disabled.gameObject.SetActive(false);
			desc_text.SetText("MAXED_WPN_LEVEL");
			desc_text.change_text_color(this.maxedColor);
			gold_text.SetText("MAX");
			gold_text.change_text_color(this.maxedColor);
			title_text.change_text_color(this.regularTitleColor);
			regularButton.SetActive(true);
			redButton.SetActive(false);
			coin.SetActive(false);
			lockIcon.SetActive(false);
			levelPlate.SetActive(true);
			levelPlateText.change_text_color(this.maxedColor);
		}
	}
	
	/// <summary>
	/// Only ammo_pack and outfit_unlockable change here. Other kinds keep their current look.
	/// </summary>
	public void make_unavailable()
	{
		if( this.kind == Kind.ammo_pack ) {
			this.icon_renderer.gameObject.SetActive(false);
			this.icon_renderer_disabled.gameObject.SetActive(true);
			desc_text.SetText("NO_WEAPON");
			desc_text.change_text_color(this.regularTitleColor);
			gold_text.SetText("BUY");
			gold_text.change_text_color(this.regularTitleColor);
			title_text.change_text_color(this.disabledTitleColor);
			gold_text.gameObject.SetActive(true);
			redButton.SetActive(true);
			coin.SetActive(false);
			lockIcon.SetActive(false);
			levelPlate.SetActive(false);
			quantityBox.SetActive(false);
		} else if (this.kind == Kind.outfit_unlockable) {
			this.icon_renderer.gameObject.SetActive(false);
			this.icon_renderer_disabled.gameObject.SetActive(true);
			// The description is treated as a key and suffixed with _LOCKED, and the price text is
			// fixed at 100 rather than gold_cost.
			desc_text.SetText(this.description+"_LOCKED");
			desc_text.change_text_color(this.regularTitleColor);
			gold_text.SetText(100.ToString());
			gold_text.change_text_color(this.regularTitleColor);
			title_text.change_text_color(this.disabledTitleColor);
			gold_text.gameObject.SetActive(true);
			redButton.SetActive(true);
			coin.SetActive(false);
			lockIcon.SetActive(true);
			levelPlate.SetActive(false);
			quantityBox.SetActive(false);
			star.SetActive(true);
		}
	}
}

/// <summary>
/// Shows a sequence of panel textures on one renderer, with optional per-panel texts and sounds.
/// Advancing past the last panel closes it through Die.
/// </summary>
public class StoryPlate : MonoBehaviour
{
	[Serializable]
	public class PanelText
	{
		public TextMesh[] texts;

		public void HideTexts()
		{
			foreach(TextMesh tm in texts)
			{
				tm.gameObject.SetActiveRecursively(false);
			}
		}
		
		public void ShowTexts()
		{
			foreach(TextMesh tm in texts)
			{
				tm.gameObject.SetActiveRecursively(true);
			}
		}
	}
	
	public MeshRenderer storyRenderer;
	public GameObject theStory;
	public GameObject nextButton;
	public GameObject prevButton;
	public Vector3 scale13, scale15;
	public Texture[] panels;
	int currentPanelIndex;
	public bool PauseOnGameOnShow;
	public bool endLevel;
	public PanelText[] panelTexts;
	public string[] panelSounds;

	/// <summary>
	/// Without a renderer it logs and stops before pausing or setting up panels. Otherwise it moves
	/// to z -200, optionally pauses the level, localises every panel text in place, hides them all
	/// and shows panel 0.
	/// </summary>
	void Awake()
	{
		if (storyRenderer == null) {
			Debug.LogError("story "+gameObject.name+" is missing renderer");
			return;
		}
		transform.position = new Vector3(0f, 0f, -200f);
		if (this.PauseOnGameOnShow)
			Level.current.paused = true;
		currentPanelIndex = 0;

		// localization of panel text
		foreach( PanelText pt in this.panelTexts ) {
			foreach( TextMesh text in pt.texts ) {
				// The text's current content is used as the locale key and overwritten with the
				// translation, so this must run only once per instance.
				text.text = Locales.get( text.text );
			}
		}

		foreach(PanelText pt in panelTexts)
		{
			pt.HideTexts();
		}
		SetPanel(currentPanelIndex);
	}

	/// <summary>
	/// Returns false for an index past the last panel, which clicked uses to close the story. It
	/// hides the outgoing panel's texts before showing the new ones, and the previous button
	/// appears only after panel 0.
	/// </summary>
	bool SetPanel(int panelIndex)
	{
		if(panelIndex >= panels.Length) {
			return false;
		}
		
		storyRenderer.sharedMaterial.mainTexture = panels[panelIndex];

		// panelTexts and panelSounds may be shorter than panels. Indexes beyond them simply show
		// no text or play no sound.
		if(panelTexts.Length > currentPanelIndex) {
			panelTexts[currentPanelIndex].HideTexts();
		}
		if(panelTexts.Length > panelIndex) {
			panelTexts[panelIndex].ShowTexts();
		}
		
		currentPanelIndex = panelIndex;
		if (currentPanelIndex > 0)
		{
			prevButton.SetActiveRecursively(true);
		}else
		{
			prevButton.SetActiveRecursively(false);
		}

		// An empty sound name skips playback for that panel.
		if(panelSounds.Length > currentPanelIndex && panelSounds[currentPanelIndex].Length != 0) {
			Audio.play(panelSounds[currentPanelIndex]);
		}

		return true;
	}
	
	void clicked()
	{
		if(!SetPanel(currentPanelIndex + 1))
		{
			Die();
		}
	}

	public void SkipStory()
	{
		Die();
	}

	public void NextStory()
	{
		clicked();
	}
	
	public void PrevStory()
	{
		SetPanel(currentPanelIndex - 1);
	}
	
	/// <summary>
	/// Undoes the pause only if Awake set it, then posts storyClosed. An end-level story completes
	/// the level instead of destroying itself here.
	/// </summary>
	void Die()
	{
		//unpause game
		if (PauseOnGameOnShow)
			Level.current.paused = false;
		GlobalEventManager.Events.storyClosed();

		if(endLevel)
		{
			LevelLogic.instance.level_complete(null);
		}else
		{
			Destroy(gameObject);
		}
		
	}
	
	void OnDestroy()
	{ }
}

/// <summary>
/// Relays button messages to the StoryPlate on the direct parent. Awake switches the behaviour off,
/// which stops its per-frame callbacks.
/// </summary>
public class StorySkip : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		enabled = false;
	}

	void skip()
	{
		// Only the immediate parent is searched, and the call does nothing when that parent has no
		// StoryPlate.
		StoryPlate sp = gameObject.transform.parent.gameObject.GetComponent<StoryPlate> ();
		if(sp)
		{
			sp.SkipStory();
		}
	}

	void next()
	{
		StoryPlate sp = gameObject.transform.parent.gameObject.GetComponent<StoryPlate> ();
		if(sp)
		{
			sp.NextStory();
		}
	}
	
	void prev()
	{
		StoryPlate sp = gameObject.transform.parent.gameObject.GetComponent<StoryPlate> ();
		if(sp)
		{
			sp.PrevStory();
		}
	}
}

/// <summary>
/// Score screen. Start marks the level finished, stops the timer and music, blocks player input
/// and, for victories, animates the star awards. A tap fast-forwards the animations, or ends the
/// screen once they are done.
/// </summary>
public class WinAnimation : MonoBehaviour {
	public InterfaceText score_label;
	public StarScript[] stars;
	public float single_star_delay = 0.4f;
	internal bool end_level_on_close = true;
	public bool isVictoryAnim = true;
	
	void Start () {
		
		EventManager.PostEvent(EventManager.EType.SCORE_SCREEN_APPEAR,this);
		Level.current.isFinshed = true;
		Level.current.check_level_time();
		
		// stop timer
		LevelTimer.StopTimer();
		
		if (this.isVictoryAnim)
			this.receive_awards( Level.current.levelDescriptor.starAwards );
		Audio.stop_music();
		PlayerController.Player.ToggleInput(false);
		// gameMode 1 is the value load_survival sets, and only that mode shows the score label.
		if (Persistence.vars["gameMode"] == 1) {
			string scoreLocalized = Locales.get("SCORE");
			if ( score_label != null )
				score_label.SetTextNoLocalisation( scoreLocalized+": "+Persistence.vars["score"].ToString() );
		}
	}
	
	/// <summary>
	/// Criteria are matched to stars by order, so there must be no more criteria than stars.
	/// </summary>
	public void receive_criteria( IEnumerable<StarCriterion> criteria )
	{
		int i=0;
		foreach( StarCriterion crit in criteria ) {
			stars[i].SetupData( crit.caption, Persistence.check_conditions( crit.conditions ) );
			// Stars appear one after another: with the default delay of 0.4, the first, second and
			// third start at 0.4, 0.8 and 1.2 seconds.
			stars[i].start_anim_in( this.single_star_delay * (i+1) );
			i++;
		}
	}
	
	// The current levels keep their star awards in the level descriptor.
	void receive_awards( List<StarAwardDescriptor> awards )
	{
		for( int i = 0; i < awards.Count; i++ ) {
			stars[i].SetupData( awards[i].displayText, PersistantData.Data.current.CheckStarAwardConditions( awards[i] ) );
			stars[i].start_anim_in( this.single_star_delay * (i+1) );
		}
	}
	
	void Update() {
		if( Input.GetMouseButtonDown(0) ) {
			Debug.Log("TAPPED");
			if( this.complete )
				this.end();
			else
				this.force_complete();
		}
	}
	
	/// <summary>
	/// Posts the close event and, unless end_level_on_close was cleared, completes or fails the
	/// level. It then recounts stars before destroying the screen.
	/// </summary>
	public void end()
	{
		EventManager.PostEvent(EventManager.EType.SCORE_SCREEN_CLOSED,this);
		if( this.end_level_on_close ) {
			if (this.isVictoryAnim)
				LevelLogic.instance.level_complete( null );
			else
				LevelLogic.instance.level_failed();
		}
		CheckStarsCount();
		Destroy( this.gameObject );
	}
	
	/// <summary>
	/// Stores in allStars the number of variables that find_vars returns for the star pattern.
	/// </summary>
	public static void CheckStarsCount()
	{
		var starVars = Persistence.find_vars ("*:STAR:*");
		Persistence.vars ["allStars"] = starVars.Length;
	}
	
	/// <summary>
	/// Moves every clip to normalised time 0.99, past the 0.95 bound used by complete, so the next
	/// tap ends the screen.
	/// </summary>
	void force_complete() {
		Debug.Log("forcing complete");
		Animation[] anims = this.GetComponentsInChildren<Animation>();
		foreach( Animation a in anims ) {
			foreach( AnimationState s in a ) {
				AnimationState ts = a[s.name];
				ts.normalizedTime = 0.99f;
			}
		}
	}
	
	/// <summary>
	/// Reports false while any clip sits strictly between 0.01 and 0.95. For example, a clip at 0.5
	/// keeps the screen open, while one at 0 or 0.99 does not.
	/// </summary>
	bool complete { get {
		Animation[] anims = this.GetComponentsInChildren<Animation>();
		foreach( Animation a in anims ) {
			foreach( AnimationState s in a ) {
				if( s.normalizedTime > 0.01f && s.normalizedTime < 0.95f ) {
					Debug.Log("Animation "+s.name+" still has normalized time of "+s.normalizedTime);
					return false;
				}
			}
		}
		return true;
	} }
}

/// <summary>
/// Each load_ method sets gameMode (0 campaign, 1 survival, 2 hard) and loads after a 0.2 second
/// delay. The int parameter is ignored.
/// </summary>
public class SimpleLoadCommand : MonoBehaviour {
	public string scene_name;

	void load_campaign(int empty_param)
	{
		Persistence.vars ["gameMode"] = 0;
		load_scene (empty_param);
	}

	void load_survival(int empty_param)
	{
		// Survival starts only after LEVEL:lvl_graveyard_5:complete is nonzero. Otherwise the
		// click does nothing.
		if (Persistence.vars ["LEVEL:lvl_graveyard_5:complete"] != 0) {
			Persistence.vars ["gameMode"] = 1;
			load_scene (empty_param);
		}
	}

	void load_hard(int empty_param)
	{
		Flurry.sharedFlurry.PostEvent ("HARD_MODE_Button_Click");
		// While hard mode is locked, the unlock dialog is shown and no scene loads.
		if (Persistence.vars ["hardModeUnlocked"] == 0) {
			HardModeUnlockDialog.sharedDialog.Show();
		} else {
			Persistence.vars ["gameMode"] = 2;
			load_scene (empty_param);
		}
	}

	void load_scene(int empty_param) {
		// Invoke looks _do up by name, so renaming _do stops the load.
		Invoke("_do",0.2f);
	}
	void _do() {
		// Any scene name containing "campaign" opens the campaign screen instead of loading by
		// name.
		if (this.scene_name.Contains("campaign")) {
			Transitioner.load_campaign_screen();
		} else {
			Transitioner.load_scene( this.scene_name, null );
		}
	}
}

public class UsefulStuff : MonoBehaviour
{
	
}

public class BossDisplayObject : MonoBehaviour {
	public GameObject bar;
	public TextMesh name;
	Enemy _my_enemy = null;
	/// <summary>
	/// Setting the value wires the HP bar and the name label, and reads the enemy's definition, so
	/// the value must not be null.
	/// </summary>
	public Enemy my_enemy {
		get { return _my_enemy; }
		set { 
			_my_enemy = value;
			bar.GetComponent<HPBarDisplay>().assign_target( _my_enemy );
			name.text = _my_enemy.definition.name_singular;
		}
	}
	
	internal void boss_died() {
		// Destroyed after a one second delay, which leaves the emptied bar briefly visible.
		Destroy(gameObject, 1.0f);
	}
}

/// <summary>
/// Shows the current weapon's cooldown by scaling the parent's z and the texture's v together. It
/// is hidden for weapons without cooldown_display.
/// </summary>
public class CooldownIndicator : MonoBehaviour {
	PlayerController _pc = null;
	
	// Update is called once per frame
	void Update () {
		if( _pc == null )
			_pc = PlayerController.Player;
		if (_pc == null)
			return;
		if (_pc.currentWeapon == null)
			return;
		
		WeaponDefinition def = _pc.currentWeapon.definition;
		if (def == null)
			return;
		
		if( def.cooldown_display ) {
			this.renderer.enabled = true;
			// For example, a gauge of 0.25 gives sigma 0.75. The 1 - gauge inversion makes a full
			// gauge draw nothing.
			float sigma = 1 - _pc.cooldown_gauge_0_to_1;
			Vector3 parent_scale = this.transform.parent.localScale;
			parent_scale.z = sigma;
			this.transform.parent.localScale = parent_scale;
			this.renderer.material.SetTextureScale( "_MainTex", new Vector2( 1.0f, sigma ) );
		} else {
			this.renderer.enabled = false;
		}
	}
}

public class CooldownIndicatorKick : MonoBehaviour {
	PlayerController _pc = null;
	
	// Update is called once per frame
	void Update () {
		if( _pc == null )
			_pc = PlayerController.Player;
		if (_pc == null)
			return;
		
		if( _pc.kick_cooldown_left > 0.0f ) {
			this.renderer.enabled = true;
			// For example, 1.5 seconds left of a 3 second kick cooldown gives sigma 0.5. The
			// indicator is hidden once the time reaches 0.
			float sigma = _pc.kick_cooldown_left / Definitions.game.kickCooldown;
			Vector3 parent_scale = this.transform.parent.localScale;
			parent_scale.z = sigma;
			this.transform.parent.localScale = parent_scale;
			this.renderer.material.SetTextureScale( "_MainTex", new Vector2( 1.0f, sigma ) );
		} else {
			this.renderer.enabled = false;
		}
	}
}

/// <summary>
/// Health bar that eases toward the target's health fraction, either for an assigned target or by
/// falling back to the player.
/// </summary>
public class HPBarDisplay : MonoBehaviour {
	
	float sigma = 1.0f;			// current scale value.
	float target_sigma = 1.0f;	// value from model.
	float _vel = 0;				// for lerping function.
	float prev_sigma = 0;		// for better change detection.
	public float correction = 0; // left/right correction around 0 point.

	LevelObject target;			// target to watch.
	bool exhausted = false;				// bar will do nothing until it is assigned again.
	
	internal void assign_target( LevelObject new_target ) {
		this.target = new_target;
	}
	
	// Update is called once per frame
	void Update () {
		float target_gauge = 0;
		
		if( this.exhausted ) {
			// do nothing
		} else {
			if( this.target == null ) {
				// With no assigned target the bar tracks the player.
				// The current player is no LevelObject, so this finds none and the bar waits for a target.
				this.target = PlayerController.Player ? PlayerController.Player.GetComponent<LevelObject>() : null;
			}
			if( this.target == null ) {
				return;
			}
			int num = this.target.hit_points;
			int den = this.target.maxHealth;
			target_gauge = ((float)num) / ((float)den);
			Enemy enem = this.target as Enemy;
			if( enem ) {
				if( enem.died ) {
					// Sent upward every frame while the enemy is dead, so a BossDisplayObject on
					// an ancestor schedules its destruction.
					SendMessageUpwards("boss_died");
					target_gauge = 0.0f;
				} else {
					// Padding keeps a living enemy's bar from emptying. For example, 50 of 100 hp
					// with add_full 20 and add_empty 30 gives 70/150, about 0.47, and at 0 hp it
					// still shows 20/150.
					num += enem.definition.hp_bar_add_full_hp;
					den += enem.definition.hp_bar_add_empty_hp + enem.definition.hp_bar_add_full_hp;
					target_gauge = ((float)num) / ((float)den);
				}
			}
		}

		target_gauge = Mathf.Clamp01( target_gauge );
		
		this.target_sigma = target_gauge;
		// Eases over a smoothing time of about 0.2 seconds, with _vel carrying the velocity
		// between frames.
		this.sigma = Mathf.SmoothDamp( this.sigma, this.target_sigma, ref this._vel, 0.2f );
		
		// optimization for later.
		if( Mathf.Approximately(this.sigma, this.prev_sigma) )
			return;
		
		// Width follows sigma, and x shifts by correction*(1-sigma). For example, correction 2 at
		// sigma 0.5 moves the bar to x 1, so it shrinks toward one side.
		Vector3 scale = this.transform.localScale;
		Vector3 trans = this.transform.localPosition;
		scale.x = sigma;
		trans.x = correction*(1-sigma);
	
		this.transform.localScale = scale;
		this.transform.localPosition = trans;
		
		prev_sigma = sigma;
	}
}

// simple code to spawn additional HUD elements
public class HUDSpawner : MonoBehaviour {
	public GameObject boss_display_prefab;
	public GameObject win_object_prefab;
	public GameObject lose_object_prefab;
	
	/// <summary>
	/// Set in Awake to the most recently awakened spawner. The static spawn methods dereference it,
	/// so a HUDSpawner must be awake before they are called.
	/// </summary>
	static public HUDSpawner instance {
		get; private set;
	}
	
	void Awake() {
		instance = this;
	}
	
	static public GameObject spawn_victory_object()
	{
		return Instantiate( instance.win_object_prefab );
	}

	static public GameObject spawn_lose_object()
	{
		return Instantiate( instance.lose_object_prefab );
	}
	
	/// <summary>
	/// Assigning my_enemy through the setter also connects the bar and the name label.
	/// </summary>
	static public BossDisplayObject spawn_boss_display( Enemy enemy )
	{
		GameObject obj = Instantiate( instance.boss_display_prefab );
		BossDisplayObject bdo = obj.GetComponent<BossDisplayObject>();
		bdo.my_enemy = enemy;
		return bdo;
	}
}
