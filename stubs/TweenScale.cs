// Stand-in for NGUI's TweenScale: plain, it only records that it plays and in which direction.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
	public bool playing;
	public bool forward;

	public void Play (bool forward)
	{
		playing = true;
		this.forward = forward;
	}
}
