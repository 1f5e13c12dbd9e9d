/*
 * Initializes the Facebook SDK, persists across scenes and offers static share and page-link
 * helpers. Awake stores the latest controller in a static field that Share depends on, and
 * OnDestroy clears it. Share results become the global FacebookShareSucceeded or
 * FacebookShareFailed events. The time scale drops to 0 while the SDK hides the game.
 */
using UnityEngine;
using Facebook.Unity;
using System;

public class FacebookController : MonoBehaviour
{
    /// <summary>
    /// Fixed link used as the content URL of every share.
    /// </summary>
    System.Uri shareLink = new System.Uri("https://play.google.com/store/apps/details?id=com.norvinor.texasvamp");

    private static FacebookController instance = null;

    void Awake()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }

        DontDestroyOnLoad(gameObject);

        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we want to stop the game running in the background.
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }
    

    /// <summary>
    /// Only the title, description and image are passed on. Message, name and callback are ignored,
    /// and the result always goes to ShareLinkCallback. imageUri must be an absolute URI, or the
    /// Uri constructor throws.
    /// </summary>
    public static void Share(string message, string contentTitle, string contentDescription, string name, string imageUri, FacebookDelegate<IShareResult> callback)
    {
        Uri photoUri = new System.Uri(imageUri);

        // Share with the additional properties
        FB.ShareLink(contentURL: instance.shareLink, contentTitle: contentTitle, contentDescription: contentDescription, photoURL: photoUri, callback: instance.ShareLinkCallback);
    }

    public static void LikePage()
    {
        Application.OpenURL("https://m.facebook.com/ExampleGamePage/");
    }

    private void ShareLinkCallback(IShareResult result)
    {
        // Cancellation counts as a failure. Success is reported whether or not a post id comes
        // back.
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
            GlobalEventManager.Events.FacebookShareFailed();
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            Debug.Log(result.PostId);
            GlobalEventManager.Events.FacebookShareSucceeded();
        }
        else
        {
            Debug.Log("ShareLink success!");
            GlobalEventManager.Events.FacebookShareSucceeded();
        }
    }
}
