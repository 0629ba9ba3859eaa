/*
 * Checks the table through the same calls the host makes. Each test opens a scene, presses Dealer
 * methods and settles the engine clock, then asserts on labels, active objects, sounds, analytics
 * ids and saved prefs. Open resets the static Dealer state and the random seed every time, and
 * wipes prefs and leaderboard reports unless a restart is asked for; that is how saving and
 * loading are tested across two scenes. Stack swaps the deck for named cards, so Score can deal a
 * chosen hand and keep it whole.
 */
using System;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

// Dealer, the engine's loop and the prefs are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TableTests
{
	// Starts the table as the host does, on fresh prefs unless it is a restart.
	static Scene Open(bool restart = false, bool autoHold = false)
	{
		// A restart keeps the prefs and leaderboard reports, so the new scene loads what the
		// previous one saved.
		if (!restart)
		{
			PlayerPrefs.DeleteAll();
			Social.Reports.Clear();
		}
		// The statics outlive a scene, so they are reset here; on a restart the loaded prefs win,
		// as the returning-player test sees $1,230 after Money is reset to 1000.
		Dealer.Money = 1000;
		Dealer.Diamonds = 25;
		Dealer.Phase = Phase.Init;
		// A fixed seed makes the shuffle repeatable between runs.
		UnityEngine.Random.InitState(7);
		GameAnalytics.Sent.Clear();
		Scene scene = Scene.Build(autoHold);
		scene.Settle();
		return scene;
	}

	static void Press(Scene scene, Action button)
	{
		button();
		scene.Settle();
	}

	// Only these cards are dealt, in a shuffled order.
	static void Stack(Scene scene, string cards)
	{
		// Names are value then suit as Scene builds them; First throws when a name matches no
		// card.
		scene.Dealer.Deck = cards.Split(' ').Select(name => scene.Cards.First(c => c.gameObject.name == name)).ToList();
	}

	// Deals the five stacked cards, holds them all and draws.
	static Dealer Score(Scene scene, string cards)
	{
		Stack(scene, cards);
		Dealer d = scene.Dealer;
		Press(scene, d.DealStart);
		// Hold toggles, so one press per slot holds all five and the draw keeps exactly the
		// stacked hand.
		Enumerable.Range(0, 5).ToList().ForEach(d.Hold);
		Press(scene, d.Draw);
		return d;
	}

	static string Slots(Scene scene)
	{
		return string.Join(" ", Enumerable.Range(0, 5).Select(i => scene.SlotCard(i)?.gameObject.name ?? "--"));
	}

	static string Top(Dealer d)
	{
		return d.TopMessage.text;
	}

	[Fact]
	public void FirstStartShowsTheHintAndSavesTheMoney()
	{
		Dealer d = Open().Dealer;
		Assert.True(d.FirstStartHint.activeSelf);
		Assert.Equal(new[] { "FirstRun", "LoginSuccess" }, GameAnalytics.Sent);
		Assert.Equal(900, d.TopScore);
		Assert.Equal(10000, d.CurrentPosition);
		Assert.True(d.IsLogined);
		Assert.Equal("$1,000", d.MoneyInfo.text);
		Assert.Equal("---", d.smartPosLabel.text);
		Assert.True(d.TopUI.activeSelf);
		Assert.False(d.TopUIIPad.activeSelf);
		// The starting balance is saved under Credits on the first start.
		Assert.Equal(1000, ZPlayerPrefs.GetFloat("Credits"));
	}

	[Fact]
	public void ReturningPlayerGetsTheSavedBalanceOnATablet()
	{
		Dealer first = Open().Dealer;
		Dealer.Money = 1230;
		Dealer.Diamonds = 3;
		first.ShowMoney();
		// The tablet size is set just for this Open and restored after, so later tests see
		// 1920x1080 again.
		Screen.SetResolution(1024, 768, true);
		Dealer d = Open(restart: true).Dealer;
		Screen.SetResolution(1920, 1080, true);
		Assert.False(d.FirstStartHint.activeSelf);
		Assert.Equal("$1,230", d.MoneyInfo.text);
		Assert.Equal("3", d.DiamondsInfo.text);
		Assert.True(d.TopUIIPad.activeSelf);
		Assert.False(d.TopUI.activeSelf);
		Assert.Equal("---", d.iPadPosLabel.text);
		// The expected size is 8 × 16/9 ≈ 14.22 divided by the 4:3 aspect of about 1.333, which
		// gives about 10.67.
		Assert.Equal(8f * 16 / 9 / (1024f / 768), Camera.main.orthographicSize, 3);
	}

	[Fact]
	public void BetStepsBetweenTheLimitsAndIsLockedDuringAHand()
	{
		Scene scene = Open();
		Dealer d = scene.Dealer;
		string After(int times, Action button)
		{
			for (int i = 0; i < times; i++)
			{
				button();
			}
			return d.BetInfo.text;
		}
		// The bet starts at 10, the lowest, so a decrease only shows the message and disables
		// Bet-.
		d.BetDecrease();
		Assert.Equal("You reached min bet!", Top(d));
		Assert.False(d.BetMinusButton.isEnabled);
		// Nine presses from 10 reach 100 and five more reach 200, so the step is 10 below 100 and
		// 20 up to 200; one press then adds 100.
		Assert.Equal("BET: 100", After(9, d.BetIncrease));
		Assert.Equal("BET: 200", After(5, d.BetIncrease));
		Assert.Equal("BET: 300", After(1, d.BetIncrease));
		Assert.Equal("BET: 100", After(2, d.BetDecrease));
		// From 100, five presses of 20 reach 200 and eight of 100 reach 1000; the press after that
		// leaves it at 1000.
		Assert.Equal("BET: 1000", After(13, d.BetIncrease));
		Assert.Equal("You reached max bet!", Top(d));
		Assert.Equal(Color.yellow, d.BetInfo.color);
		Assert.False(d.BetPlusButton.isEnabled);
		Assert.Equal("BET: 1000", After(1, d.BetIncrease));
		Assert.Equal("BET: 10", After(17, d.BetDecrease));
		Press(scene, d.DealStart);
		Press(scene, d.CloseFirstDealHint);
		// During a hand the bet cannot change, so the increase leaves 10.
		Assert.Equal("BET: 10", After(1, d.BetIncrease));
	}

	[Fact]
	public void DealTakesTheBetAndShowsFiveCardsFaceUp()
	{
		Scene scene = Open();
		Dealer d = scene.Dealer;
		Press(scene, d.DealStart);
		// The bet of 10 is taken from 1000 when the cards are dealt, and the new balance is saved
		// at once.
		Assert.Equal("$990", d.MoneyInfo.text);
		Assert.Equal(990, ZPlayerPrefs.GetInt("Credits"));
		Assert.Equal(5, Slots(scene).Split(' ').Where(c => c != "--").Distinct().Count());
		// One Shove and one Place sound are played per dealt card.
		Assert.Equal(5, scene.Speaker.Played.Count(s => s == "Shove"));
		Assert.Equal(5, scene.Speaker.Played.Count(s => s == "Place"));
		Assert.Equal("Select cards you want to hold", Top(d));
		Assert.True(d.FirstDealHint.activeSelf);
		Assert.True(d.DrawButton.activeSelf);
		Assert.False(d.DealButton.activeSelf);
	}

	[Fact]
	public void WinningCardsAreHighlightedAndAutoHeld()
	{
		Scene scene = Open(autoHold: true);
		// Exactly five cards are stacked, so all of them are dealt, in shuffled order; the test
		// checks by name which slots hold the aces.
		Stack(scene, "A♠ A♥ 2♣ 7♦ 9♠");
		Press(scene, scene.Dealer.DealStart);
		for (int i = 0; i < 5; i++)
		{
			bool ace = scene.SlotCard(i).gameObject.name.StartsWith("A");
			Assert.Equal(ace, scene.Dealer.Highlights[i].activeSelf);
			Assert.Equal(ace, scene.Dealer.HoldIcons[i].activeSelf);
		}
	}

	[Fact]
	public void DealRefusesABetAboveTheDepositAndLosesItBelowTheMinimum()
	{
		Scene scene = Open();
		Dealer d = scene.Dealer;
		d.BetIncrease();
		// After one increase the bet is 20, above the 15 held, so the deal is refused and the
		// money is untouched.
		Dealer.Money = 15;
		Press(scene, d.DealStart);
		Assert.Equal("Bet is higher than deposit!", Top(d));
		Assert.Equal(15, Dealer.Money);
		// With 5 left, below the lowest bet of 10, the deposit counts as lost, the 20-minute
		// countdown starts and its time is saved.
		Dealer.Money = 5;
		Press(scene, d.DealStart);
		Assert.True(d.LostDeposit.activeSelf);
		Assert.Contains("DepositLost", GameAnalytics.Sent);
		Assert.Equal("20:00", d.TimeToGift.text);
		Assert.True(ZPlayerPrefs.HasKey("Time"));
	}

	[Fact]
	public void HoldTogglesTheIcon()
	{
		Scene scene = Open();
		Press(scene, scene.Dealer.DealStart);
		scene.Dealer.Hold(2);
		Assert.True(scene.Dealer.HoldIcons[2].activeSelf);
		scene.Dealer.Hold(2);
		Assert.False(scene.Dealer.HoldIcons[2].activeSelf);
	}

	[Fact]
	public void DrawReplacesTheUnheldCardsWithNewOnesAndANoWinCollects()
	{
		Scene scene = Open();
		Dealer d = scene.Dealer;
		// The ten values are all different, with no straight and no five of one suit among them,
		// so whatever is drawn the hand wins nothing and dealt cards cannot come back.
		Stack(scene, "2♣ 3♦ 4♥ 5♠ 7♣ 8♦ 9♥ 10♠ Q♣ K♦");
		Press(scene, d.DealStart);
		d.Hold(0);
		string[] dealt = Slots(scene).Split(' ');
		Press(scene, d.Draw);
		string[] drawn = Slots(scene).Split(' ');
		Assert.Equal(dealt[0], drawn[0]);
		Assert.Empty(drawn.Skip(1).Intersect(dealt));
		Assert.Equal(5, drawn.Where(c => c != "--").Distinct().Count());
		Assert.False(d.HoldIcons[0].activeSelf);
		Assert.False(d.Result.activeSelf);
		Assert.True(d.DealButton.activeSelf);
		// A hand with no win leaves the balance at 990, the starting 1000 less the bet.
		Assert.Equal("$990", d.MoneyInfo.text);
	}

	[Theory]
	[InlineData("A♠ K♠ Q♠ J♠ 10♠", "Royal Flush", "Win: $8,000 and 7 Diamonds")]
	[InlineData("9♥ K♥ Q♥ J♥ 10♥", "Straight Flush", "Win: $500 and 6 Diamonds")]
	[InlineData("7♣ 7♦ 7♥ 7♠ 2♣", "Four of a kind", "Win: $250 and 5 Diamonds")]
	[InlineData("3♣ 3♦ 3♥ 9♠ 9♣", "Full house", "Win: $90 and 4 Diamonds")]
	[InlineData("2♦ 6♦ 9♦ J♦ K♦", "Flush", "Win: $60 and 3 Diamonds")]
	[InlineData("A♣ 2♦ 3♥ 4♠ 5♣", "Straight", "Win: $40 and 2 Diamonds")]
	[InlineData("8♣ 8♦ 8♥ K♠ 2♣", "Three of a kind", "Win: $30")]
	[InlineData("5♣ 5♦ J♥ J♠ 2♣", "Two pair", "Win: $20")]
	[InlineData("Q♣ Q♦ 3♥ 7♠ 9♣", "Jacks or better", "Win: $10")]
	[InlineData("10♣ 10♦ 3♥ 7♠ 9♣", null, "")]
	public void HandsScoreByThePayTable(string cards, string result, string win)
	{
		// With the bet at 10 each win is the multiplier times 10, such as 800 for the royal flush;
		// diamonds come only from a straight up, A-2-3-4-5 counts as a straight, and tens pay
		// nothing.
		Dealer d = Score(Open(), cards);
		Assert.Equal(win, Top(d));
		Assert.Equal(result, d.Result.activeSelf ? d.Result.GetComponent<UILabel>().text : null);
	}

	[Fact]
	public void FirstWinShowsItsHintOnceAndLaterBigWinsTheMessage()
	{
		Scene scene = Open();
		// The first win shows its hint in place of the big-win message and its sound.
		Dealer d = Score(scene, "2♦ 6♦ 9♦ J♦ K♦");
		Assert.True(d.FirstWinHint.activeSelf);
		Assert.False(d.BigWinMessage.activeSelf);
		Assert.DoesNotContain("Win", scene.Speaker.Played);
		Press(scene, d.CloseFirstWinHint);
		Press(scene, d.Collect);
		// The same flush on a later hand brings the big-win message, and closing it stops the
		// sound.
		Score(scene, "2♦ 6♦ 9♦ J♦ K♦");
		Assert.True(d.BigWinMessage.activeSelf);
		Assert.Equal("BigWin", scene.Speaker.Played.Last());
		d.CloseBigWinMessage();
		Assert.Equal("(stop)", scene.Speaker.Played.Last());
		// The win hint, once shown, does not return after a restart.
		Dealer again = Score(Open(restart: true), "Q♣ Q♦ 3♥ 7♠ 9♣");
		Assert.False(again.FirstWinHint.activeSelf);
	}

	[Fact]
	public void DoubleUpDoublesARightGuessAndSellsANewTryAfterAWrongOne()
	{
		Scene scene = Open();
		Dealer d = Score(scene, "Q♣ Q♦ 3♥ 7♠ 9♣");
		Press(scene, d.DoubleStart);
		Assert.Contains("DoubleStarted", GameAnalytics.Sent);
		Assert.Equal("Choose Red or Black suit", d.BottomMessage.text);
		// Both stacked cards are red, so the red guesses win, doubling 10 to 20 and then 40.
		Stack(scene, "2♥ 3♦");
		Press(scene, () => d.DoubleSuitSelected(1));
		Assert.Equal("Win : $20", Top(d));
		Assert.Equal("Try one more time or collect!", d.BottomMessage.text);
		Assert.True(d.DoubleButton.GetComponent<DoubleButtonEffect>().Glow.activeSelf);
		Press(scene, d.DoubleStart);
		Press(scene, () => d.DoubleSuitSelected(1));
		Press(scene, d.DoubleStart);
		Press(scene, () => d.DoubleSuitSelected(3));
		Assert.True(d.DoubleFailDialog.activeSelf);
		Assert.Equal("4", d.PriceInDiamonds.text);
		Press(scene, d.BuyNewTry);
		// The new try costs the 4 diamonds shown, so 25 becomes 21.
		Assert.Equal(21, Dealer.Diamonds);
		Assert.Contains("DoubleTryAgain", GameAnalytics.Sent);
		Press(scene, () => d.DoubleSuitSelected(1));
		Press(scene, d.Collect);
		// The retry keeps the 40 and the right guess doubles it to 80, so the balance is 990 + 80
		// = 1070.
		Assert.Equal("$1,070", d.MoneyInfo.text);
	}

	[Fact]
	public void AFailedDoubleOpensTheShopWhenDiamondsAreShortAndGivingUpPaysNothing()
	{
		Scene scene = Open();
		Dealer d = Score(scene, "Q♣ Q♦ 3♥ 7♠ 9♣");
		Press(scene, d.DoubleStart);
		// Both stacked cards are black, so the red guess fails.
		Stack(scene, "2♣ 3♠");
		Press(scene, () => d.DoubleSuitSelected(1));
		Assert.Equal("1", d.PriceInDiamonds.text);
		Dealer.Diamonds = 0;
		// With no diamonds the new try opens the shop instead.
		Press(scene, d.BuyNewTry);
		Assert.True(d.ShopUI.activeSelf);
		Assert.Contains("EnterShop:DoubleTryAgain", GameAnalytics.Sent);
		Press(scene, d.ExitShop);
		Press(scene, d.DoubleFailed);
		// Giving up pays nothing: the balance stays at 990 after the bet, the slots empty and a
		// new deal is offered.
		Assert.Equal("$990", d.MoneyInfo.text);
		Assert.Equal("-- -- -- -- --", Slots(scene));
		Assert.True(d.DealButton.activeSelf);
	}

	[Fact]
	public void CollectAddsTheWinAndReportsANewBest()
	{
		Scene scene = Open();
		Dealer d = Score(scene, "Q♣ Q♦ 3♥ 7♠ 9♣");
		d.CloseFirstWinHint();
		d.Collect();
		// 0.1 s is halfway through the 0.2 s growth of the money pop, so the label is larger than
		// normal.
		Engine.Step(0.1f);
		Assert.True(d.MoneyInfo.transform.localScale.x > 1);
		scene.Settle();
		Assert.Equal("$1,000", d.MoneyInfo.text);
		Assert.Equal("Coin", scene.Speaker.Played.Last());
		// The collected balance of 1000 is the single score reported; it brings the first rank,
		// with its arrow and hint.
		Assert.Equal(1000, Social.Reports.Single().Score);
		Assert.Equal("1⬆", d.smartPosLabel.text);
		Assert.True(d.FirstRatedHint.activeSelf);
		Assert.True(d.DealButton.activeSelf);
	}

	[Fact]
	public void LostDepositCountsDownStopsOnPauseAndRefills()
	{
		Scene scene = Open();
		Dealer d = scene.Dealer;
		Dealer.Money = 0;
		Press(scene, d.DealStart);
		// The countdown is 1200 s; after 125.5 s, 1074.5 s remain, which shows as 17:55 (17 × 60 +
		// 55 = 1075).
		scene.Wait(125.5f);
		Assert.Equal("17:55", d.TimeToGift.text);
		// While paused, engine time passing does not move the countdown.
		Press(scene, () => Engine.Pause(true));
		scene.Wait(10);
		Assert.Equal("17:55", d.TimeToGift.text);
		Press(scene, () => Engine.Pause(false));
		// The saved time keeps whole seconds, and a real second may pass on the way.
		Assert.Contains(d.TimeToGift.text, new[] { "20:00", "19:59" });
		// 1201 s more of engine time runs the countdown out, refilling the deposit to $500 and
		// sending the reload event.
		scene.Wait(1201);
		Assert.False(d.LostDeposit.activeSelf);
		Assert.Equal("$500", d.MoneyInfo.text);
		Assert.Contains("DepositReload", GameAnalytics.Sent);
	}

	[Fact]
	public void ARestartWorksTheCountdownOutFromTheTimeOfTheLoss()
	{
		Scene scene = Open();
		Dealer.Money = 0;
		scene.Dealer.ShowMoney();
		Dealer d = Open(restart: true).Dealer;
		Assert.Equal("20:00", d.TimeToGift.text);
		// A loss 1075 s ago leaves 1200 − 1075 = 125 s, shown as 02:05.
		ZPlayerPrefs.SetString("Time", DateTime.Now.AddSeconds(-1075).ToString());
		d = Open(restart: true).Dealer;
		Assert.True(d.LostDeposit.activeSelf);
		Assert.Contains(d.TimeToGift.text, new[] { "02:05", "02:04" });
		// 21 minutes is past the 20-minute countdown, so the restart refills the deposit at once.
		ZPlayerPrefs.SetString("Time", DateTime.Now.AddMinutes(-21).ToString());
		d = Open(restart: true).Dealer;
		Assert.False(d.LostDeposit.activeSelf);
		Assert.Equal("$500", d.MoneyInfo.text);
		// The next loss counts from its own time, not from the refilled one.
		Dealer.Money = 0;
		d.ShowMoney();
		d = Open(restart: true).Dealer;
		Assert.Equal("20:00", d.TimeToGift.text);
	}

	[Fact]
	public void ABalanceOfExactlyTheMinimumBetIsNotALostDeposit()
	{
		Scene scene = Open();
		Dealer.Money = 10;
		scene.Dealer.ShowMoney();
		scene = Open(restart: true);
		// A balance of exactly 10 still covers the lowest bet, so no loss is shown even after the
		// resume.
		Press(scene, () => Engine.Pause(false));
		Assert.False(scene.Dealer.LostDeposit.activeSelf);
		Assert.Equal("$10", scene.Dealer.MoneyInfo.text);
	}

	[Fact]
	public void TheShopFromTheLostDepositDialogCanRefill()
	{
		Scene scene = Open();
		Dealer d = scene.Dealer;
		Dealer.Money = 0;
		Press(scene, d.DealStart);
		Press(scene, d.GoShopLostDeposit);
		Assert.True(d.ShopUI.activeSelf);
		Assert.Contains("EnterShop:LostDeposit", GameAnalytics.Sent);
		Press(scene, d.RefillDepositFromShop);
		Press(scene, d.ExitShop);
		scene.Wait(1201);
		Assert.False(d.LostDeposit.activeSelf);
		Assert.Equal("$0", d.MoneyInfo.text);
	}

	[Fact]
	public void TheShopClosesOverlaysClearsHoldsAndPutsThePhaseBack()
	{
		Scene scene = Open();
		Dealer d = scene.Dealer;
		Press(scene, d.DealStart);
		Press(scene, d.CloseFirstDealHint);
		d.Hold(1);
		d.ShowPayTable();
		scene.SocialGP.LeaderBoardUI.SetActive(true);
		// Entering the shop closes the pay table and leaderboard, drops the holds and sets the
		// InShop phase; leaving it restores the Deal phase.
		d.GoShop("Top");
		Assert.Contains("EnterShop:Top", GameAnalytics.Sent);
		Assert.True(d.ShopUI.activeSelf);
		Assert.False(d.PayTable.activeSelf);
		Assert.False(scene.SocialGP.LeaderBoardUI.activeSelf);
		Assert.False(d.HoldIcons[1].activeSelf);
		Assert.Equal(Phase.InShop, Dealer.Phase);
		d.ExitShop();
		Assert.Equal(Phase.Deal, Dealer.Phase);
	}

	[Fact]
	public void PayTableOpensOverTheTableAndCloses()
	{
		Dealer d = Open().Dealer;
		d.CloseFirstStartHint();
		d.ShowPayTable();
		Assert.True(d.PayTable.activeSelf);
		// The pay table uses the InShop phase while open and puts back the phase it interrupted.
		Assert.Equal(Phase.InShop, Dealer.Phase);
		d.ClosePayTable();
		Assert.False(d.PayTable.activeSelf);
		Assert.False(d.FadedBackground.activeSelf);
		Assert.Equal(Phase.Init, Dealer.Phase);
	}

	[Fact]
	public void ClosedHintsDoNotComeBackAfterARestart()
	{
		Scene scene = Open();
		Dealer d = scene.Dealer;
		d.CloseFirstStartHint();
		Press(scene, d.DealStart);
		Press(scene, d.CloseFirstDealHint);
		Assert.Equal(Phase.Deal, Dealer.Phase);
		d.ShowFirstRatedHint();
		d.CloseFirstRatedHint();
		scene = Open(restart: true);
		// Closed hints stay closed after a restart; this scene also scores a win to reach the
		// points where the deal and rated hints would appear.
		d = Score(scene, "Q♣ Q♦ 3♥ 7♠ 9♣");
		Assert.False(d.FirstStartHint.activeSelf);
		Assert.False(d.FirstDealHint.activeSelf);
		d.CloseFirstWinHint();
		Press(scene, d.Collect);
		Assert.False(d.FirstRatedHint.activeSelf);
	}

	[Fact]
	public void ThePositionShowsWhichWayItMoved()
	{
		Scene scene = Open();
		Dealer d = scene.Dealer;
		// A rival at 5000 is above the reported 1200, so the rank is 2, shown going up in green.
		Social.AddScore("rival", 5000, "YOUR_LEADERBOARD_ID");
		scene.SocialGP.AddScoreToLeaderBoard(1200);
		scene.SocialGP.GetWeeklyPosition();
		Assert.Equal("2⬆", d.smartPosLabel.text);
		Assert.Equal(Color.green, d.smartPosLabel.color);
		// A third score of 3000 pushes the rank down to 3, shown in yellow; an unchanged rank then
		// shows no arrow.
		Social.AddScore("third", 3000, "YOUR_LEADERBOARD_ID");
		scene.SocialGP.GetWeeklyPosition();
		Assert.Equal("3⬇", d.smartPosLabel.text);
		Assert.Equal(Color.yellow, d.smartPosLabel.color);
		scene.SocialGP.GetWeeklyPosition();
		Assert.Equal("3", d.smartPosLabel.text);
	}

	[Fact]
	public void ACardMovesToItsSlotFlipsAndFadesBack()
	{
		Scene scene = Open();
		Card card = scene.Cards[0];
		SpriteRenderer renderer = card.GetComponent<SpriteRenderer>();
		Sprite face = renderer.sprite;
		card.Deal(3, 1);
		// After 0.5 s the card is still in flight showing its back, with the Shove sound played.
		scene.Wait(0.5f);
		Assert.Same(scene.Back, renderer.sprite);
		Assert.Equal("Shove", scene.Speaker.Played.Last());
		scene.Settle();
		Assert.Equal(Table.Slot[3], card.transform.position);
		Assert.Same(face, renderer.sprite);
		// A settled card lies on slot 3, shows its face, is turned 180 degrees on y and has played
		// Place.
		Assert.Equal(180, card.transform.rotation.eulerAngles.y);
		Assert.Equal("Place", scene.Speaker.Played.Last());
		card.Discard();
		scene.Wait(0.1f);
		Assert.True(renderer.color.a < 1);
		scene.Settle();
		// Discarding fades the card, then puts it back at x = 18 fully opaque.
		Assert.Equal(new Vector3(18, 0, 0), card.transform.position);
		Assert.Equal(1, renderer.color.a);
	}

	[Fact]
	public void EachAnalyticsEventSendsItsId()
	{
		GameAnalytics.Sent.Clear();
		Analytics.EventEnterShop();
		Analytics.EventDoubleStart();
		Analytics.EventDoubleTryAgain();
		Analytics.EventLoseDeposit();
		Analytics.EventDepositReload();
		Analytics.EventGemExchange();
		Analytics.EventFirstRun();
		Analytics.EventSocialButtonPressed();
		Analytics.EventLoginSuccess();
		Analytics.EventPurchaseFail("Cancelled");
		// Each helper sends its own fixed id, with the shop entry tagged Button and the purchase
		// failure carrying its reason.
		Assert.Equal(new[] { "EnterShop:Button", "DoubleStarted", "DoubleTryAgain", "DepositLost", "DepositReload", "GemExchange",
			"FirstRun", "SocialButtonPressed", "LoginSuccess", "PurchaseFail:Cancelled" }, GameAnalytics.Sent);
	}
}
