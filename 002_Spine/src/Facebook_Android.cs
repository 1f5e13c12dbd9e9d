/*
 * Connects the game to the Android Java plugin for login, logout and sharing. Requests go out as
 * static Java calls, and results come back as strings sent to FacebookResponse on this object.
 * When logged in, Share posts at once; otherwise it queues the request and starts a login, and a
 * later response replays the queued share while a result listener is still set. The listener gets
 * OK or ERROR for one post and is then cleared.
 */
using System.Collections.Generic;
using UnityEngine;
public class Facebook_Android: FacebookNative 
{
	/// <summary>
	/// Requests recorded while logged out; FacebookResponse takes them from the front, one per
	/// response.
	/// </summary>
	List<FBActionA> actionQueue= new List<FBActionA>();
	private IFacebookResultListener resultListener;

	private void Awake()
	{
		// Awake runs inside AddComponent, so the shared instance is set here before the base
		// getter assigns it too.
		_instance = this;
		Debug.Log("=FB= ja se probudio!!!");
		
		if(gameObject == null)
		{
			Debug.LogError("nema!");
		}
		
		Debug.Log("=FB= my object " + gameObject.name);
		
		loggedIn = false;
		
		// Tells the plugin which object name and method to message with results, so these
		// responses only arrive while this object keeps its name.
		LBSetUnityFacebookResponder(gameObject.name, "FacebookResponse");
	}
	
	public override void InitFacebook()
	{
		// Clears any earlier cancel so that a share queued before this login can be replayed.
		loginCanceled = false;
		LBFacebookAuthorize();
	}
	
	public void LBFacebookLogout()
	{
		AndroidJavaClass _JaneClass = new AndroidJavaClass( "norvinor.JaneActivity" );
		_JaneClass.CallStatic("FacebookLogout");
		Debug.Log (" FacebookLogout Odgovor FB: >> ");
	}
	
	public void LBFacebookAuthorize()
	{
		AndroidJavaClass _JaneClass = new AndroidJavaClass( "norvinor.JaneActivity" );
		_JaneClass.CallStatic("FaceBookInit");
		Debug.Log (" Authorize Odgovor FB: >> ");
	}
	//obavjestava plugin gdje da se vraca
	public void LBSetUnityFacebookResponder(string objectName, string methodName)
	{
		AndroidJavaClass _JaneClass = new AndroidJavaClass( "norvinor.JaneActivity" );
		_JaneClass.CallStatic("Responder", objectName, methodName);
		Debug.Log (" Responder Odgovor FB: >> ");
	}
	
	//poziva plugin za share
   public void LBFacebookShare(string message, string caption, string description, 
								string name, string imageName ){
		// The plugin gets a fixed message text, with name, caption and description placed in its
		// caption, description and link slots, and imageName both added to a fixed page address
		// and passed on its own.
		string mess = "Join Jane Wilde in the fight against the undead!";
		string cap =  name;
		string des = caption;
		string lnk = description;
		string src = "http://www.facebook.com/pages/Example-Page/0000000000?ref=hl#" + imageName;
		
		AndroidJavaClass _JaneClass = new AndroidJavaClass( "norvinor.JaneActivity" );
		
		_JaneClass.CallStatic("FacebookShare",mess, cap, des, lnk, src, imageName);
		Debug.Log (" FacebookShare Odgovor FB: >> ");
	}
	
	public override void Share(string message, string caption, string description, string name, string imageName, IFacebookResultListener resultListener)
	{
		
		 
		// Stored before either branch so that the response handler can report the outcome, or
		// replay the queue, with it.
		this.resultListener = resultListener;
		
		
		// While logged out, the share is queued and a login is started; nothing is posted until a
		// logged_in response triggers the replay below.
		if (!loggedIn)
		{
			Debug.Log("In Share" + loggedIn);
			FBActionA act = new FBActionA();
			act.action = FBActionA.ActionType.SHARE;
			act.message = message;
			act.caption = caption;
			act.description = description;
			act.name = name;
			act.imgLink = imageName;
			actionQueue.Add(act);
			InitFacebook();
		}
		else
		{
			Debug.Log("In Share else  " + loggedIn);
			Debug.Log("In Share message  >> "+ message + " caption >> "+ caption+ " description >> "+description + " name >> "+ name + " imageName >> "+imageName);
			// A wait message is shown while the plugin posts.
			JaneMessageDialog.sharedDialog.SetText(Locales.get("FB_SHARE_WAIT"));
			JaneMessageDialog.sharedDialog.BlockFor(100);
			LBFacebookShare(message, caption, description, name, imageName);
			

		}
	}
	
	
	//logout u facebook
	public override void Logout()
	{
		LBFacebookLogout();
	}
	
	
	// ovo je funckija preko koje se obrađuju odgovori iz FB plugina
	
	void FacebookResponse(string response)
	{
		
		Debug.Log(" Facebook Response FB JAVA: >> "+response);
		// Each known response string sets the login state or reports a post result; any other
		// string changes nothing but still reaches the queue check.
		if (response == "logged_in")
		{
			loggedIn = true;
			timeSinceValidShare = -1;
			Debug.Log("logged_in");
		}
		else if( response == "logged_out" )
		{
			Debug.Log("logged_out");
			loggedIn = false;
		}
		 	else if ( response == "login_canceled" )
		{
			Debug.Log("login_canceled");
			loginCanceled = true;
			JaneMessageDialog.sharedDialog.SetText("FB_LOGIN_CANCELED");
			JaneMessageDialog.sharedDialog.Unblock();
		}
		else if (response == "post_failed")
		{
			Debug.Log ("post_failed");
			resultListener.OnFacebookResult(ResultType.ERROR);
			resultListener = null;
		}
		else if (response == "post_success")
		{
			Debug.Log ("post_success");
			resultListener.OnFacebookResult(ResultType.OK);
			resultListener = null;
		}
		else if (response == "no_internet")
		{
			Debug.Log("no_internet");
			// Returning early skips the queue, so queued actions stay in place and cannot be
			// replayed until another Share stores a listener.
			resultListener = null;
			return;
		}
		
		// Example: a Share while logged out queues an action and stores the listener; the
		// logged_in response then removes that action and calls Share again, which now posts
		// directly.
		if(actionQueue.Count != 0 && resultListener != null)
		{
			FBActionA act = actionQueue[0];
			Debug.Log (" action " + act);
			
			// After a canceled login, the queued action is discarded, not retried.
			if(loginCanceled)
			{
				Debug.Log (" loginCanceled ");
				actionQueue.RemoveAt(0);
		 	}
			else
			{
				actionQueue.RemoveAt(0);
				Debug.Log (" actionQueue.RemoveAt(0) ");
	
				if(act.action == FBActionA.ActionType.SHARE)
				{
					Debug.Log (" Share actionQueue.RemoveAt(0) ");
					Share(act.message, act.caption, act.description, act.name, act.imgLink, resultListener);
				}
			}
		}



	}
}
