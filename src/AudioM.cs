/*
 * Plays sound effects through static calls. Start stores this instance and registers its clips by
 * name in a dictionary shared by all instances, so an instance must have started before any static
 * call.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AudioM : MonoBehaviour {
	public AudioSource sour;
	public AudioSource source;
	public AudioClip m;
	public AudioClip g;

	public static AudioM a ;

	public AudioClip[] clips;

	static Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
	private static AudioClip currentClip;


	void Start () {
		
		a = this;

		foreach (AudioClip clip in clips)
		{
			// The first clip registered under a name wins; later duplicates, including those from
			// other instances, are skipped.
			if (!sounds.ContainsKey(clip.name)) sounds.Add(clip.name, clip);
		}
	}

	public static void PlayA(string n)
	{
		if (n == "m") {
			a.sour.PlayOneShot (a.m);
		}
		if (n == "g") {
			a.sour.PlayOneShot (a.g);
		}
	}

	public static void PlaySound(string sound) 
	{
		a.source.volume = 1f;
		// An unknown name leaves currentClip null.
		sounds.TryGetValue(sound, out currentClip);

        a.source.PlayOneShot(currentClip);
	}

    public static void PlaySoundOnce(string sound, float volume = 1f)
    {
        if (a.source.clip != null)
        {
            if (a.source.clip.name == sound) return;
        }

        a.source.volume = volume;
        sounds.TryGetValue(sound, out currentClip);

        a.source.PlayOneShot(currentClip);
    }
}
