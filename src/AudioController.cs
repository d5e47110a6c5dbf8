/*
 * Plays every clip in clips whose name equals clipName through the one shared source; with no
 * match nothing plays, and instance points to the component whose Awake ran last.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
	public AudioClip[] clips;
	public AudioSource source;
	public static AudioController instance;

	void Awake()
	{
		instance = this;
	}

	public void Play(string clipName)
	{
		foreach (AudioClip c in clips) {
			if (c.name == clipName)
				source.PlayOneShot (c);
		}
	}
}
