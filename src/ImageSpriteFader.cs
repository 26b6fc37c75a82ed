/*
 * Fades an Image on this GameObject in or out by alpha, keeping the RGB read in Awake, and calls
 * an optional callback when a fade ends. Starting a fade stops any fade running in the other
 * direction. The Image is enabled when a fade-in starts and disabled only when a fade-out reaches
 * zero. CutIn and CutOut switch the Image at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ImageSpriteFader : MonoBehaviour
{
    private Image itsImage;
    private float itsFadeTime;
    private Color itsColor;
    private System.Action itsDoneSignal;

    private void Awake()
    {
        itsImage = GetComponent<Image>();
        itsColor = itsImage.color;
    }

    public void FadeIn(float theFadeTime, System.Action theDoneSignal)
    {
        itsFadeTime = theFadeTime;
        itsDoneSignal = theDoneSignal;
        itsColor.a = 0;
        itsImage.color = itsColor;
        itsImage.enabled = true;
        StopCoroutine("FadeOutSequence");
        StartCoroutine("FadeInSequence");
    }

    private IEnumerator FadeInSequence()
    {
        var theAlpha = 0.0f;
        while (theAlpha < 1.0f)
        {
            // Alpha steps by frame time over fade time, so a 0.5 second fade adds about 0.033 per
            // frame at 60 frames per second. The final step is clamped to 1.
            theAlpha += Time.deltaTime / itsFadeTime;
            if (theAlpha < 1.0f)
            {
                itsColor.a = theAlpha;
                itsImage.color = itsColor;
            }
            else
            {
                itsColor.a = 1;
                itsImage.color = itsColor;
            }
            yield return null;
        }
        // The callback runs one frame after full alpha is reached, because the loop yields once
        // more after its last step.
        if (itsDoneSignal != null) itsDoneSignal();
    }

    public void FadeOut(float theFadeTime, System.Action theDoneSignal)
    {
        itsFadeTime = theFadeTime;
        itsDoneSignal = theDoneSignal;
        itsColor.a = 1;
        itsImage.color = itsColor;
        StopCoroutine("FadeInSequence");
        StartCoroutine("FadeOutSequence");
    }

    private IEnumerator FadeOutSequence()
    {
        var theAlpha = 1.0f;
        while (0 < theAlpha)
        {
            theAlpha -= Time.deltaTime / itsFadeTime;
            if (0 < theAlpha)
            {
                itsColor.a = theAlpha;
                itsImage.color = itsColor;
            }
            else
            {
                itsColor.a = 0;
                itsImage.color = itsColor;
                itsImage.enabled = false;
            }
            yield return null;
        }
        if (itsDoneSignal != null) itsDoneSignal();
    }

    public void CutIn()
    {
        itsColor.a = 1;
        itsImage.color = itsColor;
        itsImage.enabled = true;
    }

    public void CutOut()
    {
        itsColor.a = 0;
        itsImage.color = itsColor;
        itsImage.enabled = false;
    }
}
