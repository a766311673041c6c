using UnityEngine;

/// <summary>
/// Plays the music tracks (0: before and after the fall, 1: the fall) on the music source, and the
/// inhale and collision sounds once each on the effects source.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public AudioSource musicSource;
    public AudioSource effectsSource;
    public AudioClip[] tracks;
    public AudioClip inhaleSound;
    public AudioClip collisionSound;

    public void ChangeTrack(int track)
    {
        musicSource.clip = tracks[track];
        musicSource.Play();
    }

    public void playInhaleSound()
    {
        effectsSource.PlayOneShot(inhaleSound);
    }

    public void playCollisionSound()
    {
        effectsSource.PlayOneShot(collisionSound);
    }
}
