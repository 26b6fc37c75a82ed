/*
 * Plays the game's five sound effects through one AudioSource, reachable anywhere through static
 * methods. Awake stores the component and its AudioSource in static fields, so an instance must
 * have run Awake before any Play call. Each method plays its own clip at its own volume with
 * PlayOneShot, which lets several effects overlap on the same source.
 */
using UnityEngine;

public class AudioClipPlayer : MonoBehaviour
{
    public AudioClip itsStartClip;
    public float itsStartVolume;
    public AudioClip itsEndClip;
    public float itsEndVolume;
    public AudioClip itsCardClip;
    public float itsCardVolume;
    public AudioClip itsHitClip;
    public float itsHitVolume;
    public AudioClip itsFailClip;
    public float itsFailVolume;

    static AudioClipPlayer itsPlayerInstance;
    static AudioSource itsAudio;

    private void Awake()
    {
        itsPlayerInstance = this;
        itsAudio = GetComponent<AudioSource>();
    }

    public static void PlayStart()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsStartClip, itsPlayerInstance.itsStartVolume);
    }

    public static void PlayEnd()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsEndClip, itsPlayerInstance.itsEndVolume);
    }

    public static void PlayCard()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsCardClip, itsPlayerInstance.itsCardVolume);
    }

    public static void PlayHit()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsHitClip, itsPlayerInstance.itsHitVolume);
    }

    public static void PlayFail()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsFailClip, itsPlayerInstance.itsFailVolume);
    }
}
