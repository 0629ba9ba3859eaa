// Stand-in for NGUI's UILabel and UIButton: only what the game's scripts set and read.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}
