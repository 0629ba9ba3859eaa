// Stand-in for the GameAnalytics service: it prints each design event id and keeps the ids sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static List<string> Sent = new List<string>();

		public static void NewDesignEvent(string eventName)
		{
			System.Console.WriteLine("GameAnalytics: " + eventName);
			Sent.Add(eventName);
		}
	}
}
