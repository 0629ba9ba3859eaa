// The suit of a card.
public enum CardColor
{
	Clubs,
	Diamonds,
	Hearts,
	Spades
}
