/*
 * Plays sound clips through a fixed pool of AudioSource channels that Awake adds to this object,
 * using the same single-instance, survive-scene-loads setup as the ad manager. Play picks a
 * channel, returns early if waiting was requested and that channel is busy, and then applies the
 * pitch, volume and clip.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    [Header("Numero di canali disponibili")]
    public int numeroCanali = 2;
    AudioSource[] canali;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else if(instance != this)
        {
            Destroy(gameObject);
        }

        //se è un oggetto a se stante deve essere salvato tra i vari carimenti scena
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }

        canali = new AudioSource[numeroCanali];

        for (int i = 0; i < numeroCanali; i++)
        {
            canali[i] = gameObject.AddComponent<AudioSource>();

            canali[i].playOnAwake = false;
        }
    }

    public void Play(AudioClip clip, float pitch=1f, float randomPitch=0f, float volume=1f, int channel=0, bool waitForComplete=false, bool playOnEmptyChannel=true)
    {
        if (waitForComplete)
        {
            if (canali[channel].isPlaying) { return; }
        }

        if (playOnEmptyChannel)
        {
            // Replaces the requested channel with the first idle one, and if every channel is
            // playing, the requested channel is kept and its clip restarts.
            for (int i = 0; i < numeroCanali; i++)
            {
                if (!canali[i].isPlaying)
                { channel = i; break; }
            }
        }

        // Random.Range with floats includes both ends, so a pitch of 1 with a randomPitch of 0.1
        // lands between 0.9 and 1.1.
        pitch = pitch + Random.Range(-randomPitch, randomPitch);
        canali[channel].pitch = pitch;
        canali[channel].volume = volume;
        canali[channel].clip = clip;
        canali[channel].Play();
    }
}
