/*
 * Calls static methods of an Android Java class through AndroidJavaClass to poll, flag and spend
 * earned points. Awake stores the instance and keeps it across scene loads, and Start polls once.
 * While tapjoyIsEnter is set, Update polls every 0.05 seconds and clears the flag after five
 * polls. GetUpdatePointsTapjoy credits a coin string to the shop, then calls the spend method.
 */
using UnityEngine;

public class Tapjoy : MonoBehaviour {
	public static Tapjoy tapjoy = null;
	
	public float starttimetapjoy;
	
	public bool tapjoyIsEnter=false;
	
	
	public bool CatchSuccess=false;
	public bool CanSpend=false;
	public bool CanUpdate=false;


	
	public  void GetCatchPointsTapjoy()
	{
		Debug.Log("GetCatchPointsTapjoy  >>>>> ");

		AndroidJavaClass c = new AndroidJavaClass("norvinor.JaneActivity");
		int actions=c.CallStatic<int>("TapTap");
		Debug.Log("Prosao tap >>" + actions);

	}
	void Awake()
	{
		tapjoy = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Start()
	{
		GetCatchPointsTapjoy ();
	}
	
	public bool TapjoyCatchSuccess()
	{
		Debug.Log("TapjoyCatchSuccess  >>>>> ");
		AndroidJavaClass c = new AndroidJavaClass("norvinor.JaneActivity");
		bool state =c.CallStatic<bool>("Earnedpoints");
		return state;
	}
	public void TapjoyCatchState(bool state)
	{
		Debug.Log("TapjoyCatchState  >>>>> ");
		AndroidJavaClass c = new AndroidJavaClass("norvinor.JaneActivity");
		int return_state =c.CallStatic<int>("SetEarnedpointsState",state);
		Debug.Log("TapjoyCatchState  >>>>> " + return_state);
	}

	int i = 0;
	int y = 0;


	public void GetUpdatePointsTapjoy(string coins)
	{
		// int.Parse throws on text that isn't an integer, and then the shop is not credited.
		Debug.Log("Prosao coins >>>>>>>" + int.Parse(coins));
		Shop.sharedShop.GoldReceived(int.Parse(coins));
		GetSpendPointsTapjoy ();
	}

	public void GetSpendPointsTapjoy()
	{
		AndroidJavaClass c = new AndroidJavaClass("norvinor.JaneActivity");
		int spend = c.CallStatic<int>("TapTapSpend");
		Debug.Log("GetTapSpend   >>>>>>   " + spend);
	}

	void Update()
	{
		if(tapjoyIsEnter)
		{
			
			starttimetapjoy+=Time.deltaTime;
			if(starttimetapjoy>=0.05f)
			{
				i++;
				GetCatchPointsTapjoy();
				starttimetapjoy=0.0f;

				if(i>=5)
				{
					i=0;
					tapjoyIsEnter=false;

				}
			}
		}
	}
}
