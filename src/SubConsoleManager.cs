/*
 * Manages up to five player panels, each with a count dropdown, a type dropdown, score text and a
 * highlight for the current player. Awake restores the count and types from one decimal integer in
 * PlayerPrefs. GameOpen slides the panel down from 0.4 units above and fills the dropdowns.
 * GameStart locks the dropdowns and returns the types of the active players, and GameQuit saves
 * the choices and slides the panel back up. SetPlayer and SetScore use the panel images that
 * GameOpenSequence gathers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SubConsoleManager : MonoBehaviour
{
    [SerializeField] private Dropdown itsPlayerCountDropdown;
    [SerializeField] private GameObject[] itsPlayerPanel;
    [SerializeField] private Dropdown[] itsPlayerTypeDropdown;
    [SerializeField] private Text[] itsPlayerScoreText;
    private Transform itsTransform;
    private Image[] itsPlayerPanelImage;
    private Vector3 itsBasePosition;
    private Vector3 itsRestPosition;
    private int itsPlayerCount = 2;
    /// <summary>
    /// A type of -1 matches dropdown entry 0 and also marks an unused slot.
    /// </summary>
    private int[] itsPlayerType = new int[]{-1, 2, -1, -1, -1};
    private int itsCurrentPlayer = -1;
    private readonly Color itsNormalColor = new(1, 1, 1, 1);
    private readonly Color itsHilightColor = new(0, 0, 0.4f, 1);
    private const string itsPrefsKey = "UserPrefs_Players";

    private void Awake()
    {
        itsTransform = transform;
        itsBasePosition = itsTransform.position;
        itsRestPosition = itsBasePosition + new Vector3(0, 0.4f, 0);
        itsTransform.position = itsRestPosition;
        // Each of five decimal digits holds one player's type plus 2, with player 0 in the highest
        // digit. The default 14000 decodes to types -1 and 2 for two players.
        var theSaveData = PlayerPrefs.GetInt(itsPrefsKey, 14000);
        itsPlayerCount = 5;
        int theValue;
        for (var i = 4; 0 <= i; i--)
        {
            theValue = theSaveData % 10;
            // Digits 1 to 6 stand for types -1 to 4, and any other digit marks the slot unused.
            // The loop runs downward, so the lowest unused slot sets the count, and a gap cuts off
            // the players after it.
            if (0 < theValue && theValue < 7) itsPlayerType[i] = theValue - 2;
            else
            {
                itsPlayerType[i] = -1;
                itsPlayerCount = i;
            }
            theSaveData /= 10;
        }
        // At least one player is kept, even when the first digit is invalid.
        if (itsPlayerCount == 0) itsPlayerCount = 1;
    }

    public void GameOpen()
    {
        StartCoroutine(GameOpenSequence());
    }

    private IEnumerator GameOpenSequence()
    {
        var thePastTime = 0.0f;
        itsPlayerPanelImage = new Image[itsPlayerPanel.Length];
        for (var i = 0; i < itsPlayerPanelImage.Length; i++) itsPlayerPanelImage[i] = itsPlayerPanel[i].GetComponent<Image>();
        var theStartTime = Time.time;
        while (thePastTime < 0.4f)
        {
            itsTransform.position = Vector3.Lerp(itsRestPosition, itsBasePosition, thePastTime / 0.4f);
            yield return null;
            thePastTime = Time.time - theStartTime;
        }
        itsTransform.position = itsBasePosition;
        yield return null;
        // The count dropdown index is count minus 1, and each type dropdown index is type plus 1.
        // SetValueWithoutNotify keeps the change handlers from firing and resetting the scores.
        itsPlayerCountDropdown.SetValueWithoutNotify(itsPlayerCount - 1);
        itsPlayerCountDropdown.interactable = true;
        for (var i = 0; i < 5; i++)
        {
            itsPlayerPanel[i].SetActive(i < itsPlayerCount);
            itsPlayerTypeDropdown[i].SetValueWithoutNotify(itsPlayerType[i] + 1);
            itsPlayerTypeDropdown[i].interactable = true;
        }
    }

    public int[] GameStart()
    {
        var theSetUp = new int[itsPlayerCount];
        itsPlayerCountDropdown.interactable = false;
        for (var i = 0; i < 5; i++)
        {
            itsPlayerTypeDropdown[i].interactable = false;
            itsPlayerScoreText[i].text = "0";
        }
        // Only the first itsPlayerCount types are returned. Types for hidden panels are kept but
        // not used.
        for (var i = 0; i < itsPlayerCount; i++) theSetUp[i] = itsPlayerType[i];
        return theSetUp;
    }

    public void GameEnd()
    {
        itsPlayerCountDropdown.interactable = true;
        for (var i = 0; i < 5; i++) itsPlayerTypeDropdown[i].interactable = true;
        // Clears the highlight and forgets the current player, so that SetPlayer at the next start
        // highlights its first player again.
        SetPlayer(-1);
    }

    public void SetPlayer(int thePlayer)
    {
        if (thePlayer != itsCurrentPlayer)
        {
            // Restores the old player's colour before highlighting the new one. A value of -1 on
            // either side skips that step.
            if (0 <= itsCurrentPlayer) itsPlayerPanelImage[itsCurrentPlayer].color = itsNormalColor;
            if (0 <= thePlayer) itsPlayerPanelImage[thePlayer].color = itsHilightColor;
            itsCurrentPlayer = thePlayer;
        }
    }

    public void SetScore(int theScore)
    {
        // Writes to the current player's text, so SetPlayer must have chosen a player first.
        itsPlayerScoreText[itsCurrentPlayer].text = theScore.ToString();
    }

    public void PlayerCountChanged(int theValue)
    {
        itsPlayerCount = theValue + 1;
        for (var i = 0; i < 5; i++)
        {
            itsPlayerPanel[i].SetActive(i < itsPlayerCount);
            itsPlayerScoreText[i].text = "0";
        }
    }

    public void Player0Changed(int theValue)
    {
        // Dropdown entry 0 maps to type -1, and changing a type resets that player's score
        // display.
        itsPlayerType[0] = theValue - 1;
        itsPlayerScoreText[0].text = "0";
    }

    public void Player1Changed(int theValue)
    {
        itsPlayerType[1] = theValue - 1;
        itsPlayerScoreText[1].text = "0";
    }

    public void Player2Changed(int theValue)
    {
        itsPlayerType[2] = theValue - 1;
        itsPlayerScoreText[2].text = "0";
    }

    public void Player3Changed(int theValue)
    {
        itsPlayerType[3] = theValue - 1;
        itsPlayerScoreText[3].text = "0";
    }

    public void Player4Changed(int theValue)
    {
        itsPlayerType[4] = theValue - 1;
        itsPlayerScoreText[4].text = "0";
    }

    public void GameQuit()
    {
        // Encodes the reverse of Awake, and unused slots write digit 0. For example, two players
        // of types -1 and 2 give the digits 1, 4, 0, 0, 0, stored as 14000.
        var theSaveData = 0;
        for (var i = 0; i < 5; i++)
        {
            theSaveData *= 10;
            if (i < itsPlayerCount) theSaveData += itsPlayerType[i] + 2;
        }
        PlayerPrefs.SetInt(itsPrefsKey, theSaveData);
        StartCoroutine(GameQuitSequence());
    }

    private IEnumerator GameQuitSequence()
    {
        var thePastTime = 0.0f;
        itsPlayerCountDropdown.interactable = false;
        for (var i = 0; i < 5; i++) itsPlayerTypeDropdown[i].interactable = false;
        yield return new WaitForSeconds(0.1f);
        var theStartTime = Time.time;
        while (thePastTime < 0.4f)
        {
            itsTransform.position = Vector3.Lerp(itsBasePosition, itsRestPosition, thePastTime / 0.4f);
            yield return null;
            thePastTime = Time.time - theStartTime;
        }
        itsTransform.position = itsRestPosition;
    }
}
