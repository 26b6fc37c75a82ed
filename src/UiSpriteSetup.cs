using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Applies button and joker sprites from CardSpriteProvider to the console and help panel, and
/// again whenever the card texture changes.
/// </summary>
public class UiSpriteSetup : MonoBehaviour
{
    public Transform itsMainConsole;
    public Transform itsHelpPanel;

    private void Start()
    {
        SetupSprites();
    }

    public void CardTextureChanged()
    {
        SetupSprites();
    }

    private void SetupSprites()
    {
        var theProvider = GetComponent<CardSpriteProvider>();
        var theUiButtonTable = theProvider.GetUiButtonTable();
        // Offsets 0, 4, 8 and 12 step through the button table in groups of four.
        UiSpriteUtil.SetupButtonS(itsMainConsole.Find("QuitButton"), theUiButtonTable, 0);
        UiSpriteUtil.SetupButtonS(itsMainConsole.Find("StartButton"), theUiButtonTable, 4);
        UiSpriteUtil.SetupButtonS(itsMainConsole.Find("HelpButton"), theUiButtonTable, 8);
        UiSpriteUtil.SetupButtonS(itsHelpPanel.Find("CloseButton"), theUiButtonTable, 12);
        // The help panel's joker image shows the joker's face, GetCardFace(4, 0).
        itsHelpPanel.Find("JokerDisplay").Find("JokerImage").GetComponent<Image>().sprite = theProvider.GetCardFace(4, 0);
    }
}
