/*
 * If not logged in, starts a login when the scene starts, then checks every frame; once logged in,
 * it sets goToAchievements and loads the campaign screen.
 */
using UnityEngine;

public class FacebookLoader : MonoBehaviour 
{
	void Start ()
	{
		if (FacebookNative.sharedFacebook.IsLoggedIn() == false)
		{
			FacebookNative.sharedFacebook.InitFacebook();
		} 
	}
	
	void Update ()
	{
		if (FacebookNative.sharedFacebook.IsLoggedIn())
		{
			Persistence.vars["goToAchievements"] = 1;
			
			GoBack();
		}
	}
	
	private void GoBack()
	{
		Transitioner.load_campaign_screen();
	}

}
