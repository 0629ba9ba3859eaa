using UnityEngine;

/// <summary>
/// Each method sends one GameAnalytics design event at once; the event id is the only data sent.
/// </summary>
public static class Analytics
{
	// Prepares for an event based upon what button was clicked to enter the shop
	public static void EventEnterShop(string type = "Button")
	{
		// GameAnalytics treats colons in a design event id as hierarchy separators, so each entry
		// type becomes its own sub-event under EnterShop.
		string eventname = "EnterShop:" + type;

		// Start it now
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent( eventname );

	}

	// Double Mode got started
	public static void EventDoubleStart()
	{
		string eventname = "DoubleStarted";

		// Start it now
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent( eventname );

	}

	// A try again was performed
	public static void EventDoubleTryAgain()
	{
		string eventname = "DoubleTryAgain";

		// Start it now
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent( eventname );

	}

	// Lost your deposit
	public static void EventLoseDeposit()
	{
		string eventname = "DepositLost";

		// Start it now
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent( eventname );

	}

	// Replaced a Deposit
	public static void EventDepositReload()
	{
		string eventname = "DepositReload";

		// Start it now
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent( eventname );

	}

	// Gemstone Exchange
	public static void EventGemExchange()
	{
		string eventname = "GemExchange";
		
		// Start it now
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent( eventname );
		
	}

	// First Run of the game
	public static void EventFirstRun()
	{
		string eventname = "FirstRun";
		
		// Start it now
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent( eventname );
	}

	// Social Button was Pressed
	public static void EventSocialButtonPressed()
	{
		string eventname = "SocialButtonPressed";
		
		// Start it now
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent( eventname );
	}

	// Login Success
	public static void EventLoginSuccess()
	{
		string eventname = "LoginSuccess";
		
		// Start it now
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent( eventname );
	}

	// Your Purchase Failed
	public static void EventPurchaseFail(string reason)
	{
		// The reason becomes a sub-event under PurchaseFail, so each distinct reason string is
		// counted separately.
		string eventname = "PurchaseFail:" + reason;
		
		// Start it now
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent( eventname );
	}
}
