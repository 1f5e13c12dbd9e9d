/*
 * Holds the ad rules: a version, how many interstitial requests to hold back, and per-provider
 * descriptors that order the providers for interstitials and for videos, each with a display cap.
 * Create picks between a rules file saved in persistent storage and a bundled JSON resource,
 * keeping the saved one only when its version is higher, then sorts both lists. Download fetches
 * remote rules; when their version is higher, it copies them in, sorts them, saves them to the
 * same file and raises rulesChanged so AdsProvider rebuilds its lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


[Serializable]
public class AdsProviderRules
{
    [Serializable]
    public class ProviderRuleDescriptor
    {

        /// <summary>
        /// Must equal an IAdProvider name for AdsProvider to use the entry.
        /// </summary>
        public string name = string.Empty;
        /// <summary>
        /// Ascending sort keys; the default -1 puts a descriptor ahead of any with order 0 or more.
        /// </summary>
        public int interstitialsOrder = -1;
        public int videosOrder = -1;
        /// <summary>
        /// Shows in a row before AdsProvider rotates to the next provider.
        /// </summary>
        public int numberOfDisplaysForInterstitials = 1;
        public int numberOfDisplaysForVideos = 1;

        public ProviderRuleDescriptor()
        {

        }

        public ProviderRuleDescriptor Clone()
        {
            ProviderRuleDescriptor clone = new ProviderRuleDescriptor();
            clone.name = this.name;
            clone.interstitialsOrder = this.interstitialsOrder;
            clone.videosOrder = this.videosOrder;
            clone.numberOfDisplaysForInterstitials = this.numberOfDisplaysForInterstitials;
            clone.numberOfDisplaysForVideos = this.numberOfDisplaysForVideos;
            return clone;
        }
    }

    /// <summary>
    /// A candidate replaces the current rules only with a strictly higher version.
    /// </summary>
    public int version = 1;

    public int numberOfTriesBeforeShowingInterstitial;
    public List<ProviderRuleDescriptor> orderOfProvidersForInterstitials;
    public List<ProviderRuleDescriptor> orderOfProvidersForVideos;

    private AdsProviderRules() { }

    public static AdsProviderRules Create()
    {
        return Load();
    }

    private static AdsProviderRules Load()
    {
        AdsProviderRules defaultRules = null;
        AdsProviderRules loadedRules = null;
        AdsProviderRules ret = null;

        string fileString = string.Empty;

        string filePath = Application.persistentDataPath + "/adr.txt";
        if (File.Exists(filePath))
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open))
            {
                using (StreamReader rw = new StreamReader(fs))
                {
                    fileString = rw.ReadToEnd();
                }
            }
            loadedRules = JsonUtility.FromJson<AdsProviderRules>(fileString);
        }

        TextAsset json = Resources.Load("adsrules") as TextAsset;
        if (json != null)
        {
            defaultRules = JsonUtility.FromJson<AdsProviderRules>(json.text);
        }
        else
        {
            // Used when the resource is missing: one descriptor shared by both lists, with order
            // -1, one display each, zero held-back tries and version 1.
            defaultRules = new AdsProviderRules();
            defaultRules.orderOfProvidersForInterstitials = new List<ProviderRuleDescriptor>();
            ProviderRuleDescriptor ruleDescriptor = new ProviderRuleDescriptor();
            ruleDescriptor.name = "chartboost";
            defaultRules.orderOfProvidersForInterstitials.Add(ruleDescriptor);
            defaultRules.orderOfProvidersForVideos = new List<ProviderRuleDescriptor>();
            defaultRules.orderOfProvidersForVideos.Add(ruleDescriptor);
        }

        // With bundled version 3, a saved version 4 is used, while a saved version 3 or lower is
        // ignored.
        ret = defaultRules;
        if (defaultRules != null && loadedRules != null)
        {
            if (defaultRules.version < loadedRules.version)
            {
                ret = loadedRules;
            }
        }
        ret.SortIt();
        return ret;
    }


    public void Save()
    {
        string fileString = JsonUtility.ToJson(this);
        string filePath = Application.persistentDataPath + "/adr.txt";
        FileStream fs = null;
        // Truncate empties an existing file, so a shorter JSON leaves no old bytes behind.
        // Disposing the StreamWriter also closes fs.
        if (File.Exists(filePath))
        {
            fs = new FileStream(filePath, FileMode.Truncate);
        }
        else
        {
            fs = new FileStream(filePath, FileMode.CreateNew);
        }
        using (StreamWriter rw = new StreamWriter(fs))
        {
            rw.Write(fileString);
        }
        fs = null;
    }

    private void LoadFromString(string loadedRules)
    {

    }

    /// <summary>
    /// A coroutine run by AdsProvider's StartCoroutine that resumes once the request finishes. An
    /// empty body leaves the rules untouched, and a parse or copy exception is logged without
    /// raising rulesChanged.
    /// </summary>
    public IEnumerator Download()
    {
        WWW www = new WWW("http://content.example/game/achievements/adsrules.json");
        yield return www;
        if (www.text.Length > 0)
        {
            try
            {
                AdsProviderRules loadedRules = JsonUtility.FromJson<AdsProviderRules>(www.text);
                if (loadedRules.version > this.version)
                {
                    this.CopyFrom(loadedRules);
                    this.SortIt();
                    this.Save();

                    if (rulesChanged != null) { rulesChanged(); }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("ADS::bad download! " + e.Message);
            }
        }
    }

    public AdsProviderVoidDelegate rulesChanged;

    /// <summary>
    /// List.Sort is unstable, so equal order values can come out in any order. For example, orders
    /// 2, 0, 1 become 0, 1, 2.
    /// </summary>
    private void SortIt()
    {
        if (orderOfProvidersForInterstitials != null)
        {
            orderOfProvidersForInterstitials.Sort(delegate (ProviderRuleDescriptor x, ProviderRuleDescriptor y)
            {
                if (x.interstitialsOrder < y.interstitialsOrder)
                {
                    return -1;
                }
                else if (x.interstitialsOrder > y.interstitialsOrder)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            });
        }

        if (orderOfProvidersForVideos != null)
        {
            orderOfProvidersForVideos.Sort(delegate (ProviderRuleDescriptor x, ProviderRuleDescriptor y)
            {
                if (x.videosOrder < y.videosOrder)
                {
                    return -1;
                }
                else if (x.videosOrder > y.videosOrder)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            });
        }
    }

    private void CopyFrom(AdsProviderRules other)
    {
        // The lists are new, but the descriptors in them are the same objects as in other. They are
        // copied first, so a missing list throws before the version and the try count change.
        this.orderOfProvidersForInterstitials = new List<ProviderRuleDescriptor>(other.orderOfProvidersForInterstitials);
        this.orderOfProvidersForVideos = new List<ProviderRuleDescriptor>(other.orderOfProvidersForVideos);
        this.version = other.version;
        this.numberOfTriesBeforeShowingInterstitial = other.numberOfTriesBeforeShowingInterstitial;


    }
}
