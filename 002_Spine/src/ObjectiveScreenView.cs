/*
 * Shows the level objective panel when a requestObjectiveScreen event asks for the start, death or
 * end state. It fills the three texts from the level's star awards or, in survival mode, the
 * score, and plays a matching Spine animation. A press on the mask closes the panel and runs that
 * state's follow-up: resume play, fail the level, or add newly earned stars and grant rewards. On
 * the end screen, texts and stars start hidden and a coroutine shows them after waitAtEnd seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SolmeLin;
using System.Collections;
using Spine.Unity;

public class ObjectiveScreenView : Panel {
	public enum State{Close, Start, Death, End, Pause}

	[Header("Objectives")]
	public Text objective1;
	public Text objective2;
	public Text objective3;

	[Header("Stars")]
	public Image star1;
	public Image star2;
	public Image star3;

	[Header("Mask")]
	public EventTrigger maskTrigger;

    [Header("Spine Animation")]
    private SkeletonGraphic skeletonGraphics;
	public float waitAtEnd = 0.5f;
	/// <summary>
	/// Stars saved for this level once CheckStars has run, counted only outside survival mode.
	/// </summary>
	private int _stars;
	private int _starsBefore;

	public override bool Subscribe(){
		if(base.Subscribe()){
			GlobalEventManager.Events.requestObjectiveScreen+=OnObjectiveScreenRequest;
			return true;
		}
		return false;
	}
	public override bool Unsubscribe(){
		if(base.Unsubscribe()){
			GlobalEventManager.Events.requestObjectiveScreen-=OnObjectiveScreenRequest;
			return true;
		}
		return false;
	}
	
	private void OnObjectiveScreenRequest(ObjectiveScreenView.State newState){
        Open ();
        EventManager.PostEvent(EventManager.EType.SCORE_SCREEN_APPEAR, this);

		// Clearing first leaves exactly one mask callback, for the state being shown.
		maskTrigger.triggers.Clear ();
		if (newState == ObjectiveScreenView.State.End) {
			Level.current.isFinshed = true;
			Level.current.check_level_time ();
			GlobalEventManager.Events.levelTimeStopped ();

			// Stars saved by earlier runs, so only the ones this run adds reach allStars.
			_starsBefore = 0;
			foreach (int saved in PersistantData.Data.levels[Level.current.levelDescriptor.name].stars) if (saved > 0) _starsBefore++;

			// Must run after _starsBefore is counted and before the saved stars are read below.
			LevelLogic.instance.CheckStars ();

			if(PersistantData.Data.gameMode != GameMode.SURVIVAL)
			{
				_stars = 0;
				// Indexes 0 to 2 assume at least three star awards and three saved star entries.
				StarAwardDescriptor sa = Level.current.levelDescriptor.starAwards[0];
			
				objective1.text = sa.displayText;
				if(PersistantData.Data.levels[Level.current.levelDescriptor.name].stars[0] > 0) {
					star1.sprite = UIResourceManager.Resources.ui["star"];
					_stars++;
				}

				sa = Level.current.levelDescriptor.starAwards[1];
				objective2.text = sa.displayText;
				if(PersistantData.Data.levels[Level.current.levelDescriptor.name].stars[1] > 0) {
					star2.sprite = UIResourceManager.Resources.ui["star"];
					_stars++;	
				}

				sa = Level.current.levelDescriptor.starAwards[2];
				objective3.text = sa.displayText;
				if(PersistantData.Data.levels[Level.current.levelDescriptor.name].stars[2] > 0) {
					star3.sprite = UIResourceManager.Resources.ui["star"];
					_stars++;
				}
			}
			else
			{
                string sscore = Locales.get("SCORE");
                objective2.text = sscore;
				objective3.text = PersistantData.Data.score.ToString();
				objective1.text = "Survival Mode";
			}

			objective1.enabled = false;
			objective2.enabled = false;
			objective3.enabled = false;
			star1.enabled = false;
			star2.enabled = false;
			star3.enabled = false;
            // WaitForSeconds uses scaled time, so DisplayEnd would never finish while timeScale
            // was zero.
            Time.timeScale = 1f;
			StartCoroutine(DisplayEnd());

			maskTrigger.AddEventTriggerListener (EventTriggerType.PointerDown, OnEndCallback);	

			Audio.stop_music ();

			// Input stays off while the end screen is up.
			GlobalEventManager.Events.toggleInput(false);

            if (skeletonGraphics != null)
            {
                skeletonGraphics.AnimationState.SetAnimation(0, "state2_EndLevel", false);
            }
		}
		else if(newState == ObjectiveScreenView.State.Start)
		{
            maskTrigger.AddEventTriggerListener(EventTriggerType.PointerDown, OnStartCallback);

			if(PersistantData.Data.gameMode != GameMode.SURVIVAL)
			{
				objective1.text = Level.current.levelDescriptor.starAwards[0].displayText;
				objective2.text = Level.current.levelDescriptor.starAwards[1].displayText;
				objective3.text = Level.current.levelDescriptor.starAwards[2].displayText;
			}
			else
			{
                string sscore = Locales.get("SCORE");
                objective2.text = sscore + ":";
				objective3.text = PersistantData.Data.score.ToString();
				objective1.text = "Survival Mode";
			}

            if (skeletonGraphics != null)
            {
                skeletonGraphics.AnimationState.SetAnimation(0, "state1_StartLevel", false);
            }
        }
		else if(newState == ObjectiveScreenView.State.Death)
		{
            maskTrigger.AddEventTriggerListener(EventTriggerType.PointerDown, OnDeathCallback);
			if(PersistantData.Data.gameMode != GameMode.SURVIVAL)
			{
				objective1.text = "FAILED!";
				objective1.color = Color.red;
				objective2.text = "FAILED!";
				objective2.color = Color.red;
				objective3.text = "FAILED!";
				objective3.color = Color.red;
			}
			else
			{
                string sscore = Locales.get("SCORE");
                objective2.text = sscore + ":";
				objective3.text = PersistantData.Data.score.ToString();
				objective1.text = "Survival Mode";
			}

            if (skeletonGraphics != null)
            {
                skeletonGraphics.AnimationState.SetAnimation(0, "state3_Dead", false);
            }

			Audio.play ("LoseScreen");
        }
		else
		{
			// Close and Pause close the panel, posting the closed events after the appear one above.
			Close();
		}
	}

	IEnumerator DisplayEnd(){
		yield return new WaitForSeconds (waitAtEnd);
        objective1.enabled = true;
        objective2.enabled = true;
        objective3.enabled = true;
        star1.enabled = true;
        star2.enabled = true;
        star3.enabled = true;
    }

    public void OnStartCallback(BaseEventData data)
    {
        Close();
		GlobalEventManager.Events.requestHUDToggle(true);
        Time.timeScale = 1f;
    }

	public void OnEndCallback(BaseEventData data)
	{
		// Example: 1 star saved before and 3 now adds 2; Max stops the total from dropping when
		// fewer are counted.
		PersistantData.Data.allStars += Mathf.Max(0, _stars - _starsBefore);
        Close();

		// Passes one more than the stars counted, e.g. 3 for 2 stars.
		RewardController.Rewards.GenerateLevelReward (Level.current.levelDescriptor.rewards, _stars+1);

	}

	public void OnDeathCallback(BaseEventData data){
		Close ();
		Level.current.paused = false;
		DataLoader.Data.sessionData.status = "STATUS_FAIL";
		LevelLogic.instance.level_failed ();
	}

	public override void Close(){
        // Stops a pending DisplayEnd, so the items it would show stay hidden.
        StopAllCoroutines();
        EventManager.PostEvent(EventManager.EType.SCORE_SCREEN_CLOSED, this);
		this.gameObject.SetActive(false);
		GlobalEventManager.Events.endScreenClosed ();
	}

    public override void Open()
    {
        base.Open();
        if (skeletonGraphics == null)
        {
            // Open runs at the top of OnObjectiveScreenRequest, so the graphic is cached before
            // any animation is set.
            skeletonGraphics = GetComponentInChildren<SkeletonGraphic>();
        }

        

    }

}
