/*
 * Plays the game's clips through the AudioSource on the same object. Awake publishes this instance
 * as the static Instance and caches that source, so nothing may call through Instance before the
 * AudioManager object has been activated.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds; player clips are indexed 0 for male and 1 for female.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioClip zombieRise;
    public AudioClip explosionBomb;
    public AudioClip zombieAttack;
    public AudioClip zombieDie;
    public AudioClip[] playerDie;
    public AudioClip[] playerHurt;

    AudioSource audioSource;

    void Awake()
    {
        Instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayAudioZombieRise()
    {
        audioSource.PlayOneShot(zombieRise);
    }

    public void PlayExplosionBomb()
    {
        audioSource.PlayOneShot(explosionBomb);
    }

    /// <summary>
    /// An index outside the array throws, so with the two clips given only 0 and 1 work.
    /// </summary>
    public void PlayPlayerDie(int index)
    {
        audioSource.PlayOneShot(playerDie[index]);
    }

    public void PlayPlayerHurt(int index)
    {
        audioSource.PlayOneShot(playerHurt[index]);
    }

    public void PlayZombieAttack()
    {
        audioSource.PlayOneShot(zombieAttack);
    }

    public void PlayZombieDie()
    {
        audioSource.PlayOneShot(zombieDie);
    }
}
