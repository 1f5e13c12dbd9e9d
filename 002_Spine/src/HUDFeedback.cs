/*
 * Gameplay HUD reached through a static instance. It shows the score label only when gameMode is
 * 1, and shows or hides the weapon switch and swipe arrow buttons from the persisted value. After
 * that first pass in Start it disables itself. UpdateScore rewrites the score text with a
 * localized prefix.
 */
using UnityEngine;

public class HUDFeedback : MonoBehaviour
{
	public TextMesh ammo_label;
	public MeshRenderer ammo_icon;
	public TextMesh gold_label;
   
        public TextMesh score_label;
        private string scoreText = string.Empty;
	
	public GameObject active_hp_bar;

    public HUDButton[] powerup_buttons;
    public GameObject weaponSwitchButton = null;
    public GameObject swipeArrowButton = null;

    public Vector3 powerup_btn_start;
    public Vector3 powerup_btn_offset;

    public GameObject boss_display_object;
	
	public static HUDFeedback instance { get; private set; }
	
	void Awake ()
	{
		instance = this;

		// Any gameMode other than 1 hides the score label and leaves scoreText empty.
		if (Persistence.vars["gameMode"] != 1) {
            		score_label.gameObject.SetActive(false);
		} else {
            		scoreText = Locales.get("SCORE");
            		scoreText += ": ";
            		score_label.text = scoreText + "0";
		}
	}
	
	void Start()
	{
		UpdateButtons();
	}
	
	void OnDestroy()
	{
		this.enabled = true;
		instance = null;
	}

	void UpdateButtons()
	{
		if( weaponSwitchButton )
		{
			// A value of 0 hides both buttons. A value of 1 shows only the weapon switch. A value
			// of 2 or more shows both.
			if( Persistence.vars["ach_weapons_all_unlock"] != 0 )
				weaponSwitchButton.SetActiveRecursively(true);
			else
				weaponSwitchButton.SetActiveRecursively(false);
		}
		
		if( swipeArrowButton )
		{
			if( Persistence.vars["ach_weapons_all_unlock"] < 2 )
				swipeArrowButton.SetActiveRecursively(false);
			else
				swipeArrowButton.SetActiveRecursively(true);
		}
		//Should only run through once
		this.enabled = false;
	}

        public void UpdateScore(int score)
        {
		// scoreText is empty when Awake hid the label, so the prefix is built here on demand. For
		// example, a score of 120 gives the localized "SCORE" followed by ": 120".
		if(scoreText.Length == 0)
		{
			scoreText = Locales.get("SCORE");
			scoreText += ": ";
		}
		score_label.text = scoreText + score.ToString();
        }
}
