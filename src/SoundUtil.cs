/*
 * Forwards SFX requests to SoundController; the parameterless PlaySFX plays the inspector clip,
 * which suits UnityEvents and animation events.
 */
using UnityEngine;

public class SoundUtil : MonoBehaviour
{
    public AudioClip sound;

    public void PlaySFX()
    {
        SoundController.Instance.PlaySFX(sound);
    }

    public void PlaySFX(AudioClip clip, bool randomPitch = false, float minPitch = 1.0f, float maxPitch = 1.0f, bool loop = false, float loopSeconds = 0.0f)
    {
        SoundController.Instance.PlaySFX(clip, randomPitch, minPitch, maxPitch, loop, loopSeconds);
    }
}
