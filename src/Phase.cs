// The step of the round that the table is in; InShop is any overlay that interrupts it.
public enum Phase
{
	Init,
	Deal,
	Draw,
	Double,
	DoubleProcessing,
	DoubleNextTry,
	DoubleFailed,
	InShop
}
