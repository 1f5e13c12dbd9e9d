using UnityEngine;

public class Flurry
{
	protected static Flurry instance = null;
	
	public static Flurry sharedFlurry {
		get
		{
			if (instance == null)
			{
				// Every platform gets an instance; the editor gets the base class, iPhone and the other device builds (Android) their subclass.
				if (Application.platform == RuntimePlatform.IPhonePlayer)
					instance = new Flurry_ios();
				else if (Application.isEditor)
					instance = new Flurry();
				else
					instance = new Flurry_android();
			}
			return instance;
		}
		// The empty setter means instance can be replaced only through the protected field.
		protected set {}
	}

	
	public virtual void PostEvent(string eventName)
	{
	}
				
	
}

public class Flurry_ios : Flurry
{
}
