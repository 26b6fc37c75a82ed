/*
 * Drives a volume slider that previews each change with a looping test sound. Slider changes set a
 * target position, and a coroutine glides the applied AudioVolumeManager position toward that
 * target. Once the mouse is released and the target is reached, it saves prefs and fades the sound
 * out. AudioVolumeManager and LoopAudio are fetched from this same GameObject, and Start reads the
 * position after the manager's Awake has loaded it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AudioVolumeSettingSd : MonoBehaviour
{
    [SerializeField] private Slider itsAudioVolumeSlider;
    [SerializeField] private bool isSelfAvail;
    [SerializeField] private Text itsAudioVolumeDisplay;
    private AudioVolumeManager itsAudioVolumeManager;
    private LoopAudio itsLoopAudio;
    private float itsTargetPosition;
    private float itsCurrentPosition;
    private bool isOperationAvail;
    private bool isAudioTestOn;

    private void Awake()
    {
        itsAudioVolumeManager = this.GetComponent<AudioVolumeManager>();
        itsLoopAudio = this.GetComponent<LoopAudio>();
    }

    private void Start()
    {
        itsTargetPosition = itsAudioVolumeManager.RefVolumePosition();
        itsCurrentPosition = itsTargetPosition;
        itsAudioVolumeSlider.SetValueWithoutNotify(itsCurrentPosition);
        // Slider positions run 0 to 1000, so the display divides by 10 to show 0 to 100 with no
        // decimals.
        itsAudioVolumeDisplay.text = (itsCurrentPosition / 10).ToString("N0");
        SetOperationAvail(isSelfAvail);
    }

    public void SetOperationAvail(bool theValue)
    {
        isOperationAvail = theValue;
        itsAudioVolumeSlider.interactable = theValue;
    }

    public void ChangeAudioVolume(float theValue)
    {
        if (isOperationAvail)
        {
            // The first change starts the test sound with a 0.25 second fade in; each change moves
            // the target and restarts the sequence, so that a change in its closing pause is kept.
            itsTargetPosition = theValue;
            if (!isAudioTestOn)
            {
                itsLoopAudio.PlayAudio(0.25f);
                isAudioTestOn = true;
            }
            StopCoroutine("AudioTestSequence");
            StartCoroutine("AudioTestSequence");
            itsAudioVolumeDisplay.text = Mathf.RoundToInt(theValue / 10).ToString();
        }
    }

    private IEnumerator AudioTestSequence()
    {
        // The loop keeps running while the left button is held, so a drag that pauses keeps the
        // sequence alive. It ends only when the button is up and the glide has reached the target.
        while (Input.GetMouseButton(0) || itsTargetPosition != itsCurrentPosition)
        {
            if (itsTargetPosition != itsCurrentPosition)
            {
                if (itsTargetPosition < itsCurrentPosition)
                {
                    // Moves 4000 positions per second, so a full 0 to 1000 sweep takes 0.25
                    // seconds. The clamp on the next line stops any overshoot.
                    itsCurrentPosition -= 4000.0f * Time.deltaTime;
                    if (itsCurrentPosition < itsTargetPosition) itsCurrentPosition = itsTargetPosition;
                }
                else
                {
                    itsCurrentPosition += 4000.0f * Time.deltaTime;
                    if (itsTargetPosition < itsCurrentPosition) itsCurrentPosition = itsTargetPosition;
                }
                itsAudioVolumeManager.SetVolumePosition(Mathf.RoundToInt(itsCurrentPosition));
            }
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        itsAudioVolumeManager.SavePrefs();
        isAudioTestOn = false;
        itsLoopAudio.StopAudio(0.5f);
    }
}
