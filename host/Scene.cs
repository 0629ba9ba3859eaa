/*
 * Builds the table by reflection: every public field the Dealer declares is filled according to
 * its type, and only GameObject fields go into Objects for the screen list. Afterwards it adds the
 * components the scripts look up, links audio and social objects, and makes the 52 cards of the
 * Dealer's deck. Settle and Wait advance the shared engine clock in 1/60 s steps, and SlotCard
 * reads back what a slot shows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The table, built in code as the scene would set it: every object, label, button and sound that the
// scripts are given, each a blank named placeholder, and the objects active as before the first deal.
public class Scene
{
	public Dealer Dealer;
	public SocialAPI SocialGP;
	public AudioSource Speaker;
	public List<Card> Cards = new List<Card>();
	public Sprite Back = new Sprite { name = "Back" };
	// The Dealer's own objects, in its order, for the screen.
	public List<GameObject> Objects = new List<GameObject>();

	static string[] ActiveAtStart = { "DealButton", "TopUI", "TopUIIPad", "CardHolders" };
	static string[] Values = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
	static string[] Colors = { "♣", "♦", "♥", "♠" };

	public static Scene Build(bool autoHold)
	{
		Engine.Reset();
		Scene scene = new Scene();
		Camera.main = new GameObject("Main Camera").AddComponent<Camera>();
		scene.Dealer = new GameObject("Dealer").AddComponent<Dealer>();
		Dealer dealer = scene.Dealer;
		dealer.AutoHoldNeed = autoHold;
		// DeclaredOnly skips fields inherited from base classes; fields of any other type, such as
		// Deck, Audio and SocialGP, are set further down.
		foreach (FieldInfo field in typeof(Dealer).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			bool active = ActiveAtStart.Contains(field.Name);
			if (field.FieldType == typeof(GameObject))
			{
				scene.Objects.Add(Make(field.Name, active));
				field.SetValue(dealer, scene.Objects.Last());
			}
			else if (field.FieldType == typeof(GameObject[]))
			{
				// Each array field gets five objects numbered after it, so HoldIcons gets
				// HoldIcons1 to HoldIcons5, which the code indexes as slots 0 to 4.
				field.SetValue(dealer, Enumerable.Range(1, 5).Select(i => Make(field.Name + i, active)).ToArray());
			}
			else if (field.FieldType == typeof(UILabel))
			{
				// Label and UIButton fields are always active and stay out of Objects.
				field.SetValue(dealer, Make(field.Name, true).AddComponent<UILabel>());
			}
			else if (field.FieldType == typeof(UIButton))
			{
				field.SetValue(dealer, Make(field.Name, true).AddComponent<UIButton>());
			}
			else if (field.FieldType == typeof(AudioClip))
			{
				// A field named CoinSound would give a clip named Coin, the kind of name the tests
				// look for among the played sounds.
				field.SetValue(dealer, new AudioClip { name = field.Name.Replace("Sound", "") });
			}
		}
		// These four are plain GameObject fields, so the UIButton that the host's checks and the
		// screen list read is added here.
		foreach (GameObject button in new[] { dealer.DealButton, dealer.DrawButton, dealer.DoubleButton, dealer.CollectButton })
		{
			button.AddComponent<UIButton>();
		}
		dealer.DoubleButton.AddComponent<DoubleButtonEffect>().Glow = Make("Glow", false);
		dealer.Result.AddComponent<UILabel>();
		dealer.MoneyInfo.gameObject.AddComponent<MoneyEffect>();
		dealer.BetInfo.text = "BET: 10";

		GameObject audio = new GameObject("Audio");
		scene.Speaker = audio.AddComponent<AudioSource>();
		dealer.Audio = audio.AddComponent<AudioManager>();

		scene.SocialGP = new GameObject("SocialAPI").AddComponent<SocialAPI>();
		scene.SocialGP.Dealer = dealer;
		scene.SocialGP.LeaderBoardUI = Make("LeaderBoardUI", false);
		dealer.SocialGP = scene.SocialGP;

		AudioClip shove = new AudioClip { name = "Shove" };
		AudioClip place = new AudioClip { name = "Place" };
		// Deck and Cards start as the same list, so the Dealer's changes to Deck show in Cards
		// until Deck is replaced, as the tests' Stack does.
		dealer.Deck = scene.Cards;
		for (int value = 0; value < 13; value++)
		{
			for (int color = 0; color < 4; color++)
			{
				// Value 9 and color 3 give "J" and "♠", so the card named J♠ is the Jack of
				// Spades.
				GameObject made = new GameObject(Values[value] + Colors[color]);
				made.AddComponent<SpriteRenderer>().sprite = new Sprite { name = made.name };
				Card card = made.AddComponent<Card>();
				card.Value = (CardValue)value;
				card.Color = (CardColor)color;
				card.Back = scene.Back;
				card.Audio = dealer.Audio;
				card.Shove = shove;
				card.Place = place;
				dealer.Deck.Add(card);
			}
		}
		return scene;
	}

	static GameObject Make(string name, bool active)
	{
		GameObject made = new GameObject(name);
		made.SetActive(active);
		return made;
	}

	// Runs the player loop until no one-shot Invoke or tween is left; the countdown ticks along.
	public void Settle()
	{
		// The do-while takes at least one step even when nothing is pending.
		do
		{
			Engine.Step(1f / 60);
		}
		while (Engine.Busy);
	}

	public void Wait(float seconds)
	{
		// The end is fixed before stepping, so Wait(0.5f) takes about 30 steps of 1/60 s.
		for (double end = Engine.Now + seconds; Engine.Now < end;)
		{
			Engine.Step(1f / 60);
		}
	}

	// The face-up card shown on a slot, or null.
	public Card SlotCard(int slot)
	{
		// A card counts only when it lies exactly on the slot, shows its face rather than the
		// back, and is not fully transparent, so a card in flight or faded out gives null.
		return Cards.FirstOrDefault(c => c.transform.position.Equals(Table.Slot[slot]) && c.GetComponent<SpriteRenderer>().sprite != Back
			&& c.GetComponent<SpriteRenderer>().color.a > 0);
	}
}
