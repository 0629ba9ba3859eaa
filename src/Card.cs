/*
 * Animates a single card sprite for reuse across rounds. Start records the off-screen start pose,
 * and Deal slides the card into a table slot after a delay based on its order, then pops its scale
 * and turns it over. FlipCard swaps the back sprite for the face sprite that Deal saved. Discard
 * fades the card out, and DiscardFinished resets its transform and alpha for the next deal.
 */
using UnityEngine;
using DaikonForge.Tween;
using DaikonForge.Tween.Components;

public class Card : MonoBehaviour
{
	public CardColor Color;
	public CardValue Value;
	public bool IsHolded;
	public bool IsMoving;
	
	/// <summary>
	/// Off-screen point that every deal starts from and every discard returns to.
	/// </summary>
	private Vector3 InitPosition = new Vector3(18,0,0);
	private Quaternion InitRotation;
	
	public AudioManager Audio;
	public AudioClip Shove;
	public AudioClip Place;
	
	public Sprite Back;
	private Sprite Face;
	
	private float SlotDelay;
	
	// Use this for initialization
	void Start () {
		transform.position = InitPosition;
		InitRotation = transform.rotation;
	}
	
	// ShoveSound
	void ShoveSound()
	{
		Audio.Play(Shove);
	}
	
	/// <summary>
	/// A cardNumber of 99 means the slot index is also the deal order. Each step adds 0.4 seconds
	/// of delay, so card 3 starts moving at 1.2 seconds.
	/// </summary>
	public void Deal(int slotNumber, int cardNumber = 99) {
		if (cardNumber == 99)
			cardNumber = slotNumber;
		
		SlotDelay = 0.4f * cardNumber;
		
		Invoke("ShoveSound", SlotDelay);
		
		// The face is stored here so that FlipCard can restore it once the card is edge-on.
		Face = GetComponent<SpriteRenderer> ().sprite;
		GetComponent<SpriteRenderer> ().sprite = Back;
		TweenTimeline timeline = new TweenTimeline ();
		timeline.Add (SlotDelay, this.TweenPosition ()
		              .SetStartValue (InitPosition)
		              .SetEndValue (Table.Slot[slotNumber])
		              .SetDuration(0.5f)
		              .SetEasing (TweenEasingFunctions.EaseInCubic)
		              .OnCompleted (t => {
			Audio.Play(Place);
		}));
		timeline.Add (SlotDelay + 0.6f, this.TweenScale ()
		              .SetStartValue (Vector3.one)
		              .SetEndValue (new Vector3(1.2f,1.2f,1f))
		              .SetDuration(0.2f));
		timeline.Add (SlotDelay + 0.8f, this.TweenScale ()
		              .SetStartValue (new Vector3(1.2f,1.2f,1f))
		              .SetEndValue (Vector3.one)
		              .SetDuration(0.2f));
		// This half-turn ends at 90 degrees, at SlotDelay plus 0.8, when the card is edge-on. The
		// sprite swap is hidden at that point, and the next tween finishes the turn to 180.
		timeline.Add (SlotDelay + 0.6f, this.TweenRotation ()
		              .SetStartValue (new Vector3(0,0,0))
		              .SetEndValue (new Vector3(0,90f,0))
		              .SetDuration(0.2f)
		              .OnCompleted (t => {
			FlipCard();
		}));
		timeline.Add (SlotDelay + 0.8f, this.TweenRotation ()
		              .SetStartValue (new Vector3(0,90f,0))
		              .SetEndValue (new Vector3(0,180f,0))
		              .SetDuration(0.2f));
		
		timeline.SetAutoCleanup (true);
		timeline.Play();
	}
	
	public void PlaceSound()
	{
		Audio.Play(Place);
	}
	
	public void FlipCard()
	{
		GetComponent<SpriteRenderer>().sprite = Face;
		GetComponent<SpriteRenderer>().flipY = true;
	}
	
	public void Discard()
	{
		var tween = this.TweenAlpha()
			.SetStartValue(1)
				.SetEndValue(0)
				.SetDuration(.2f)
				.SetAutoCleanup(true)
				.OnCompleted(t => {
					DiscardFinished();
				});
		
		tween.Play();
	}
	
	public void DiscardFinished()
	{
		// Fading leaves alpha at 0, so the colour is restored below to make the card visible when
		// dealt again.
		transform.position = InitPosition;
		transform.rotation = InitRotation;
		
		transform.localScale = Vector3.one;
		
		var c = GetComponent<SpriteRenderer> ().color;
		GetComponent<SpriteRenderer> ().color = new Color(c.r,c.g,c.b,1);
	}
}
