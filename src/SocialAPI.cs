using UnityEngine;
using UnityEngine.SocialPlatforms;

// Google Play sign-in and the weekly leaderboard.
public class SocialAPI : MonoBehaviour
{
	private const string LeaderboardID = "YOUR_LEADERBOARD_ID";

	public Dealer Dealer;
	public GameObject LeaderBoardUI;

	void Start()
	{
		Social.localUser.Authenticate(success => {
			if (success)
			{
				Dealer.IsLogined = true;
				Analytics.EventLoginSuccess();
				GetWeeklyPosition();
			}
		});
	}

	public void AddScoreToLeaderBoard(float score)
	{
		if (Dealer.IsLogined)
		{
			Social.ReportScore((long)score, LeaderboardID, success => {});
		}
	}

	// Hands this week's rank to the Dealer; 0 when it can't be had.
	public void GetWeeklyPosition()
	{
		var leaderboard = Social.CreateLeaderboard();
		leaderboard.id = LeaderboardID;
		leaderboard.timeScope = TimeScope.Week;
		leaderboard.LoadScores(success => {
			Dealer.ShowRating(success ? leaderboard.localUserScore.rank : 0);
		});
	}

	public void CloseLeaderboardUI()
	{
		LeaderBoardUI.SetActive(false);
	}
}
