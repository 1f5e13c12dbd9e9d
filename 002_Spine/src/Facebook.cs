/*
 * Provides a single shared Facebook object that is created lazily and kept across scene loads. On
 * Android it is the plugin-backed subclass. In the editor, on iOS and on other platforms, init,
 * share and logout do nothing. IsLoggedIn only reports a flag that subclasses set.
 */
using UnityEngine;

public class FacebookNative : MonoBehaviour {	
	
	public enum ResultType
	{
		OK,
		ERROR
	};
	
	protected static FacebookNative _instance;
	
	protected bool loggedIn = false;
	/// <summary>
	/// Static, and reset to -1 whenever the Android subclass reports a login.
	/// </summary>
	public static float timeSinceValidShare = -1;
	protected bool loginCanceled = false;

	public static FacebookNative sharedFacebook
	{
		get
		{
			// Created lazily once and kept across scene loads; the editor and platforms other than
			// iOS and Android get the no-op base class.
			if( _instance == null )
			{
				GameObject go = new GameObject();
				go.name = "Facebook";
				DontDestroyOnLoad(go);
				
				if (Application.isEditor)
				{
					_instance = go.AddComponent<FacebookNative>();
				}
				else
				{
					if (Application.platform == RuntimePlatform.IPhonePlayer)
					{
						_instance = go.AddComponent<Facebook_iOS>();
					}
					else if (Application.platform == RuntimePlatform.Android)
					{
						_instance = go.AddComponent<Facebook_Android>();
					}
					else
					{
						_instance = go.AddComponent<FacebookNative>();
					}
				}
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Because these defaults do nothing, a Share made in the editor never calls its listener.
	/// </summary>
	public virtual void InitFacebook()
	{}
	public virtual void Share(string message, string caption, string description, string name, string imageName, IFacebookResultListener resultListener)
	{}
	
	public virtual bool IsLoggedIn()
	{
		return loggedIn;
	}
	
	public virtual void Logout()
	{}
	
}
