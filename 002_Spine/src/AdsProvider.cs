/*
 * Routes interstitial and rewarded-video requests across a set of ad providers, created once and
 * kept alive across scene loads through a static instance. Providers are registered by name, and
 * the rules object then rebuilds both provider lists from its ordered descriptors and display
 * caps. It rebuilds them again whenever a newer rule set arrives. Each show request starts at the
 * selected provider, falls through to the next ready one, and advances the selection once a
 * provider reaches its display cap. Provider reward and failure results are forwarded to the
 * public delegate fields, and a queued command can trigger one interstitial on the next map load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AdsProvider : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last AdsProvider to wake is the one reached through it.
    /// </summary>
    public static AdsProvider instance;

    public static readonly string LocationDefault = "Default";

    /// <summary>
    /// Indexes into the two provider lists. A rules rebuild can leave them past the end, so each
    /// Show method resets them to 0 before use.
    /// </summary>
    private int selectedInterstitialProvider;
    private int selectedVideoProvider;

    private List<IAdProvider> interstitialProviders = new List<IAdProvider>(6);
    private List<IAdProvider> videoProviders = new List<IAdProvider>(6);
    /// <summary>
    /// Lets rule descriptors refer to providers by name; a rule name with no entry here is skipped.
    /// </summary>
    private Dictionary<string, IAdProvider> nameToIADProvider = new Dictionary<string, IAdProvider>(6);

    private AdsProviderRules rules;
    private bool ignoreRulesOnNextInterstitial;
    private int interstitialsTriedSoFar;

    public enum Command
    {
        SHOW_INTERSTITIAL_ON_MAP_LOAD
    }

    private LinkedList<KeyValuePair<Command, float>> schedule = new LinkedList<KeyValuePair<Command, float>>();

    void Awake()
    {
        instance = this;

        // Keeps this object, its providers and its mapLoaded subscription across scene loads;
        // OnDestroy removes the subscription.
        DontDestroyOnLoad(gameObject);
        this.Initialize();
    }
    void OnDestroy()
    {
        GlobalEventManager.Events.mapLoaded -= OnMapLoaded;
    }

    bool allAdsViewsBlocked = false;

    /// <summary>
    /// While this is false, ShowInterstitial returns without counting the try or raising the
    /// failure delegate.
    /// </summary>
    private bool interstitialsAllowed
    {
        get
        {
            return (PersistantData.Data.ads < 100);
        }
    }

    private void Initialize()
    {
        // Each provider gets the same two internal handlers, so a result reaches whatever
        // delegates are attached to the public fields when it fires.
        VungleAdProvider vungle = new VungleAdProvider();
        vungle.Initialize();
        vungle.SetOnVideRewardedHandler(this.OnVideoRewardedInternal);
        vungle.SetOnVideFailedHandler(this.OnVideFailedInternal);
        videoProviders.Add(vungle);
        nameToIADProvider[vungle.name] = vungle;

        FyberProvider fyber = new FyberProvider();
        fyber.Initialize();
        fyber.SetOnVideRewardedHandler(this.OnVideoRewardedInternal);
        fyber.SetOnVideFailedHandler(this.OnVideFailedInternal);
        interstitialProviders.Add(fyber);
        videoProviders.Add(fyber);
        nameToIADProvider[fyber.name] = fyber;

        SupersonicProvider supersonic = new SupersonicProvider();
        supersonic.Initialize();
        supersonic.SetOnVideRewardedHandler(this.OnVideoRewardedInternal);
        supersonic.SetOnVideFailedHandler(this.OnVideFailedInternal);
        interstitialProviders.Add(supersonic);
        videoProviders.Add(supersonic);
        nameToIADProvider[supersonic.name] = supersonic;

        UnityAdProvider unityProvider = new UnityAdProvider();
        unityProvider.Initialize();
        unityProvider.SetOnVideRewardedHandler(this.OnVideoRewardedInternal);
        unityProvider.SetOnVideFailedHandler(this.OnVideFailedInternal);
        interstitialProviders.Add(unityProvider);
        videoProviders.Add(unityProvider);
        nameToIADProvider[unityProvider.name] = unityProvider;


        // The lists filled above are replaced at once by OnAdRulesChanged. Only the name map and
        // the handlers survive from this setup; order and membership come from the rules.
        this.selectedInterstitialProvider = 0;
        this.selectedVideoProvider = 0;

        rules = AdsProviderRules.Create();
        rules.rulesChanged += this.OnAdRulesChanged;
        this.OnAdRulesChanged();
        StartCoroutine(rules.Download());
        allAdsViewsBlocked = false;
        GlobalEventManager.Events.mapLoaded += OnMapLoaded;
    }

    private void MoveToNextInterstitialProvider()
    {
        this.selectedInterstitialProvider++;
        if (this.selectedInterstitialProvider >= interstitialProviders.Count)
        {
            this.selectedInterstitialProvider = 0;
        }
    }

    private void MoveToNextVideoProvider()
    {
        this.selectedVideoProvider++;
        if (this.selectedVideoProvider >= this.videoProviders.Count)
        {
            this.selectedVideoProvider = 0;
        }
    }

    // event hanlders

    private void OnVideoRewardedInternal()
    {
        if (this.onVideoRewarded != null) { this.onVideoRewarded(); }
    }

    private void OnVideFailedInternal()
    {
        if (this.onVideoFailedToDisplay != null) { this.onVideoFailedToDisplay(); }
    }

    private void OnAdRulesChanged()
    {
        // Descriptors arrive sorted by their order fields, so providers are added in rule order. A
        // provider named in both lists is the same object in each, with separate interstitial and
        // video counters and caps.
        int count = rules.orderOfProvidersForInterstitials.Count;
        this.interstitialProviders.Clear();
        for (int i = 0; i < count; ++i)
        {
            IAdProvider prov = null;
            if (nameToIADProvider.TryGetValue(rules.orderOfProvidersForInterstitials[i].name, out prov))
            {
                prov.maxNumberOfInterstitialDisplays = rules.orderOfProvidersForInterstitials[i].numberOfDisplaysForInterstitials;
                this.interstitialProviders.Add(prov);
            }
        }

        count = rules.orderOfProvidersForVideos.Count;
        this.videoProviders.Clear();
        for (int i = 0; i < count; ++i)
        {
            IAdProvider prov = null;
            if (nameToIADProvider.TryGetValue(rules.orderOfProvidersForVideos[i].name, out prov))
            {
                prov.maxNumberOfVideoDisplays = rules.orderOfProvidersForVideos[i].numberOfDisplaysForVideos;
                this.videoProviders.Add(prov);
            }
        }

        Debug.LogWarning("ADS::Ad rules changed");
        Debug.LogWarning("ADS::Interstitials:");
        foreach (IAdProvider p in this.interstitialProviders)
        {
            Debug.LogWarning("ADS::\t " + p.name);
        }
        Debug.LogWarning("ADS::Videos:");
        foreach (IAdProvider p in this.videoProviders)
        {
            Debug.LogWarning("ADS::\t " + p.name);
        }
    }



    public void ShowInterstitial(string location)
    { 
        Debug.LogWarning("ADS::Trying to show interstitial");
        if (!interstitialsAllowed)
        {
            return;
        }

        // Blocked requests return before the try counter, so they do not count toward the
        // held-back tries.
        if (allAdsViewsBlocked) { return; }

        // With numberOfTriesBeforeShowingInterstitial 2, the first two calls raise the counter to
        // 1 and 2 and return. The third finds 2 not below 2, goes on and resets it, so one call in
        // three reaches a provider. A pending ignore flag skips the counting once and leaves the
        // counter unchanged.
        if (!ignoreRulesOnNextInterstitial && interstitialsTriedSoFar < rules.numberOfTriesBeforeShowingInterstitial)
        {
            interstitialsTriedSoFar++;
            return;
        }
        if (ignoreRulesOnNextInterstitial) { ignoreRulesOnNextInterstitial = false; }
        else { interstitialsTriedSoFar = 0; }

        Debug.LogWarning("ADS::Looking for interstitial provider");
        if (this.interstitialProviders.Count == 0)
        {
            if (this.onInterstitialFailedToDisplay != null) { this.onInterstitialFailedToDisplay(); }
            return;
        }
        if (this.selectedInterstitialProvider >= this.interstitialProviders.Count) { this.selectedInterstitialProvider = 0; }
        int firstTriedProvider = this.selectedInterstitialProvider;
        // Tries each provider at most once, starting from the selected one. With three providers
        // and the index at 1, it visits 1, 2, 0 and stops back at 1. The first ready provider
        // shows and returns; each one not ready is asked to cache and skipped.
        do
        {
            IAdProvider provider = interstitialProviders[this.selectedInterstitialProvider];

            if (provider.HasInterstitialReady())
            {
                provider.ShowInterstitial(location);
                // Relies on the provider counting its own shows inside ShowInterstitial. With a
                // cap of 3, the third show resets the count to 0 and moves the selection on.
                if (provider.numberOfInterstitialsDisplayed >= provider.maxNumberOfInterstitialDisplays)
                {
                    provider.numberOfInterstitialsDisplayed = 0;
                    this.MoveToNextInterstitialProvider();
                }
                return;
            }
            else
            {
                provider.CacheInterstitial(location);
                this.MoveToNextInterstitialProvider();
            }

        } while (firstTriedProvider != this.selectedInterstitialProvider);

        if (this.onInterstitialFailedToDisplay != null) { this.onInterstitialFailedToDisplay(); }
    }

    public void IgnoreRulesOnNextInterstitial()
    {
        ignoreRulesOnNextInterstitial = true;
    }

    public bool HasVideo()
    {
        int count = this.videoProviders.Count;
        for (int i = 0; i < count; ++i)
        {
            if (videoProviders[i].HasVideoReady())
            {
                return true;
            }
        }
        return false;
    }

    public void ShowVideo(string location)
    {
        // Unlike interstitials, videos face no ads-count check and no try counter; only the block
        // flag stops them.
        if (allAdsViewsBlocked) { return; }

        if (this.videoProviders.Count == 0)
        {
            if (this.onVideoFailedToDisplay != null) { this.onVideoFailedToDisplay(); }
            return;
        }
        if (this.selectedVideoProvider >= this.videoProviders.Count) { this.selectedVideoProvider = 0; }
        int firstTriedProvider = this.selectedVideoProvider;

        do
        {
            IAdProvider provider = videoProviders[this.selectedVideoProvider];

            if (provider.HasVideoReady())
            {
                provider.ShowVideo(location);
                if (provider.numberOfVideosDisplayed >= provider.maxNumberOfVideoDisplays)
                {
                    provider.numberOfVideosDisplayed = 0;
                    this.MoveToNextVideoProvider();
                }
                return;
            }
            else
            {
                provider.CacheVideo(location);
                this.MoveToNextVideoProvider();
            }

        } while (firstTriedProvider != this.selectedVideoProvider);

        if (this.onVideoFailedToDisplay != null) { this.onVideoFailedToDisplay(); }
    }

    public AdsProviderVoidDelegate onVideoRewarded;
    public AdsProviderVoidDelegate onVideoFailedToDisplay;
    public AdsProviderVoidDelegate onInterstitialFailedToDisplay;

    public void BlockAdsViews()
    {
        this.allAdsViewsBlocked = true;
    }

    public void AllowAdsViews()
    {
        this.allAdsViewsBlocked = false;
    }

    public void ScheduleIntestitialOnMap(float delay = 0)
    {
        schedule.AddLast(new KeyValuePair<Command, float>(Command.SHOW_INTERSTITIAL_ON_MAP_LOAD, delay));
    }

    void OnMapLoaded()
    {
        // Handles at most one command per map load. After the first match the node is removed and
        // the loop returns at once, so it never steps from a removed node. Two queued entries need
        // two map loads.
        for (var i = schedule.First; i != null; i = i.Next)
        {
            if (i.Value.Key == Command.SHOW_INTERSTITIAL_ON_MAP_LOAD)
            {
                ShowInterstitial(LocationDefault);
                schedule.Remove(i);
                return;
            }
        }
    }
}
