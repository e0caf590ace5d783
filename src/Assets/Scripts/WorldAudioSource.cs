/*
 * Plays one Sound through this object's AudioSource and destroys the object once its duration runs
 * out, unless the sound loops. Update counts the duration down by general.dTime divided by 1000.
 * If PlaySound returns early, the duration stays at the 1 set in Awake, so the object still
 * removes itself.
 */
using UnityEngine;

public class WorldAudioSource : MonoBehaviour
{
    GameObject manager;

    public General general;
    public ManageSound manageSound;
    public AudioSource audioSource;
    float duration;
    float volume;
    int loop;

    private void Awake() 
    {
		manager = GameObject.FindGameObjectWithTag("Manager");
        general = manager.GetComponent<General>();
        manageSound = general.manageSound;

        audioSource = GetComponent<AudioSource>();
        duration = 1;
        volume = 1;
        loop = 0;
	}

    private void Update() 
    {
        // Looping sources are never destroyed here.
        if(loop <= 0)
        {
            duration -= general.dTime/1000f;
            if(duration <= 0) 
            {
                Destroy(gameObject);
            }
        }
    }

    public void PlaySound(Sound sound, float volume, int loop = 0) 
    {
        if (general.soundSetting == 0)
        {
            return;
        }
        if(sound == null)
        {
            Debug.LogWarning("PlaySound: clip null");
            return;
        }

        this.loop = loop;
        // Non-looping sounds are skipped while their cooldown runs; looping sounds ignore it.
        if(loop <= 0)
        {
            //sound cooldown
            if(sound.disableUntil > general.levelDuration) 
            {
                return;
            }
        }

        audioSource.clip = sound.audioClip;

        audioSource.volume = volume;

        if(loop > 0) 
        {
            audioSource.loop = true;
        }
        audioSource.Play();

        // Lives one unit past the clip length; the sound's cooldown restarts from the current
        // level time.
        duration = audioSource.clip.length+1;
        sound.disableUntil = general.levelDuration + sound.disableDuration;
    }
}
