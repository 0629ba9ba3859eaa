using UnityEngine;

// Where the five dealt cards lie, in a row; slot 2 in the middle also takes the double card.
// Cards come in from x = 18.
public static class Table
{
	public static Vector3[] Slot = { new Vector3(-6,0,0), new Vector3(-3,0,0), new Vector3(0,0,0), new Vector3(3,0,0), new Vector3(6,0,0) };
}
