/*
 * Runs a five-card draw poker round with a red-or-black double-or-nothing side game, a saved
 * credit and diamond balance, and a timed free refill once credit drops below the minimum bet.
 * Button handlers start each step and hand off through delayed Invoke calls. DealStart charges the
 * bet and schedules Deal, then DealComplete. Draw discards unheld cards and schedules
 * DealNotHoldedCards, then DrawComplete, which scores the hand with Check and either offers double
 * or collect or collects zero. The static Phase and PreviosPhase form the state machine: overlays
 * stash the phase and set Phase.InShop, and closing restores it. Check writes WinningSlots, which
 * Highlight and AutoHold read.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dealer : MonoBehaviour
{
	/// <summary>
	/// Static, so every Dealer shares one phase value. Bet changes are refused while it is Deal,
	/// and Collect, ExitShop and ClosePayTable restore it from PreviosPhase.
	/// </summary>
	public static Phase Phase;

	/// <summary>
	/// Static starting credit, replaced in Start by the saved "Credits" value once one exists.
	/// </summary>
	public static float Money = 1000;
	public static int Diamonds = 25;
	/// <summary>
	/// When true, DealComplete holds every slot that Check marked in WinningSlots after the deal.
	/// </summary>
	public bool AutoHoldNeed;

	public GameObject TopUIIPad;

	public GameObject TopUI;
	public UILabel iPadPosLabel;
	public UILabel smartPosLabel;
	public UIButton iPadLeaderboardButton;
	public UIButton smartLeaderboardButton;
	/// <summary>
	/// Set by AdjustCamera to the label of whichever top bar is active. ShowRating writes the
	/// player's rank into it.
	/// </summary>
	private UILabel LeaderBoardPositionLabel;
	public UIButton LeaderBoardButton;
	public List<Card> Deck;
	public GameObject[] Highlights;
	public GameObject[] HoldIcons;
	public GameObject[] CardHolders;
	/// <summary>
	/// Payout multipliers indexed by (int)Combination, in step with ResultNames. DrawComplete
	/// computes Win = Bet * Coeff[...]. For example, a bet of 10 with a combination whose value is
	/// 6 pays 10 * 9 = 90.
	/// </summary>
	private int[] Coeff = { 0, 1, 2, 3, 4, 6, 9, 25, 50, 800 };
	public GameObject DealButton;
	public GameObject DrawButton;
	public GameObject DoubleButton;
	public GameObject CollectButton;
	public GameObject DoubleFailDialog;

	public GameObject FirstStartHint;
	public GameObject FirstDealHint;
	public GameObject FirstWinHint;
	public GameObject LostDeposit;
	public GameObject PayTable;
	public GameObject BigWinMessage;
	public GameObject FirstRatedHint;

	public GameObject ShopFadedBackground;
	public GameObject FadedBackground;
	public GameObject Woman;
	public GameObject Result;
	public GameObject ShopUI;

	public UILabel PriceInDiamonds;
	public UILabel TimeToGift;

	public GameObject RedSuitSelector;
	public GameObject BlackSuitSelector;

	public UILabel TopMessage;
	public UILabel MoneyInfo;
	public UILabel DiamondsInfo;
	public UILabel BetInfo;
	public UILabel BottomMessage;
	
	public UIButton BetPlusButton;
	public UIButton BetMinusButton;

	public AudioManager Audio;
	public SocialAPI SocialGP;

	public AudioClip BetSound;
	public AudioClip WinSound;
	public AudioClip CoinSound;
	public AudioClip BigWinSound;

	private string[] ResultNames = { "Nothing", "Jacks or better", "Two pair", "Three of a kind", "Straight", "Flush", "Full house", "Four of a kind", "Straight Flush", "Royal Flush" };
	/// <summary>
	/// Moves in BetStep increments between MinBet and MaxBet, and is charged to Money in DealStart.
	/// </summary>
	private int Bet = 10;
	private int BetStep = 10;
	public int MinBet = 10; 
	private int MaxBet = 1000;

	/// <summary>
	/// One flag per hand slot, set by Check to mark the cards in the scored combination.
	/// ResetWinningSlots clears it between hands.
	/// </summary>
	private bool[] WinningSlots = new bool[5];

	/// <summary>
	/// Counts successful doubles in the current double-up run. A retry costs 2^count diamonds, and
	/// Collect resets the count after any double phase.
	/// </summary>
	private int DoubleTriesCount;
	private int MaxDoubleTries = 12;
	/// <summary>
	/// Seconds left before the free refill. TimeCounter decrements it once per second.
	/// </summary>
	private int TimeToRefill;
	/// <summary>
	/// Seconds between losing the deposit and the automatic GiftMoney refill.
	/// </summary>
	private int WaitingTime = 1200;
	private int GiftMoney = 500;
	/// <summary>
	/// Shuffled working copy of Deck. Cards are removed as they are dealt, so the replacements
	/// drawn in DealNotHoldedCards never repeat a card already in the hand.
	/// </summary>
	List<Card> tmpDeck = new List<Card>();
	/// <summary>
	/// Either empty or five cards by slot, because Deal fills it in one loop and ResetDeck clears
	/// it. Overlay methods rely on this when they index slots 0 to 4.
	/// </summary>
	List<Card> Hand = new List<Card>();

	/// <summary>
	/// Phase to return to when an overlay that set Phase.InShop is closed.
	/// </summary>
	public Phase PreviosPhase;

	/// <summary>
	/// Highest Money already submitted to the leaderboard. Collect submits only when Money rises
	/// above it.
	/// </summary>
	public float TopScore;
	/// <summary>
	/// Last rank shown. Lower numbers are better, so the first-start value of 10000 makes any real
	/// rank display as a rise.
	/// </summary>
	public int CurrentPosition;

	public bool IsLogined;
	
	/// <summary>
	/// Winnings not yet added to Money. Double-up changes it, and Collect pays it out.
	/// </summary>
	private int Win;
	private Card CardForDouble;
	/// <summary>
	/// Set when the suit is chosen and read 1.25 s later by DoubleCheckResult.
	/// </summary>
	private bool DoubleSuccess;

	/// <summary>
	/// The first-start flag is true while the saved "Credits" key is absent, and each IsFirst flag
	/// below is true while its own "...Done" key is absent.
	/// </summary>
	public bool IsFirstStart;
	private bool IsFirstDeal;
	private bool IsFirstWin;
	private bool IsFirstRated;

	public void ResetAll()
	{
	}

	void Start()
	{
		// AdjustCamera runs first because it chooses LeaderBoardPositionLabel and
		// LeaderBoardButton for the active top bar.
		AdjustCamera();
		Application.targetFrameRate = 60;
		ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
		IsFirstRated = !ZPlayerPrefs.HasKey("FirstRatedDone");
		// ShowMoney at the end of Start saves "Credits", so only the first launch sees this as a
		// first start.
		IsFirstStart = !ZPlayerPrefs.HasKey("Credits");
		IsFirstDeal = !ZPlayerPrefs.HasKey("FirstDealDone");
		IsFirstWin = !ZPlayerPrefs.HasKey("FirstWinDone");
		if (ZPlayerPrefs.HasKey("Credits"))
		{
			Money = ZPlayerPrefs.GetFloat("Credits");
			Diamonds = ZPlayerPrefs.GetInt("Diamonds");
			// A saved balance below the minimum bet reopens the refill countdown, using the
			// "Time" saved when the deposit was lost.
			if (Money < MinBet)
			{
				DepositLost();
			}
		}
		if (IsFirstStart)
		{
			TopScore = 900;
			CurrentPosition = 10000;
			ShowFirstStartHint();
		}
		ShowMoney();
		// Bet starts at 10, equal to the default MinBet, so there is nothing to decrease yet.
		BetMinusButton.isEnabled = false;
	}
	/// <summary>
	/// Pausing stops the refill countdown. Resuming calls DepositLost again, which recomputes the
	/// remaining time from the saved "Time", so time spent paused still counts.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			CancelInvoke("TimeCounter");
		}
		else
		{
			if (Money < MinBet)
			{
				DepositLost();
			}
		}
	}

	/// <summary>
	/// Scales the orthographic size so the visible width stays that of size 8 at 16:9. Size times
	/// aspect always equals 8 * 16/9. For example, a 4:3 screen (1.33) gets coef 1.33 and size
	/// 10.67, and since 1.33 &lt; 1.56 it also switches to the TopUIIPad bar.
	/// </summary>
	void AdjustCamera()
	{
		float iphone5AspectRatio = 16f / 9f;
		float iphone5OrtographicSize = 8f;
		float currentAspectRatio = (float)Screen.width / Screen.height;
		float coef = iphone5AspectRatio / currentAspectRatio;
		Camera.main.orthographicSize = iphone5OrtographicSize * coef;

		if (currentAspectRatio < 1.56f)
		{
			TopUIIPad.SetActive(true);
			LeaderBoardPositionLabel = iPadPosLabel;
			LeaderBoardButton = iPadLeaderboardButton;
			TopUI.SetActive(false);
		}
		else
		{
			TopUI.SetActive(true);
			LeaderBoardPositionLabel = smartPosLabel;
			LeaderBoardButton = smartLeaderboardButton;
			TopUIIPad.SetActive(false);
		}
	}

	/// <summary>
	/// Updates both balance labels and saves both balances on every call. A change to Money or
	/// Diamonds is only persisted when this runs. "N0" adds group separators and drops decimals, so
	/// 1234.5 shows as "$1,235".
	/// </summary>
	public void ShowMoney(bool effect = false)
	{
		MoneyInfo.text = "$" + Money.ToString("N0");
		DiamondsInfo.text = Diamonds.ToString();
		ZPlayerPrefs.SetFloat("Credits", Money);
		ZPlayerPrefs.SetInt("Diamonds", Diamonds);
		if (effect)
		{
			MoneyInfo.GetComponent<MoneyEffect>().PlayEffect();
		}
	}

	/// <summary>
	/// result indexes ResultNames, so it must be a valid (int)Combination.
	/// </summary>
	void ShowResult(int result)
	{
		Result.GetComponent<UILabel>().text = ResultNames[result];
		Result.SetActive(true);
	}

	/// <summary>
	/// Step depends on the current bet: 10 below 100, 20 from 100 to 199, and 100 from 200 up.
	/// Increasing from 90 gives 100, 120, and so on up to 200, then 300, 400 and on to 1000.
	/// </summary>
	void BetStepAdjust()
	{
		BetStep = 10;
		if (Bet >= 100 && Bet < 200)
		{
			BetStep = 20;
		}
		if (Bet >= 200)
		{
			BetStep = 100;
		}
	}

	/// <summary>
	/// Does nothing while Phase is Deal. The max check runs before and after the step, so the plus
	/// button turns off exactly when Bet reaches MaxBet.
	/// </summary>
	public void BetIncrease()
	{
		TopMessage.text = string.Empty;
		BottomMessage.text = string.Empty;

		BetStepAdjust();
		if (Phase != Phase.Deal)
		{
			if (Bet >= MaxBet)
			{
				TopMessage.text = "You reached max bet!";
				BetPlusButton.isEnabled = false;
			}
			else
			{
				Bet += BetStep;
				BetInfo.text = "BET: " + Bet.ToString();
				if (Bet >= MaxBet)
				{
					BetInfo.color = Color.yellow;
					BetPlusButton.isEnabled = false;
					TopMessage.text = "You reached max bet!";
				}
				else
				{
					BetInfo.color = Color.white;
				}
			}
			BetMinusButton.isEnabled = true;
		}
	}

	/// <summary>
	/// Refuses a step that would drop below MinBet. For example, at Bet 10 with step 10, 10 - 10 =
	/// 0 &lt; 10, so Bet stays 10. The plus button is re-enabled after any press outside the Deal
	/// phase.
	/// </summary>
	public void BetDecrease()
	{
		TopMessage.text = string.Empty;
		BottomMessage.text = string.Empty;

		BetInfo.color = Color.white;
		BetStepAdjust();
		if (Phase != Phase.Deal)
		{
			if (Bet - BetStep < MinBet)
			{
				TopMessage.text = "You reached min bet!";
				BetMinusButton.isEnabled = false;
			}
			else
			{
				Bet -= BetStep;
				BetInfo.text = "BET: " + Bet.ToString();
				if (Bet <= MinBet)
				{
					BetMinusButton.isEnabled = false;
					TopMessage.text = "You reached min bet!";
				}
			}
			BetPlusButton.isEnabled = true;
		}
	}

	/// <summary>
	/// Toggles the hold flag and icon for one slot. Hand must already hold five cards.
	/// </summary>
	public void Hold(int slot)
	{
		Hand[slot].IsHolded = !Hand[slot].IsHolded;
		HoldIcons[slot].SetActive(Hand[slot].IsHolded);
	}

	/// <summary>
	/// Shuffles a fresh copy of Deck by Fisher–Yates, so Deck itself keeps its order. Each
	/// RemoveAt/Insert pair puts the other card at one index. Together they swap the two positions,
	/// and when tmpRand equals tmpCount nothing changes.
	/// </summary>
	void ShuffleDeck()
	{
		tmpDeck = new List<Card>(Deck);
 
		for (int tmpCount = tmpDeck.Count - 1; tmpCount > 0; tmpCount--)
		{
			int tmpRand = Random.Range(0, tmpCount + 1);
			Card tmp1 = tmpDeck[tmpCount];
			Card tmp2 = tmpDeck[tmpRand];
			tmpDeck.RemoveAt(tmpCount);
			tmpDeck.Insert(tmpCount, tmp2);
			tmpDeck.RemoveAt(tmpRand);
			tmpDeck.Insert(tmpRand, tmp1);
		}
	}

	/// <summary>
	/// Has three outcomes: charge the bet and deal, record a lost deposit when Money is below
	/// MinBet, or ask for a smaller bet. Money equal to Bet is allowed and leaves 0.
	/// </summary>
	public void DealStart()
	{
		float delay = 0.1f;

		TopMessage.text = string.Empty;
		BottomMessage.text = string.Empty;
		if (Money - Bet >= 0)
		{
			// A hand from the previous round is still on the table. It is discarded first, and
			// Deal waits 0.3 s instead of 0.1 s.
			if (Hand.Count > 0)
			{
				delay = 0.3f;
				ResetDeck();
			}
			// The button stays disabled until DealComplete, so a second press cannot charge the
			// bet again before Deal runs.
			DealButton.GetComponent<UIButton>().isEnabled = false;
			Money -= Bet;
			ShowMoney();
			Invoke("Deal", delay);
		}
		else if (Money < MinBet)
		{
			// The loss time is saved before DepositLost, which keeps an existing "Time" rather
			// than overwriting it.
			string time = System.DateTime.Now.ToString();
			ZPlayerPrefs.SetString("Time", time);
			Phase = Phase.Init;
			PreviosPhase = Phase;
			Analytics.EventLoseDeposit();
			DepositLost();
		}
		else
		{
			TopMessage.text = "Bet is higher than deposit!";
			BottomMessage.text = "Please, adjust your bet.";
			Phase = Phase.Init;
			PreviosPhase = Phase;
		}
	}

	/// <summary>
	/// Draws five random cards from the shuffled copy and removes each as it is drawn, so the hand
	/// has no duplicates. Check runs here only to fill WinningSlots for Highlight and AutoHold in
	/// DealComplete, and its result is ignored.
	/// </summary>
	void Deal()
	{
		ShuffleDeck();
		BetPlusButton.isEnabled = false;
		BetMinusButton.isEnabled = false;
		for (int i = 0; i < 5; i++)
		{
			int cardIndex = Random.Range(0, tmpDeck.Count);
			Hand.Add(tmpDeck[cardIndex]);
			tmpDeck.RemoveAt(cardIndex);
		}
		int j = 0;
		foreach (Card card in Hand)
		{
			card.Deal(j, 99);
			j++;
		}
		Check();
		Invoke("DealComplete", 2.6f);
	}

	void DealComplete()
	{
		// If an overlay was opened during the 2.6 s deal, only the return phase is set, so closing
		// the overlay lands in Deal.
		if (Phase == Phase.InShop)
		{
			PreviosPhase = Phase.Deal;
		}
		else
		{
			Phase = Phase.Deal;
			PreviosPhase = Phase;
		}
		TopMessage.text = "Select cards you want to hold";
		if (IsFirstDeal)
		{
			ShowFirstDealHint();
		}
		DealButton.SetActive(false);
		DealButton.GetComponent<UIButton>().isEnabled = true;
		DrawButton.SetActive(true);
		Highlight();
		if (AutoHoldNeed)
		{
			AutoHold();
		}
	}

	/// <summary>
	/// Clears the highlights left by the dealt hand before the final Check marks new ones.
	/// </summary>
	public void Draw()
	{
		Phase = Phase.Draw;
		PreviosPhase = Phase;
		TopMessage.text = string.Empty;
		DrawButton.GetComponent<UIButton>().isEnabled = false;
		ResetWinningSlots();
		foreach (Card card in Hand)
		{
			if (!card.IsHolded)
			{
				card.Discard();
			}
		}
		Invoke("DealNotHoldedCards", 0.3f);
	}

	/// <summary>
	/// Replaced cards come from the same tmpDeck the first five were dealt from. Held cards are
	/// released here, so the next round starts with no holds.
	/// </summary>
	void DealNotHoldedCards()
	{
		int i = 0;
		float delay = 0;
		int j = 0;
		foreach (Card card in new List<Card>(Hand))
		{
			if (!card.IsHolded)
			{
				// Hand is indexed by i while the foreach reads the old card from a copy. j counts replacements
				// so each new card's animation is staggered.
				int cardIndex = Random.Range(0, tmpDeck.Count);
				Hand[i] = tmpDeck[cardIndex];
				Hand[i].Deal(i, j);
				j++;
				tmpDeck.RemoveAt(cardIndex);
			}
			else
			{
				Hand[i].IsHolded = false;
				HoldIcons[i].SetActive(false);
			}
			i++;
		}
		// Waits for the staggered animations. For example, replacing 3 cards gives 1 + 2 * 0.4 =
		// 1.8 s, and replacing none moves straight on.
		if (j > 0)
		{
			delay = 1 + (j - 1) * 0.4f;
		}
		else
		{
			delay = 0;
		}
		Invoke("DrawComplete", delay);
	}

	void DrawComplete()
	{
		DrawButton.SetActive(false);
		DrawButton.GetComponent<UIButton>().isEnabled = true;

		// Scores the final hand. Any non-None result leaves the player to choose between double
		// and collect.
		Combination combination = Check();

		if (combination != Combination.None)
		{
			Highlight();

			// Relies on Combination being ordered from weakest to strongest. Lower wins get
			// WinSound here, while results above Straight get the big-win message and its sound
			// unless this is the first win.
			if (combination < Combination.Flush)
			{
				Audio.Play(WinSound);
			}

			ShowResult((int)combination);

			if (IsFirstWin)
			{
				ShowFirstWinHint();
			}
			if((!IsFirstWin) && (combination > Combination.Straight))
			{
				ShowBigWinMessage();
			}

			Win = Bet * Coeff[(int)combination];
			TopMessage.text = "Win: $" + Win.ToString("N0");
			// Combinations above Set also award (int)combination - 2 diamonds, so a value of 4
			// gives 2. The new balance is saved by the ShowMoney call in Collect.
			if (combination > Combination.Set)
			{
				int diamonds = (int)combination-2;
				Diamonds += diamonds;
				TopMessage.text += " and " + diamonds.ToString() + " Diamond";
				if (diamonds > 1)
				{
					TopMessage.text += "s";
				}
			}
			DoubleButton.SetActive(true);
			CollectButton.SetActive(true);
		}
		else
		{
			// A losing hand goes straight through Collect, which adds 0 and resets the table for
			// the next deal.
			Win = 0;
			Collect();
		}
	}
	
	/// <summary>
	/// The first call comes from Phase Draw and clears the hand to show the suit selectors. Later
	/// calls, after a win or a bought retry, discard the previous double card and re-enter Double
	/// after 0.3 s with Win kept. Collect stays disabled until a guess succeeds.
	/// </summary>
	public void DoubleStart()
	{
		CollectButton.GetComponent<UIButton>().isEnabled = false;
		Result.SetActive(false);

		if (Phase == Phase.Draw)
		{
			Phase = Phase.Double;
			PreviosPhase = Phase;
			Analytics.EventDoubleStart();
			ResetWinningSlots();
			ResetDeck();
			DoubleButton.GetComponent<UIButton>().isEnabled = false;
			DoubleButton.GetComponent<DoubleButtonEffect>().EffectOn(false);
			RedSuitSelector.SetActive(true);
			BlackSuitSelector.SetActive(true);
			CardHolders[0].SetActive(false);
			CardHolders[1].SetActive(false);
			BottomMessage.text = "Choose Red or Black suit";
			TopMessage.text = "Win : $" + Win.ToString();
		}
		else
		{
			if (CardForDouble != null)
			{
				CardForDouble.Discard();
			}
			DoubleButton.GetComponent<UIButton>().isEnabled = false;
			DoubleButton.GetComponent<DoubleButtonEffect>().EffectOn(false);
			BottomMessage.text = "Choose Red or Black suit";
			Invoke("NextDouble", 0.3f);
		}
	}

	void NextDouble()
	{
		Phase = Phase.Double;
		PreviosPhase = Phase;
	}
	
	/// <summary>
	/// Slot 1 chooses red and slot 3 chooses black. Any other slot is logged and keeps the default
	/// of red. The result is decided now from a fresh shuffle and shown 1.25 s later.
	/// </summary>
	public void DoubleSuitSelected(int slot)
	{
		bool twoRedSuits = true;
		Phase = Phase.DoubleProcessing;
		PreviosPhase = Phase;
		switch (slot)
		{
			case 1:
				twoRedSuits = true;
				break;
			case 3:
				twoRedSuits = false;
				break;
			default:
				Debug.Log("SHIT HAPPENS - Wrong suit selected");
				break;
		}
		ShuffleDeck();
		int cardIndex = Random.Range(0, tmpDeck.Count);
 		CardForDouble = tmpDeck[cardIndex];
		CardForDouble.Deal(2,0);

		// Diamonds and Hearts count as red, and Clubs and Spades as black.
		DoubleSuccess = (((CardForDouble.Color == CardColor.Diamonds || CardForDouble.Color == CardColor.Hearts) && twoRedSuits)
		|| ((CardForDouble.Color == CardColor.Clubs || CardForDouble.Color == CardColor.Spades) && !twoRedSuits));

		Invoke("DoubleCheckResult", 1.25f);
	}

	/// <summary>
	/// A correct guess doubles Win, so 90 becomes 180, and allows another try or collect. A wrong
	/// guess opens the fail dialog after 1 s.
	/// </summary>
	void DoubleCheckResult()
	{
		if (DoubleSuccess)
		{
			DoubleTriesCount++;
			Phase = Phase.DoubleNextTry;
			PreviosPhase = Phase;
			Audio.Play(WinSound);
			Win *= 2;
			TopMessage.text = "Win : $" + Win.ToString();
			BottomMessage.text = "Try one more time or collect!";
			DoubleButton.GetComponent<UIButton>().isEnabled = true;
			DoubleButton.GetComponent<DoubleButtonEffect>().EffectOn(true);
			CollectButton.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			Phase = Phase.DoubleFailed;
			PreviosPhase = Phase;
			Invoke("ShowFailDialog", 1.0f);
		}
	}
	
	/// <summary>
	/// Closes the pay table and leaderboard, shows the lost-deposit overlay, then either refills at
	/// once or starts a countdown measured from the saved "Time". For example, a loss 300 s ago
	/// leaves 1200 - 300 = 900 s, shown as 15:00.
	/// </summary>
	void DepositLost()
	{
		if (PayTable.activeSelf)
		{
			ClosePayTable();
		}
		if (SocialGP.LeaderBoardUI.activeSelf)
		{
			SocialGP.CloseLeaderboardUI();
		}
		Woman.SetActive(true);
		LostDeposit.SetActive(true);
		FadedBackground.SetActive(true);
		// A balance that fell below MinBet before Deal was pressed has no saved loss yet: it is lost now.
		if (!ZPlayerPrefs.HasKey("Time"))
		{
			ZPlayerPrefs.SetString("Time", System.DateTime.Now.ToString());
		}
		string refillTime = ZPlayerPrefs.GetString("Time");
		// DateTime.Parse reads back the string written by DateTime.Now.ToString(), both in the
		// current culture.
		System.DateTime parsedTime = System.DateTime.Parse(refillTime);
		float secondsPassed = (float)System.DateTime.Now.Subtract(parsedTime).TotalSeconds;
		if (secondsPassed > WaitingTime)
		{
			RefillDeposit();
		}
		else
		{
			TimeToRefill = WaitingTime - (int)secondsPassed;
			// A first-call delay of 0 shows the remaining time immediately, then repeats each
			// second.
			InvokeRepeating("TimeCounter", 0, 1);
		}
	}

	/// <summary>
	/// Displays the time, then decrements it. For example, 61 shows "01:01". Reaching 0 triggers
	/// the refill.
	/// </summary>
	void TimeCounter()
	{
		int timeMinutes = Mathf.FloorToInt(TimeToRefill / 60f);
		int timeSeconds = TimeToRefill % 60;
		TimeToGift.text = timeMinutes.ToString("00") + ":" + timeSeconds.ToString("00");
		TimeToRefill--;
		if (TimeToRefill <= 0)
		{
			RefillDeposit();
		}
	}

	void RefillDeposit()
	{
		Analytics.EventDepositReload();
		Audio.Play(WinSound);
		// CancelInvoke with no argument cancels every pending Invoke on this component, including
		// the countdown.
		CancelInvoke();
		// Removing "Time" lets the next loss record a new start time.
		ZPlayerPrefs.DeleteKey("Time");
		LostDeposit.SetActive(false);
		FadedBackground.SetActive(false);
		Woman.SetActive(false);
		Money += GiftMoney;
		ShowMoney();
	}

	/// <summary>
	/// Closes the lost-deposit overlay like RefillDeposit but adds no GiftMoney. ShowMoney displays
	/// and saves whatever Money already holds.
	/// </summary>
	public void RefillDepositFromShop()
	{
		Audio.Play(WinSound);
		CancelInvoke();
		ZPlayerPrefs.DeleteKey("Time");
		LostDeposit.SetActive(false);
		FadedBackground.SetActive(false);
		Woman.SetActive(false);
		ShowMoney();
	}

	void ShowFailDialog()
	{
		if (PayTable.activeSelf)
		{
			ClosePayTable();
		}
		if (SocialGP.LeaderBoardUI.activeSelf)
		{
			SocialGP.CloseLeaderboardUI();
		}
		Woman.SetActive(true);
		DoubleFailDialog.SetActive(true);
		FadedBackground.SetActive(true);

		// Shows the price that BuyNewTry charges: 2 to the power of doubles already won.
		int diamonds = (int)Mathf.Pow(2, DoubleTriesCount);
		PriceInDiamonds.text = diamonds.ToString();
	}

	/// <summary>
	/// Charges the same 2^DoubleTriesCount shown in the dialog, or opens the shop tagged
	/// "DoubleTryAgain" if diamonds are short. Phase is DoubleFailed here, so DoubleStart takes its
	/// retry branch and Win is kept.
	/// </summary>
	public void BuyNewTry()
	{
		int diamonds = (int)Mathf.Pow(2, DoubleTriesCount);
		if (Diamonds < diamonds)
		{
			GoShop("DoubleTryAgain");
		}
		else
		{
			Diamonds -= diamonds;
			ShowMoney();
			Analytics.EventDoubleTryAgain();
			DoubleFailDialog.SetActive(false);
			FadedBackground.SetActive(false);
			Woman.SetActive(false);
			DoubleStart();
		}
	}

	/// <summary>
	/// Forfeits Win and re-enables the buttons for the next round. Collect runs 1.2 s later, adds
	/// 0, and clears the double card and try count because Phase is DoubleFailed.
	/// </summary>
	public void DoubleFailed()
	{
		Win = 0;
		TopMessage.text = "Oops..";
		BottomMessage.text = "Good luck next time";
		DoubleButton.SetActive(false);
		CollectButton.SetActive(false);
		Woman.SetActive(false);
		DoubleFailDialog.SetActive(false);
		FadedBackground.SetActive(false);
		DoubleButton.GetComponent<UIButton>().isEnabled = true;
		CollectButton.GetComponent<UIButton>().isEnabled = true;
		Invoke("Collect", 1.2f);
	}

	/// <summary>
	/// A rank of 0 shows "---". A lower rank is better, so a new rank at or below CurrentPosition
	/// gets green and an up arrow. For example, 10000 followed by 250 shows "250⬆". An unchanged
	/// rank shows the number without an arrow and keeps the previous colour.
	/// </summary>
	public void ShowRating(int rating)
	{
		if (rating == 0)
		{
			LeaderBoardPositionLabel.text = "---";
		}
		else
		{
			char increased = '⬆';
			char decreased = '⬇';

			LeaderBoardPositionLabel.text = rating.ToString();
			if (CurrentPosition != rating)
			{
				if (rating <= CurrentPosition)
				{
					LeaderBoardPositionLabel.color = Color.green;
					LeaderBoardPositionLabel.text += increased;
				}
				else
				{
					LeaderBoardPositionLabel.color = Color.yellow;
					LeaderBoardPositionLabel.text += decreased;
				}
				CurrentPosition = rating;
			}
		}
	}

	/// <summary>
	/// Pays Win into Money and returns the table to the pre-deal state.
	/// </summary>
	public void Collect()
	{
		Money += Win;
		Result.SetActive(false);
		BetPlusButton.isEnabled = (Bet < MaxBet);
		BetMinusButton.isEnabled = (Bet > MinBet);
		bool NeedEffect = Win > 0;
		// The leaderboard is updated only after a win that lifts Money above TopScore. The
		// first-rated hint also needs a login and a nonzero rank.
		if (NeedEffect && Money > TopScore)
		{
			SocialGP.AddScoreToLeaderBoard(Money);
			TopScore = Money;
			SocialGP.GetWeeklyPosition();

			if(IsFirstRated && IsLogined && CurrentPosition != 0)
			{
				ShowFirstRatedHint();
			}
		}
		if(Win > 0)
		{
			Audio.Play(CoinSound);
		}
		ShowMoney(NeedEffect);
		// An overlay opened mid-round is resolved by returning to its saved phase before the
		// double-phase check below.
		if (Phase == Phase.InShop)
		{
			Phase = PreviosPhase;
		}
		if(Phase == Phase.Double || Phase == Phase.DoubleFailed || Phase == Phase.DoubleNextTry)
		{
			RedSuitSelector.SetActive(false);
			BlackSuitSelector.SetActive(false);
			CardForDouble.Discard();
			CardForDouble = null;
			DoubleTriesCount = 0;
		}
		ResetWinningSlots();
		CardHolders[0].SetActive(true);
		CardHolders[1].SetActive(true);
		BottomMessage.text = string.Empty;
		TopMessage.text = string.Empty;
		DoubleButton.SetActive (false);
		CollectButton.SetActive (false);
		DealButton.SetActive (true);
	}

	/// <summary>
	/// Emptying Hand is what DealStart and the overlay methods read as "no hand on the table".
	/// </summary>
	void ResetDeck()
	{
		foreach (Card card in Hand)
		{
			card.Discard();
		}
		Hand.Clear();
	}

	/// <summary>
	/// Hold toggles, so this assumes the marked slots are not already held.
	/// </summary>
	void AutoHold()
	{
		for(int i = 0; i < 5; i++)
		{
			if (WinningSlots[i])
			{
				Hold(i);
			}
		}
	}

	void Highlight()
	{
		for (int i = 0; i < 5; i++ )
		{
			Highlights[i].SetActive(WinningSlots[i]);
		}
	}

	/// <summary>
	/// Also refreshes the highlights so they go dark immediately.
	/// </summary>
	void ResetWinningSlots()
	{
		WinningSlots[0] = false;
		WinningSlots[1] = false;
		WinningSlots[2] = false;
		WinningSlots[3] = false;
		WinningSlots[4] = false;
		Highlight();
	}

	public void ExitShop()
	{
		ShopUI.SetActive(false);
		ShopFadedBackground.SetActive(false);
		Phase = PreviosPhase;
	}

	/// <summary>
	/// A null tag falls back to "Button". The shop then opens over whatever phase is active.
	/// </summary>
	public void GoShop(string enterFrom = "Button")
	{
		enterFrom = enterFrom ?? "Button";
		Analytics.EventEnterShop(enterFrom);
		Debug.Log(enterFrom);
		// ClosePayTable restores Phase before it is captured below, so the shop returns to the
		// phase from before the pay table, not to InShop.
		if (PayTable.activeSelf)
		{
			ClosePayTable();
		}
		if (SocialGP.LeaderBoardUI.activeSelf)
		{
			SocialGP.CloseLeaderboardUI();
		}
		PreviosPhase = Phase;
		Phase = Phase.InShop;
		// Every hold is released, so after leaving the shop the player must choose holds again.
		if(Hand.Count > 0)
		{
			Hand[0].IsHolded = false;
			HoldIcons[0].SetActive(false);
			Hand[1].IsHolded = false;
			HoldIcons[1].SetActive(false);
			Hand[2].IsHolded = false;
			HoldIcons[2].SetActive(false);
			Hand[3].IsHolded = false;
			HoldIcons[3].SetActive(false);
			Hand[4].IsHolded = false;
			HoldIcons[4].SetActive(false);
		}
		ShopFadedBackground.SetActive(true);
		ShopUI.SetActive(true);
	}

	/// <summary>
	/// Opens the shop like GoShop, always tagged "LostDeposit".
	/// </summary>
	public void GoShopLostDeposit()
	{
		Analytics.EventEnterShop("LostDeposit");
		if (PayTable.activeSelf)
		{
			ClosePayTable();
		}
		if (SocialGP.LeaderBoardUI.activeSelf)
		{
			SocialGP.CloseLeaderboardUI();
		}
		PreviosPhase = Phase;
		Phase = Phase.InShop;
		if(Hand.Count > 0)
		{
			Hand[0].IsHolded = false;
			HoldIcons[0].SetActive(false);
			Hand[1].IsHolded = false;
			HoldIcons[1].SetActive(false);
			Hand[2].IsHolded = false;
			HoldIcons[2].SetActive(false);
			Hand[3].IsHolded = false;
			HoldIcons[3].SetActive(false);
			Hand[4].IsHolded = false;
			HoldIcons[4].SetActive(false);
		}
		ShopFadedBackground.SetActive(true);
		ShopUI.SetActive(true);
	}

	/// <summary>
	/// Uses Phase.InShop for the pay table too. ClosePayTable restores the saved phase.
	/// </summary>
	public void ShowPayTable()
	{
		PreviosPhase = Phase;
		Phase = Phase.InShop;
		if(Hand.Count > 0)
		{
			Hand[0].IsHolded = false;
			HoldIcons[0].SetActive(false);
			Hand[1].IsHolded = false;
			HoldIcons[1].SetActive(false);
			Hand[2].IsHolded = false;
			HoldIcons[2].SetActive(false);
			Hand[3].IsHolded = false;
			HoldIcons[3].SetActive(false);
			Hand[4].IsHolded = false;
			HoldIcons[4].SetActive(false);
		}
		Woman.SetActive(true);
		FadedBackground.SetActive(true);
		PayTable.SetActive(true);
	}

	public void ShowFirstStartHint()
	{
		Woman.SetActive(true);
		FadedBackground.SetActive(true);
		FirstStartHint.SetActive(true);
		Analytics.EventFirstRun();
	}

	/// <summary>
	/// Forces the return phase to Deal, which CloseFirstDealHint restores.
	/// </summary>
	public void ShowFirstDealHint()
	{
		if (PayTable.activeSelf)
		{
			ClosePayTable();
		}
		if (SocialGP.LeaderBoardUI.activeSelf)
		{
			SocialGP.CloseLeaderboardUI();
		}
		PreviosPhase = Phase.Deal;
		Phase = Phase.InShop;
		Woman.SetActive(true);
		FadedBackground.SetActive(true);
		FirstDealHint.SetActive(true);
	}

	/// <summary>
	/// Like the other popups below it, this changes no phase and closes any pay table or
	/// leaderboard first.
	/// </summary>
	public void ShowFirstRatedHint()
	{
		if (PayTable.activeSelf)
		{
			ClosePayTable();
		}
		if (SocialGP.LeaderBoardUI.activeSelf)
		{
			SocialGP.CloseLeaderboardUI();
		}
		Woman.SetActive(true);
		FadedBackground.SetActive(true);
		FirstRatedHint.SetActive(true);
	}

	public void ShowBigWinMessage()
	{
		if (PayTable.activeSelf)
		{
			ClosePayTable();
		}
		if (SocialGP.LeaderBoardUI.activeSelf)
		{
			SocialGP.CloseLeaderboardUI();
		}
		Woman.SetActive(true);
		FadedBackground.SetActive(true);
		BigWinMessage.SetActive(true);
		Audio.Play(BigWinSound);
	}

	public void ShowFirstWinHint()
	{
		if (PayTable.activeSelf)
		{
			ClosePayTable();
		}
		if (SocialGP.LeaderBoardUI.activeSelf)
		{
			SocialGP.CloseLeaderboardUI();
		}
		Woman.SetActive(true);
		FadedBackground.SetActive(true);
		FirstWinHint.SetActive(true);
	}

	/// <summary>
	/// Saves its "...Done" key, as the other first-time hint closers do, so the hint is not shown
	/// on later launches.
	/// </summary>
	public void CloseFirstRatedHint()
	{
		Woman.SetActive(false);
		FadedBackground.SetActive(false);
		FirstRatedHint.SetActive(false);
		ZPlayerPrefs.SetInt("FirstRatedDone", 1);
		IsFirstRated = false;
	}
	public void CloseBigWinMessage()
	{
		Woman.SetActive(false);
		FadedBackground.SetActive(false);
		BigWinMessage.SetActive(false);
		Audio.StopPlaying();
	}
	public void CloseFirstWinHint()
	{
		Woman.SetActive(false);
		FadedBackground.SetActive(false);
		FirstWinHint.SetActive(false);
		ZPlayerPrefs.SetInt("FirstWinDone", 1);
		IsFirstWin = false;
	}

	public void CloseFirstDealHint()
	{
		Woman.SetActive(false);
		FadedBackground.SetActive(false);
		FirstDealHint.SetActive(false);
		ZPlayerPrefs.SetInt("FirstDealDone", 1);
		IsFirstDeal = false;
		Phase = PreviosPhase;
	}

	/// <summary>
	/// Saves no key, because first start is judged by the "Credits" key that ShowMoney has already
	/// written.
	/// </summary>
	public void CloseFirstStartHint()
	{
		Woman.SetActive(false);
		FadedBackground.SetActive(false);
		FirstStartHint.SetActive(false);
		IsFirstStart = false;
	}

	public void ClosePayTable()
	{
		Phase = PreviosPhase;
		Woman.SetActive(false);
		FadedBackground.SetActive(false);
		PayTable.SetActive(false);
	}

	/// <summary>
	/// Scores the five cards in Hand, which must be full, strongest combination first. It marks the
	/// cards used in WinningSlots by hand slot.
	/// </summary>
	Combination Check()
	{
		bool Flush = false;
		bool Straight = false;
		int[] HandValues = new int[5];
		int[] Indexes = new int[] { 0, 1, 2, 3, 4 };
		for (int i = 0; i < 5; i++)
		{
			HandValues[i] = (int)Hand[i].Value;
		}
		// Sorting the values with Indexes alongside means Indexes[k] is the hand slot of the k-th
		// lowest value.
		System.Array.Sort(HandValues, Indexes);
		System.Array.Sort(HandValues);

		// Flush compares Color across the unsorted hand, and order does not matter.
		Flush = (Hand[0].Color == Hand[1].Color && Hand[1].Color == Hand[2].Color && Hand[2].Color == Hand[3].Color && Hand[3].Color == Hand[4].Color);
		// Straight means five consecutive sorted values, and the run 0, 1, 2, 3, 12 also counts.
		Straight = ((HandValues[0] == HandValues[1] - 1 && HandValues[1] == HandValues[2] - 1 && HandValues[2] == HandValues[3] - 1 && HandValues[3] == HandValues[4] - 1)
			|| (HandValues[0]  == 0 && HandValues[1] == 1 && HandValues[2] == 2 && HandValues[3] == 3 && HandValues[4] == 12));

		if (Flush && Straight && HandValues[4] == 12 && HandValues[3] == 11) //royal flush
		{
			WinningSlots[Indexes[0]] = true;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = true;
			return Combination.RoyalFlush;
		}
		if (Flush && Straight) //Straight flush
		{
			WinningSlots[Indexes[0]] = true;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = true;
			return Combination.StraightFlush;
		}
		if (Flush) //Flush
		{
			WinningSlots[Indexes[0]] = true;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = true;
			return Combination.Flush;
		}
		if (Straight) // Straight
		{
			WinningSlots[Indexes[0]] = true;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = true;
			return Combination.Straight;
		}
		// In sorted values, four equal values sit at positions 0–3 or 1–4. This must come before
		// the Set tests, which would also match.
		if (HandValues[0] == HandValues[1] && HandValues[1] == HandValues[2] && HandValues[2] == HandValues[3]) //care
		{
			WinningSlots[Indexes[0]] = true;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = false;
			return Combination.Care;
		}
		if (HandValues[1] == HandValues[2] && HandValues[2] == HandValues[3] && HandValues[3] == HandValues[4]) //care
		{
			WinningSlots[Indexes[0]] = false;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = true;
			return Combination.Care;
		}
		// The triple is either the low three or the high three, with the pair on the other side.
		// This must precede Set, since a full house also matches a Set pattern.
		if ((HandValues[0] == HandValues[1] && HandValues[1] == HandValues[2] && HandValues[3] == HandValues[4]) ||
		    (HandValues[2] == HandValues[3] && HandValues[3] == HandValues[4] && HandValues[0] == HandValues[1])) //Full house
		{
			WinningSlots[Indexes[0]] = true;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = true;
			return Combination.FullHouse;
		}
		if (HandValues[0] == HandValues[1] && HandValues[1] == HandValues[2]) //Set
		{
			WinningSlots[Indexes[0]] = true;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = false;
			WinningSlots[Indexes[4]] = false;
			return Combination.Set;
		}
		if (HandValues[1] == HandValues[2] && HandValues[2] == HandValues[3]) //Set
		{
			WinningSlots[Indexes[0]] = false;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = false;
			return Combination.Set;
		}
		if (HandValues[2] == HandValues[3] && HandValues[3] == HandValues[4]) //Set
		{
			WinningSlots[Indexes[0]] = false;
			WinningSlots[Indexes[1]] = false;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = true;
			return Combination.Set;
		}
		// The two pairs leave the odd card at sorted position 4, 2 or 0 in the three tests.
		if (HandValues[0] == HandValues[1] && HandValues[2] == HandValues[3]) //Two pair
		{
			WinningSlots[Indexes[0]] = true;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = false;
			return Combination.TwoPair;
		}
		if (HandValues[0] == HandValues[1] && HandValues[3] == HandValues[4]) //Two pair
		{
			WinningSlots[Indexes[0]] = true;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = false;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = true;
			return Combination.TwoPair;
		}
		if (HandValues[1] == HandValues[2] && HandValues[3] == HandValues[4]) //Two pair
		{
			WinningSlots[Indexes[0]] = false;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = true;
			return Combination.TwoPair;
		}
		// By this point at most one adjacent pair can exist. Its slots are marked even when its
		// value is 8 or lower and the result stays None, so a low pair is highlighted and
		// auto-held after the deal. With no pair, nothing is written.
		Combination HandResult = Combination.None;
		if (HandValues[0] == HandValues[1]) // JoB
		{
			WinningSlots[Indexes[0]] = true;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = false;
			WinningSlots[Indexes[3]] = false;
			WinningSlots[Indexes[4]] = false;
			if (HandValues[0] > 8)
			{
				HandResult = Combination.JacksOrBetter;
			}
		}
		if (HandValues[1] == HandValues[2]) // JoB
		{
			WinningSlots[Indexes[0]] = false;
			WinningSlots[Indexes[1]] = true;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = false;
			WinningSlots[Indexes[4]] = false;
			if (HandValues[1] > 8)
			{
				HandResult = Combination.JacksOrBetter;
			}
		}
		if (HandValues[2] == HandValues[3]) // JoB
		{
			WinningSlots[Indexes[0]] = false;
			WinningSlots[Indexes[1]] = false;
			WinningSlots[Indexes[2]] = true;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = false;
			if (HandValues[2] > 8)
			{
				HandResult = Combination.JacksOrBetter;
			}
		}
		if (HandValues[3] == HandValues[4]) // JoB
		{
			WinningSlots[Indexes[0]] = false;
			WinningSlots[Indexes[1]] = false;
			WinningSlots[Indexes[2]] = false;
			WinningSlots[Indexes[3]] = true;
			WinningSlots[Indexes[4]] = true;
			if (HandValues[3] > 8)
			{
				HandResult = Combination.JacksOrBetter;
			}
		}
		return HandResult;
	}
}
