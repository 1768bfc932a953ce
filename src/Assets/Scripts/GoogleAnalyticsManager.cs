/*
 * Gives the game one shared instance with entry points for logging screen views, events,
 * transactions and purchased items to analytics. It also has an Init method and a private check of
 * Constants.isGoogleAnalyticsEnable.
 */
using UnityEngine;

public class GoogleAnalyticsManager : Singleton<GoogleAnalyticsManager> {

	void OnEnable()
	{
	}	
	void OnDisable()
	{
	}

	public void Init()
	{
	}
	void EnableGoogleAnalytics()
	{
		if(Constants.isGoogleAnalyticsEnable)
		{
		}
	}

	public void GoogleAnalyticsLogScreens(string screenName)
	{
		
	}

	public void GoogleAnalyticsLogEvents(string EventCategory ,string EventAction, string EventLable,int value = 0)
	{
		
	}

	public void GoogleAnalyticsLogTransaction(string transactionId, string affiliation, float revenue)
	{
		
	}

	public void GoogleAnalyticsLogItem(string transactionId, string productName, string productSkuLastName, string productCategory, float revenue)
	{
		
	}
}
