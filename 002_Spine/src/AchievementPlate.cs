/*
 * Drives one achievement plate. An animated plate appears at a fixed start position, waits
 * travelTime plus stayTime and then destroys itself; a static plate is a list entry whose click
 * shares the achievement. Show resolves the definition from the object's name and switches the
 * locked, unlocked and share visuals. On destruction the plate reports to AchievementsManager so
 * the next queued popup can appear.
 */
using UnityEngine;
using Facebook.Unity;

public class AchievementPlate : MonoBehaviour {
	public bool fromTop;
	Transform myTransform;
	public float targetX;
	public float travelTime = 0.8f;
	public float stayTime = 2f;
	float timeElapsed;
	float timeStanding;
	public bool animated = true;
	public GameObject unlockedImage;
	public GameObject lockedImage;
	public GameObject facebook;
	public Animation animator;
	#pragma warning restore CS0649
	public InterfaceText achievementText;

	AchievementsManager.AchievementDefinition myDef;
	string originalText = string.Empty;
	static string achievementGlobalName = string.Empty;
	static string globalFacebookMessage = string.Empty;
	/// <summary>
	/// Static, so every plate shares it, and it is reloaded from Locales in each Awake;
	/// SetAsAchieved replaces #X in it with the achievement's socialValue.
	/// </summary>
	static string nonSharedText = string.Empty;

	void Awake(){
		myTransform = gameObject.transform;

		if ( !animated && animator != null ){
			animator.Stop();
		}else if ( animated ){
			if ( fromTop ){
				myTransform.position = new Vector3( 160, 2250, -435 );
			}else{
				myTransform.position = new Vector3(0, 140, 0);
			}
		}

		if (lockedImage) {
			lockedImage.SetActiveRecursively (false);
		}

		nonSharedText = Locales.get ("FB_SHARE_AND_EARN");
	}

	void Update () {
		if ( !animated ){
			return;
		}
		// Only time counts up here and nothing moves the plate, so its lifetime is travelTime +
		// stayTime, which is 2.8 s with the defaults.
		timeElapsed += Time.deltaTime;
		if ( timeElapsed < travelTime ){
		}else{
			if ( timeStanding < stayTime ){
				timeStanding += Time.deltaTime;
			}else{
				Destroy(this.gameObject);
			}
		}
	}

	/// <summary>
	/// Clicking an animated popup dismisses it early, while clicking a static plate shares instead.
	/// </summary>
	void clicked(){
		Debug.Log ("clicked! (" + gameObject.name + ")");
		if ( animated ) {
			Destroy (this.gameObject);
		} else {
			Share();
		}
	}

	public void Share(){
		string localisedTitle = Locales.get (myDef.id + "_title");
		string localisedMessage = Locales.get (myDef.id + "_fbtext");

		FacebookController.Share( globalFacebookMessage, localisedTitle, localisedMessage, achievementGlobalName, "http://studio.example/game/achievements/" + myDef.id + ".png", FacebookShareResult );
	}

	/// <summary>
	/// If this plate is the manager's current popup, the manager moves on to the next queued one.
	/// </summary>
	void OnDestroy(){
		AchievementsManager.instance.AchievementDestroyed( this.gameObject );
	}

	public void SetAsAchieved(){
		if (lockedImage) {
			lockedImage.active = false;
		}
		if (unlockedImage) {
			unlockedImage.active = true;
		}
		// Caches the localised text once, so it can be restored after the share prompt has
		// overwritten it.
		if ( originalText.Length == 0 ){
			originalText = achievementText.text_mesh.text;
		}

		if ( facebook != null ){
			if ( !myDef.socialPerformed ){
				facebook.SetActive( true );
				if ( achievementText != null ) 
					achievementText.SetTextNoLocalisation(nonSharedText.Replace("#X", myDef.socialValue.ToString()));
			}else{
				facebook.SetActive( false );
				achievementText.SetTextNoLocalisation(originalText);
			}
		}
	}
	public void SetAsUnachieved(){
		if (lockedImage) {
			lockedImage.active = true;
		}
		if (unlockedImage) {
			unlockedImage.active = false;
		}
		if ( facebook != null ){
			facebook.active = false;
		}
	}

	public void Show(){
		// The lookup uses gameObject.name, so the object must be named exactly as an achievement
		// id, or the dictionary lookup throws.
		if (myDef == null) {
			myDef = AchievementsManager.instance.GetAchievementById (gameObject.name);
		}

		gameObject.SetActiveRecursively (true);

		if (myDef.IsAchieved ()) {
			SetAsAchieved ();
		} else {
			SetAsUnachieved ();
		}
	}

	public void FacebookShareResult(IShareResult result){
	}

	public string GetId(){
		return myDef.id;
	}
}
