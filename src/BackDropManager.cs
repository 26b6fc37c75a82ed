/*
 * Shows the table backdrop and fades it in on request, then signals completion. Awake takes the
 * sprite from the sprite provider; Startup runs a coroutine that raises alpha from 0 by five per
 * second, about 0.2 seconds, before calling the given action.
 */
using System.Collections;
using UnityEngine;

public class BackDropManager : MonoBehaviour
{
    public CardSpriteProvider itsSpriteProvider;

    SpriteRenderer itsRenderer;

    private void Awake()
    {
        itsRenderer = GetComponent<SpriteRenderer>();

        itsRenderer.sprite = itsSpriteProvider.GetBackdrop();

        // 8.96 by 6.4 units equals 7 by 5 widths of the 1.28-unit backdrop sprite (128 pixels at
        // 100 pixels per unit).
        itsRenderer.size = new Vector2(8.96f, 6.4f);
    }

    public void Startup(System.Action theDoneSignal)
    {
        StartCoroutine(StartupSequence(theDoneSignal));
    }

    IEnumerator StartupSequence(System.Action theDoneSignal)
    {
        Color theColor = itsRenderer.color;
        float theAlpha = 0;

        yield return null;

        theColor.a = theAlpha;
        itsRenderer.color = theColor;

        itsRenderer.enabled = true;

        while (theAlpha < 1)
        {
            theAlpha += Time.deltaTime * 5;
            theColor.a = Mathf.Min(theAlpha, 1);
            itsRenderer.color = theColor;
            yield return null;
        }

        theDoneSignal();
    }
}
