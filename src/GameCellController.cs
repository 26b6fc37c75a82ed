/*
 * Drives one card slot through three states: empty, face down and face up. The master controller
 * calls Setup once, then PlaceCard, RemoveCard, OpenCard and CloseCard as the game moves; a click
 * on a face-down card plays a sound, reports the cell index to the master through CellOpen and
 * turns the card face up. The face sprite is fetched when a card is placed, and
 * CardTextureChanged, broadcast by the sprite provider, refreshes both sprites.
 */
using UnityEngine;

public class GameCellController : MonoBehaviour
{
    SpriteRenderer itsRenderer;
    MouseClickReceiver itsReceiver;
    GameMasterController itsHost;

    CardSpriteProvider itsSpriteProvider;
    Sprite itsBackSprite;
    Sprite itsFaceSprite;

    /// <summary>
    /// Both stay -1 while the cell is empty.
    /// </summary>
    int itsSuit = -1;
    int itsNumber = -1;

    int itsCellIndex;

    /// <summary>
    /// VAC is empty, CLOSE face down, OPEN face up; the receiver target type is 1 only in CLOSE, so
    /// only face-down cards take clicks.
    /// </summary>
    enum enumCellStatus { VAC, CLOSE, OPEN }
    enumCellStatus itsStatus;

    private void Awake()
    {
        itsRenderer = GetComponent<SpriteRenderer>();
        itsReceiver = GetComponent<MouseClickReceiver>();
    }

    public void Setup(int theCellIndex, GameMasterController theHost, CardSpriteProvider theSpriteProvider)
    {
        itsCellIndex = theCellIndex;
        gameObject.name = "GameCell_" + itsCellIndex.ToString("D2");

        itsHost = theHost;

        itsSpriteProvider = theSpriteProvider;
        itsBackSprite = itsSpriteProvider.GetCardBack();
    }

    public void PlaceCard(int theSuit, int theNumber)
    {
        itsSuit = theSuit;
        itsNumber = theNumber;

        itsRenderer.sprite = itsBackSprite;

        itsFaceSprite = itsSpriteProvider.GetCardFace(itsSuit, itsNumber);

        itsReceiver.SetTargetType(1);

        itsStatus = enumCellStatus.CLOSE;
    }

    public void RemoveCard()
    {
        itsSuit = -1;
        itsNumber = -1;

        itsRenderer.sprite = null;
        itsFaceSprite = null;

        itsReceiver.SetTargetType(0);

        itsStatus = enumCellStatus.VAC;
    }

    public void MouseClick(int theButton)
    {
        if (itsStatus == enumCellStatus.CLOSE)
        {
            AudioClipPlayer.PlayCard();

            itsHost.CellOpen(itsCellIndex);

            itsRenderer.sprite = itsFaceSprite;

            itsReceiver.SetTargetType(0);

            itsStatus = enumCellStatus.OPEN;
        }
    }

    /// <summary>
    /// Same flip as a click but silent and without telling the host; the master uses it to reveal
    /// every card at game end.
    /// </summary>
    public void OpenCard()
    {
        if (itsStatus == enumCellStatus.CLOSE)
        {
            itsRenderer.sprite = itsFaceSprite;

            itsReceiver.SetTargetType(0);

            itsStatus = enumCellStatus.OPEN;

        }
    }

    public void CloseCard()
    {
        if (itsStatus == enumCellStatus.OPEN)
        {
            itsRenderer.sprite = itsBackSprite;

            itsReceiver.SetTargetType(1);

            itsStatus = enumCellStatus.CLOSE;
        }
    }

    public void CardTextureChanged()
    {
        itsBackSprite = itsSpriteProvider.GetCardBack();

        // Empty cells hold suit -1, so no face lookup is made for them.
        if (itsStatus != enumCellStatus.VAC)
        {
            itsFaceSprite = itsSpriteProvider.GetCardFace(itsSuit, itsNumber);

            itsRenderer.sprite = (itsStatus == enumCellStatus.OPEN) ? itsFaceSprite : itsBackSprite;
        }
    }
}
