/*
 * Plays a sound on a spawned object that destroys itself after the clip ends, unless the sound
 * loops; non-looping sounds obey a per-sound cooldown.
 */
using UnityEngine;

public class ScreenAudioSource : MonoBehaviour {
	GameObject manager;
	public General general;
	public ManageSound manageSound;
	public AudioSource audioSource;
	float duration;
	float volume;
	int loop;

	void Awake () {
		manager		= GameObject.FindGameObjectWithTag("Manager");
		general		= manager.GetComponent<General>();
		manageSound = general.manageSound;
		audioSource	= GetComponent<AudioSource>();
		// Default lifetime of one second, so an object whose sound was skipped still goes away.
		duration	= 1.0f;
		volume		= 1.0f;
		loop		= 0;
	}
	
	void	Update () {
		if (loop <= 0) {
			duration -= (general.dTime / 1000.0f);
			if (duration <= 0.0f)
				Destroy(gameObject);
		}
	}
	
	public void	PlaySound(Sound sound, float volume, int loop = 0) {
		if (sound == null) {
			Debug.LogWarning("PlaySound: clip null");
			return;
		}
		
		this.loop = loop;

		// Looping sounds ignore the cooldown and are never counted down in Update, so they stay
		// until something else destroys them.
		if (loop <= 0 && sound.disableUntil > general.levelDuration)
			return;
		
		audioSource.clip	= sound.audioClip;
		audioSource.volume	= volume;
		if (loop > 0)
			audioSource.loop 	= true;
		audioSource.Play();
		// One extra second keeps the object alive past the clip's end.
		duration = audioSource.clip.length + 1;
		sound.disableUntil = general.levelDuration + sound.disableDuration;
	}
}
