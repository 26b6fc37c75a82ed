/*
 * Plays the AudioSource on this GameObject as a loop with a fade in and a fade out, scaled from
 * the volume the source had at Start. PlayAudio moves the phase from OFF to START, and it becomes
 * ON when the fade in completes. StopAudio moves START or ON to STOP. A single PlaySequence
 * coroutine applies the fades each frame and returns the phase to OFF after the fade out. A
 * PlayAudio during STOP reverses the fade from its current level, and the optional loop signal
 * reports each wrap of playback with a running count.
 */
using System.Collections;
using UnityEngine;

public class LoopAudio : MonoBehaviour
{
    private AudioSource itsAudioSource;
    private float itsBaseVolume;
    private float itsVolumeRate;
    private float itsVolumeSpeed;
    private enumLoopAudioPhase itsPhase;
    private bool isActive;
    private System.Action<int> itsLoopSignal;

    enum enumLoopAudioPhase
    {
        OFF,
        START,
        ON,
        STOP
    }

    private void Start()
    {
        itsAudioSource = GetComponent<AudioSource>();
        itsBaseVolume = itsAudioSource.volume;
    }

    public void PlayAudio(float theDelay)
    {
        switch (itsPhase)
        {
            case enumLoopAudioPhase.OFF:
                itsPhase = enumLoopAudioPhase.START;
                if (0 < theDelay)
                {
                    itsVolumeRate = 0;
                    // The delay is the fade length, because the rate rises by 1/delay per second.
                    // A delay of 0.25 reaches full volume in 0.25 seconds, and a delay of zero or
                    // less starts at full volume.
                    itsVolumeSpeed = 1 / theDelay;
                }
                else
                {
                    itsVolumeRate = 1;
                    itsVolumeSpeed = 1;
                }
                itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                StartCoroutine("PlaySequence");
                break;
            case enumLoopAudioPhase.STOP:
                // The coroutine is still running, so only the phase and speed change, and the rate
                // carries on from where the fade out left it.
                itsPhase = enumLoopAudioPhase.START;
                if (0 < theDelay)
                {
                    itsVolumeSpeed = 1 / theDelay;
                }
                else
                {
                    itsVolumeRate = 1;
                    itsVolumeSpeed = 1;
                }
                itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                break;
        }
    }

    public void StopAudio(float theDelay)
    {
        switch (itsPhase)
        {
            case enumLoopAudioPhase.START:
            case enumLoopAudioPhase.ON:
                itsPhase = enumLoopAudioPhase.STOP;
                if (0 < theDelay)
                {
                    itsVolumeSpeed = 1 / theDelay;
                }
                else
                {
                    // With no delay the rate drops to 0 at once, and the coroutine stops on its
                    // next pass.
                    itsVolumeRate = 0;
                    itsVolumeSpeed = 1;
                }
                break;
        }
    }

    private IEnumerator PlaySequence()
    {

        var theLoopCount = 0;
        var theCurrentTime = 0;
        itsAudioSource.Play();
        isActive = true;
        while (isActive)
        {
            switch (itsPhase)
            {
                case enumLoopAudioPhase.START:
                    itsVolumeRate += itsVolumeSpeed * Time.deltaTime;
                    if (1 < itsVolumeRate)
                    {
                        itsVolumeRate = 1;
                        itsPhase = enumLoopAudioPhase.ON;
                    }
                    itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                    break;
                case enumLoopAudioPhase.STOP:
                    itsVolumeRate -= itsVolumeSpeed * Time.deltaTime;
                    if (itsVolumeRate < 0)
                    {
                        itsVolumeRate = 0;
                        isActive = false;
                    }
                    itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                    break;
            }
            if (isActive)
            {
                var theTime = itsAudioSource.timeSamples;
                // A sample position lower than the last frame's means playback has wrapped to the
                // start, which counts as one loop.
                if (theTime < theCurrentTime)
                {
                    if (itsLoopSignal != null) itsLoopSignal(++theLoopCount);
                }
                theCurrentTime = theTime;
                yield return null;
            }
        }
        itsAudioSource.Stop();
        itsPhase = enumLoopAudioPhase.OFF;
    }

    public void SetLoopSignal(System.Action<int> theLoopSignal)
    {
        itsLoopSignal = theLoopSignal;
    }
}
