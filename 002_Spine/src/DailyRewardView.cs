/*
 * Runs the daily reward panel as a small state machine, Idle then Spinning then Done, with the
 * claim button advancing it. On request it fetches the number of spins due, greys out the days
 * beyond them, moves the indicator to the last due day and draws one reward per spin. Each spin
 * and shot moves the highlight one day back toward the first. When no spins remain, the next tap
 * hands the rewards to the reward offer, records the claim and closes the panel.
 */
using SolmeLin;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardView : Panel, IRewardable
{
    [Header("UI Components")]
    public Text labelTitle;
    public Text labelInfo;
    public Text labelDays;
    public Button buttonClaim;
    public RectTransform dayIconContainer;
    public Image dayIconPrefab;
    public RectTransform dayIndicator;
    public Image[] days;
    public Spine.Unity.SkeletonGraphic skeletonGraphics;

    [Header("State")]
    public State state = State.Idle;

    [Header("Attachments")]
    public Image tongue;
    [Header("Attachments")]
    public Image mask;
    [Header("Attachments")]
    public Image hat;

    /// <summary>
    /// Spins left; each Shoot lowers it by one, and Spin indexes days with it, so Spin needs it to
    /// be one or more.
    /// </summary>
    public int spinCount;

    public enum State
    {
        Idle,
        Spinning,
        Done
    }

    /// <summary>
    /// Returns a copy of the drawn rewards, which the reward offer reads on claim.
    /// </summary>
    public LevelReward[] GetReward()
    {
        return _rewards.ToArray();
    }

    List<LevelReward> _rewards = new List<LevelReward>(7);


    #region Panel API
    public const string SPIN_TO_SHOOT = "SPIN_TO_SHOOT";
    public const string TAP_TO_SHOOT = "TAP_TO_SHOOT";
    public const string TAP_TO_COLLECT = "TAP_TO_COLLECT";
    public const string TAP_TO_CLOSE = "TAP_TO_CLOSE";
    public const string TAP_TO_SPIN_AGAIN = "TAP_TO_SPIN_AGAIN";
    public override bool Initialize()
    {
        if (base.Initialize())
        {
            // Called with 0 on the first successful Initialize, so the panel opens itself at
            // startup when spins are due.
            OnDailyRewardViewRequest(0);
            return true;
        }
        return false;
    }

    void OnDailyRewardViewRequest(int days)
    {
        spinCount = RewardController.ResolveSpinCount();


        // With no spins due, the panel stays closed and nothing else changes.
        if (spinCount == 0)
        {
            return;
        }

        // Greys out the days past the due ones: with 7 days and 3 spins, days[6] down to days[3]
        // get the inactive material and days[2] is highlighted.
        for (int i = 0; i < this.days.Length - spinCount; i++)
        {
            this.days[this.days.Length - (i + 1)].material = UIResourceManager.Resources.inactiveMaterial;
        }

        Image highlightBG = this.days[spinCount - 1];
        highlightBG.sprite = UIResourceManager.Resources.ui["day_highlight_icon"];

        // The indicator is reparented to the highlighted day and centred on it.
        dayIndicator.SetParent(highlightBG.rectTransform, true);
        dayIndicator.anchoredPosition = Vector2.zero;
        dayIndicator.localScale = Vector3.one;

        // A new request offers only its own rewards, not those of an earlier one.
        _rewards.Clear();
        for (int i = 0; i < spinCount; i++)
        {
            // One reward is drawn per spin from the daily reward definitions.
            _rewards.Add(RewardController.Rewards.SelectReward(Definitions.dailyRewards.rewards));
        }

        if (spinCount > 0)
        {
            Open();
        }
    }

    public override void Close()
    {
        // Closing allows ad views again and stops any animation coroutine before the base panel
        // closes.
        AdsProvider.instance.AllowAdsViews();
        StopAllCoroutines();
        base.Close();
    }

    public override void Open()
    {
        base.Open();
        EnterIdleState();
    }
    #endregion

    #region ISubscribable
    public override bool Subscribe()
    {
        if (base.Subscribe())
        {
            GlobalEventManager.Events.requestDailyRewardView += OnDailyRewardViewRequest;
            buttonClaim.onClick.AddListener(OnDailyClick);
            return true;
        }
        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            GlobalEventManager.Events.requestDailyRewardView -= OnDailyRewardViewRequest;
            buttonClaim.onClick.RemoveListener(OnDailyClick);
            return true;
        }
        return false;
    }
    #endregion

    private void OnDailyClick()
    {
        if (state == State.Idle)
        {
            Spin();
        }
        else if (state == State.Spinning)
        {
            Shoot();
        }
        else if (state == State.Done)
        {
            // Done with spins left starts another spin; with none left, the tap claims the
            // rewards.
            if (spinCount > 0)
            {
                Spin();
            }
            else
            {
                GlobalEventManager.Events.requestRewardOffer(this, RewardOfferType.Claim);
                RewardController.OnDailyRewardClaimed();
                Close();
            }
        }
    }

    private void EnterIdleState()
    {
        labelInfo.text = Locales.get(SPIN_TO_SHOOT);

        // Hat and mask each show with even odds; the tongue shows exactly when the mask is hidden.
        hat.enabled = UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f;
        mask.enabled = UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f;
        tongue.enabled = !mask.enabled;

        skeletonGraphics.AnimationState.SetAnimation(0, "Idle", true);
        state = State.Idle;
    }

    //Spinning state
    private void Spin()
    {
        // Resets the day after the current one, if any. With 3 spins left, days[3] gets the plain
        // greyed icon and days[2] the highlight; after a shot leaves 2, the next spin greys
        // days[2] and highlights days[1].
        if (spinCount <= days.Length - 1)
        {
            Image nextDay = days[spinCount];
            nextDay.sprite = UIResourceManager.Resources.ui["day_icon"];
            nextDay.material = UIResourceManager.Resources.inactiveMaterial;
        }

        Image oldDay = days[spinCount - 1];
        oldDay.sprite = UIResourceManager.Resources.ui["day_highlight_icon"];
        dayIndicator.SetParent(oldDay.rectTransform);
        dayIndicator.anchoredPosition = Vector2.zero;

        labelInfo.text = Locales.get(TAP_TO_SHOOT);

        // Stops a running shot coroutine so its delayed animation change cannot replace the roll
        // loop.
        StopAllCoroutines();
        StartCoroutine(RollState());
        Audio.play("PistolReload");

        state = State.Spinning;
    }

    IEnumerator RollState()
    {
        skeletonGraphics.AnimationState.SetAnimation(0, "Start Roll", false);
        // The start roll plays for 0.1 s before the looping roll takes over.
        yield return new WaitForSeconds(0.1f);
        skeletonGraphics.AnimationState.SetAnimation(0, "Roll Loop", true);
    }

    private void Shoot()
    {
        Audio.play("PistolShot");
        Audio.play("ZombieMoan");
        Audio.play("Squish");

        StopAllCoroutines();
        StartCoroutine(ShootState());

        spinCount--;

        // Last spin used: the indicator is hidden and the first day greyed, and the next tap
        // claims.
        if (spinCount == 0)
        {
            labelInfo.text = Locales.get(TAP_TO_COLLECT);
            dayIndicator.gameObject.SetActive(false);

            days[0].sprite = UIResourceManager.Resources.ui["day_icon"];
            days[0].material = UIResourceManager.Resources.inactiveMaterial;
        }
        else
        {
            labelInfo.text = Locales.get(TAP_TO_SPIN_AGAIN);
        }

        state = State.Done;
    }

    IEnumerator ShootState()
    {
        skeletonGraphics.AnimationState.SetAnimation(0, "Shoot", false);
        // The shot plays for 0.3 s before the looping aftermath takes over.
        yield return new WaitForSeconds(0.3f);
        skeletonGraphics.AnimationState.SetAnimation(0, "Aftermath", true);
    }
}
