/*
 * Pops the label by scaling it to 1.2 in x and y over 0.2 s, then back to normal size over the
 * next 0.2 s, as two tweens on one timeline.
 */
using UnityEngine;
using DaikonForge.Tween;
using DaikonForge.Tween.Components;

// On the money label: pops it when a win is added.
public class MoneyEffect : MonoBehaviour
{
	public void PlayEffect()
	{
		TweenTimeline timeline = new TweenTimeline ();
		timeline.Add (0, this.TweenScale ()
		              .SetStartValue (Vector3.one)
		              .SetEndValue (new Vector3(1.2f,1.2f,1f))
		              .SetDuration(0.2f));
		timeline.Add (0.2f, this.TweenScale ()
		              .SetStartValue (new Vector3(1.2f,1.2f,1f))
		              .SetEndValue (Vector3.one)
		              .SetDuration(0.2f));
		timeline.SetAutoCleanup (true);
		timeline.Play();
	}
}
