using UnityEngine;

// On the Double button: its glow shows while another double can be tried.
public class DoubleButtonEffect : MonoBehaviour
{
	public GameObject Glow;

	public void EffectOn(bool on)
	{
		Glow.SetActive(on);
	}
}
