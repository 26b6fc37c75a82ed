using UnityEngine;
using UnityEngine.UI;

public static class UiSpriteUtil
{
    /// <summary>
    /// The four sprites from theOffset are the button's normal, highlighted, pressed and disabled
    /// sprites, in that order.
    /// </summary>
    public static void SetupButtonS(Transform theButton, Sprite[] theTable, int theOffset)
    {
        theButton.GetComponent<Image>().sprite = theTable[theOffset];

        var theSelectable = theButton.GetComponent<Button>();
        var theState = theSelectable.spriteState;
        theState.highlightedSprite = theTable[theOffset + 1];
        theState.pressedSprite = theTable[theOffset + 2];
        theState.disabledSprite = theTable[theOffset + 3];
        theSelectable.spriteState = theState;
    }
}
