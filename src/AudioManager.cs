using UnityEngine;

// ---------------
//		The Audio Manager
//		Handles Sound objects for you.
// ---------------

public class AudioManager : MonoBehaviour
{
	// This means play a single sound clip
	public void Play(AudioClip sound)
	{
		// Play it once!
		GetComponent<AudioSource>().PlayOneShot(sound);
	}

	// Stop EVERYTHING!
	public void StopPlaying()
	{
		// Stop it
		GetComponent<AudioSource>().Stop();
	}
}
