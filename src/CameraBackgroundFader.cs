/*
 * Fades the background colour of the Camera on this GameObject to a target colour over a given
 * time. A new call stops any running fade and starts again from the current colour.
 */
using UnityEngine;

public class CameraBackgroundFader : MonoBehaviour
{
    private bool itsBusyFlag;

    public void FadeColor(Color theTargetColor, float theFadeTime)
    {
        if (itsBusyFlag) StopAllCoroutines();
        else itsBusyFlag = true;
        // Fade times of 0.02 seconds or less set the colour at once.
        if (0.02f < theFadeTime) StartCoroutine(FadeSequence(theTargetColor, theFadeTime));
        else GetComponent<Camera>().backgroundColor = theTargetColor;
    }

    private System.Collections.IEnumerator FadeSequence(Color theTargetColor, float theFadeTime)
    {
        var theCamera = this.GetComponent<Camera>();
        var theStartColor = theCamera.backgroundColor;
        var theStartTime = Time.time;
        // The start time is taken before these two frames, so the first visible step already shows
        // some progress.
        yield return null;
        yield return null;
        while (true)
        {
            yield return null;
            var theDiff = Time.time - theStartTime;
            if (!(theDiff < theFadeTime)) break;
            theCamera.backgroundColor = Color.Lerp(theStartColor, theTargetColor, theDiff / theFadeTime);
        }
        theCamera.backgroundColor = theTargetColor;
        itsBusyFlag = false;
    }
}
