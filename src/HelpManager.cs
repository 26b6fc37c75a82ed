/*
 * Shows one help page at a time from text assets, with page buttons and marks showing the current
 * page. The first OnEnable sizes a string cache and opens page 0. Each page's text is read from
 * its asset only the first time that page is viewed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpManager : MonoBehaviour
{
    public Text itsHelpDisplay;
    public GameObject itsJokerDisplay;
    public TextAsset[] itsHelpText;
    public Button[] itsPageButton;
    public Image[] itsPageMark;
    private string[] itsHelpString;
    private int itsHelpSize;
    private int itsCurrentPage = -1;

    private void OnEnable()
    {
        if (itsHelpSize == 0)
        {
            itsHelpSize = itsHelpText.Length;
            itsHelpString = new string[itsHelpSize];
            for (var i = 0; i < itsHelpSize; i++) itsHelpString[i] = null;
            MovePage(0);
        }
    }

    public void MovePage(int thePage)
    {
        if (thePage != itsCurrentPage)
        {
            if (0 <= itsCurrentPage)
            {
                itsPageButton[itsCurrentPage].interactable = true;
                // The mark is hidden by zero alpha rather than disabled. The selected page gets
                // the same colour at full alpha, and its button is made non-interactive.
                itsPageMark[itsCurrentPage].color = new Color(0, 0, 0.2f, 0);
            }
            itsCurrentPage = thePage;
            itsPageButton[itsCurrentPage].interactable = false;
            itsPageMark[itsCurrentPage].color = new Color(0, 0, 0.2f, 1);
            if (itsHelpString[itsCurrentPage] == null) itsHelpString[itsCurrentPage] = itsHelpText[itsCurrentPage].text;
            itsHelpDisplay.text = itsHelpString[itsCurrentPage];
            // The joker image shows only on the first page.
            itsJokerDisplay.SetActive(itsCurrentPage == 0);
        }
    }

    public void CloseHelp()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
