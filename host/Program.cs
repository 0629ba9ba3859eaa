/*
 * Runs the poker table from the console. It builds the scene, runs the engine until nothing is
 * pending, and prints the table. Each typed line is split into a command word and an optional
 * number. A switch pairs the word with two things: whether its button could be pressed now, and
 * the Dealer method that button calls. A pressed command is followed by another Settle and Print,
 * so each printed block shows the table after that press has fully played out.
 */
using System;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;

// The console start: it sets the table, runs the player loop and turns each typed command into the call that
// the scene's button makes. Options: the screen size as WIDTHxHEIGHT (1920x1080 when not given) and --autohold.
Console.OutputEncoding = System.Text.Encoding.UTF8;
// The first argument containing an x gives the size, so "1280x720" becomes 1280 and 720. A value
// such as "axb" makes int.Parse throw before anything is built.
string[] size = (args.FirstOrDefault(a => a.Contains('x')) ?? "1920x1080").Split('x');
// The size is set before the scene is built and settled, so the Dealer's start-up picks the phone
// or tablet top bar from it, as the tablet test shows.
Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), true);
Scene scene = Scene.Build(args.Contains("--autohold"));
Dealer dealer = scene.Dealer;
scene.Settle();
Print();

string line;
while ((line = Console.ReadLine()) != null)
{
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	string word = words.FirstOrDefault() ?? "";
	// A missing or non-numeric second word leaves number at 0, which fails both the hold range and
	// the wait check below; "hold 2.7" passes the range and truncates to slot index 1.
	float.TryParse(words.ElementAtOrDefault(1), out float number);
	if (word == "quit")
	{
		break;
	}
	// A command works only while its button is on the screen and no overlay covers it.
	bool free = !dealer.FadedBackground.activeSelf && !dealer.ShopFadedBackground.activeSelf;
	bool suit = free && dealer.RedSuitSelector.activeSelf && Dealer.Phase == Phase.Double;
	bool failDialog = dealer.DoubleFailDialog.activeSelf && !dealer.ShopUI.activeSelf;
	// The first open hint or message in this order is the one "close" shuts, and nothing counts as
	// closable while the shop is open.
	Action close = dealer.ShopUI.activeSelf ? null
		: dealer.FirstStartHint.activeSelf ? dealer.CloseFirstStartHint
		: dealer.FirstDealHint.activeSelf ? dealer.CloseFirstDealHint
		: dealer.FirstWinHint.activeSelf ? dealer.CloseFirstWinHint
		: dealer.FirstRatedHint.activeSelf ? dealer.CloseFirstRatedHint
		: dealer.BigWinMessage.activeSelf ? dealer.CloseBigWinMessage
		: dealer.PayTable.activeSelf ? dealer.ClosePayTable : null;
	(bool shown, Action press) = word switch
	{
		"deal" => (free && Shown(dealer.DealButton), dealer.DealStart),
		"hold" => (free && Shown(dealer.DrawButton) && number >= 1 && number <= 5, () => dealer.Hold((int)number - 1)),
		"draw" => (free && Shown(dealer.DrawButton), dealer.Draw),
		"double" => (free && Shown(dealer.DoubleButton), dealer.DoubleStart),
		"red" => (suit, () => dealer.DoubleSuitSelected(1)),
		"black" => (suit, () => dealer.DoubleSuitSelected(3)),
		"collect" => (free && Shown(dealer.CollectButton), dealer.Collect),
		"retry" => (failDialog, dealer.BuyNewTry),
		"giveup" => (failDialog, dealer.DoubleFailed),
		"bet+" => (free && dealer.BetPlusButton.isEnabled, dealer.BetIncrease),
		"bet-" => (free && dealer.BetMinusButton.isEnabled, dealer.BetDecrease),
		"shop" => (free, () => dealer.GoShop()),
		"closeshop" => (dealer.ShopUI.activeSelf, dealer.ExitShop),
		"paytable" => (free, dealer.ShowPayTable),
		"close" => (close != null, close),
		"lostshop" => (dealer.LostDeposit.activeSelf && !dealer.ShopUI.activeSelf, dealer.GoShopLostDeposit),
		"wait" => (number > 0, () => scene.Wait(number)),
		"pause" => (true, () => Engine.Pause(true)),
		"resume" => (true, () => Engine.Pause(false)),
		_ => (false, (Action)null)
	};
	// An unknown word gives no action. "close" with nothing open also gives none, but it is a
	// known word, so it falls through to the not-on-screen answer instead of the command list.
	if (press == null && word != "close")
	{
		Console.WriteLine("Commands: deal, hold N (1 to 5), draw, double, red, black, collect, retry, giveup, bet+, bet-, shop, closeshop,"
			+ " paytable, close, lostshop, wait S, pause, resume, quit");
	}
	else if (!shown)
	{
		Console.WriteLine("That is not on the screen now.");
	}
	else
	{
		press();
		// Settling again lets the tweens and delayed calls started by the press finish before the
		// table is printed.
		scene.Settle();
		Print();
	}
}

bool Shown(GameObject button)
{
	return button.activeSelf && button.GetComponent<UIButton>().isEnabled;
}

void Print()
{
	UILabel position = dealer.TopUI.activeSelf ? dealer.smartPosLabel : dealer.iPadPosLabel;
	Console.WriteLine(new string('-', 72));
	Console.WriteLine("Top: " + dealer.TopMessage.text + "   Bottom: " + dealer.BottomMessage.text);
	Console.WriteLine(dealer.MoneyInfo.text + "   Diamonds: " + dealer.DiamondsInfo.text + "   " + dealer.BetInfo.text + "   Position: " + position.text);
	Console.WriteLine("Slots: " + string.Join("  ", Enumerable.Range(0, 5).Select(i => (i + 1) + "=" + (scene.SlotCard(i)?.gameObject.name ?? "--")
		+ (dealer.HoldIcons[i].activeSelf ? " HOLD" : "") + (dealer.Highlights[i].activeSelf ? "*" : ""))));
	if (dealer.Result.activeSelf)
	{
		Console.WriteLine("Result: " + dealer.Result.GetComponent<UILabel>().text);
	}
	// Bet+ and Bet- are UIButton fields rather than GameObjects, so they are not in scene.Objects
	// and are added to the line by hand.
	Console.WriteLine("On screen: " + string.Join(", ", scene.Objects.Where(o => o.activeSelf).Select(o => o.name
		+ (o.GetComponent<UIButton>()?.isEnabled == false ? " (off)" : "")))
		+ ", Bet+" + (dealer.BetPlusButton.isEnabled ? "" : " (off)") + ", Bet-" + (dealer.BetMinusButton.isEnabled ? "" : " (off)"));
	if (dealer.LostDeposit.activeSelf)
	{
		Console.WriteLine("Refill in: " + dealer.TimeToGift.text);
	}
	if (dealer.DoubleFailDialog.activeSelf)
	{
		Console.WriteLine("New try for " + dealer.PriceInDiamonds.text + " diamonds");
	}
	Console.WriteLine("Sounds: " + string.Join(", ", scene.Speaker.Played) + "   Events: " + string.Join(", ", GameAnalytics.Sent));
	// Emptying both logs after printing makes each block list only the sounds and events since the
	// previous one.
	scene.Speaker.Played.Clear();
	GameAnalytics.Sent.Clear();
}
