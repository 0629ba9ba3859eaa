// Poker hands from worst to best, in the order of Dealer's ResultNames and Coeff.
public enum Combination
{
	None,
	JacksOrBetter,
	TwoPair,
	Set,
	Straight,
	Flush,
	FullHouse,
	Care,
	StraightFlush,
	RoyalFlush
}
