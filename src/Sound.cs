/*
 * Holds sound effect clips and plays one through a caller's AudioSource at half volume.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    public AudioClip throwShurikenSound;
    public AudioClip shurikenHitSound;
    public AudioClip throwBombSound;
    public AudioClip bombExplodeSound;
    public AudioClip pickupLootSound;
    public AudioClip dropLootSound;
    public AudioClip shootCrossbowSound;
    public AudioClip crossbowHitSound;
    public AudioClip levelUpSound;

    public void PlaySound(AudioSource source, AudioClip sound)
    {
        // Does nothing if either argument is null.
        if (sound != null && source!=null)
        {
            source.volume = 0.5f;
            source.clip = sound;
            source.Play();
        }

    }
}
