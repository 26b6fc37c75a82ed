/*
 * Runs a concentration game on 53 cells: 52 cards in four suits of 13 numbers plus one suit-4 card
 * that matches any other. Awake builds the cells and schedules the opening; CommandStart shuffles
 * and deals, then each turn opens two cards through CellOpen, where a match removes both, scores
 * and keeps the turn, and a miss flips them back and passes it. AI players pick from evaluation
 * tables built from when each cell was last opened, remembering a number of recent openings set by
 * their level. BusyIn and BusyOut gate mouse input while sequences run.
 */
using System.Collections;
using UnityEngine;

public class GameMasterController : MonoBehaviour
{
    [SerializeField] GameObject itsGameCellPrefab;
    [SerializeField] ConsoleManager itsConsole;
    [SerializeField] SubConsoleManager itsSubConsole;
    [SerializeField] GameObject itsFieldGuard;
    [SerializeField] GameObject itsHelp;
    [SerializeField] GameObject itsBanner;
    [SerializeField] BackDropManager itsBackdrop;
    [SerializeField] CameraBackgroundFader itsMarginFader;

    MouseClickDispatcher itsMouseClickDispatcher;
    
    /// <summary>
    /// Cell index to field position: rows of 11, 10, 11, 10 and 11 cells from top to bottom.
    /// </summary>
    GameCellController[] itsGameCell = new GameCellController[53];

    (int, int)[] itsCardTable = new (int, int)[53];
    /// <summary>
    /// Cell index to card index, reshuffled each game.
    /// </summary>
    int[] itsShuffleTable = new int[53];

    /// <summary>
    /// Card number per cell, or -1 for the suit-4 card, which TestNumber matches with anything.
    /// </summary>
    int[] itsNumberTable = new int[53];
    /// <summary>
    /// Value of itsOpenCounter when each cell was last opened.
    /// </summary>
    int[] itsOpenTable = new int[53];
    int itsOpenCounter;
    bool[] itsPresenceTable = new bool[53];

    int[] itsMasterEvalTable = new int[53];

    int itsCardCount; // 場にある枚数
    
    /// <summary>
    /// -1 while no card of the current turn is open.
    /// </summary>
    int itsOpenCell1 = -1;
    int itsOpenCell2 = -1;

    int itsPlayerCount; // プレイヤーの数
    int[] itsPlayerTable; // プレイヤーの種別  -1 Human, 0 - 4 Ai
    int itsCurrentPlayer; // 順番となっているプレイヤー
    int[] itsScoreTable = new int[5]; // プレイヤーのスコア

    enum enumGamePhase { INIT, OPENING, STANDBY, START, RUN, STOP, ENDING, QUIT }
    enumGamePhase itsGamePhase;

    /// <summary>
    /// Openings remembered per AI level 0 to 4; level 0 remembers none and so picks at random.
    /// </summary>
    readonly int[] itsScopeTable = { 0, 2, 6, 18, 54 };

    /// <summary>
    /// Starts true so that the BusyOut ending the opening enables mouse input.
    /// </summary>
    bool itsBusyFlag = true;

    private void Awake()
    {
        var theOwnTransform = transform;

        var theSpriteProvider = GetComponent<CardSpriteProvider>();

        itsMouseClickDispatcher = GetComponent<MouseClickDispatcher>();

        for (int theI = 0; theI < 52; theI++)
        {
            // Indices 0 to 51 give (index / 13, index % 13); 27 becomes (2, 1).
            itsCardTable[theI] = (theI / 13, theI % 13);
        }
        itsCardTable[52] = (4, 0);

        for (int theI = 0; theI < 53; theI++)
        {
            itsShuffleTable[theI] = theI;
        }

        float theY;
        float theX;

        // Rows are 1 unit apart and cells 0.7; the 10-cell rows start 0.35 further right, between
        // the cells of the 11-cell rows.
        theY = 2.005f;

        for (int theI = 0; theI < 11; theI++)
        {
            theX = -3.495f + 0.7f * theI;
            var theNewCell = Instantiate(itsGameCellPrefab, new Vector3(theX, theY, 0), Quaternion.identity);
            theNewCell.transform.parent = theOwnTransform;
            itsGameCell[theI] = theNewCell.GetComponent<GameCellController>();
            // Parenting under this object, which holds the sprite provider, lets the provider's
            // CardTextureChanged broadcast reach every cell.
            itsGameCell[theI].Setup(theI, this, theSpriteProvider);
        }

        theY = 1.005f;

        for (int theI = 0; theI < 10; theI++)
        {
            theX = -3.145f + 0.7f * theI;
            var theNewCell = Instantiate(itsGameCellPrefab, new Vector3(theX, theY, 0), Quaternion.identity);
            theNewCell.transform.parent = theOwnTransform;
            itsGameCell[theI + 11] = theNewCell.GetComponent<GameCellController>();
            itsGameCell[theI + 11].Setup(theI + 11, this, theSpriteProvider);
        }

        theY = 0.005f;

        for (int theI = 0; theI < 11; theI++)
        {
            theX = -3.495f + 0.7f * theI;
            var theNewCell = Instantiate(itsGameCellPrefab, new Vector3(theX, theY, 0), Quaternion.identity);
            theNewCell.transform.parent = theOwnTransform;
            itsGameCell[theI + 21] = theNewCell.GetComponent<GameCellController>();
            itsGameCell[theI + 21].Setup(theI + 21, this, theSpriteProvider);
        }

        theY = -0.995f;

        for (int theI = 0; theI < 10; theI++)
        {
            theX = -3.145f + 0.7f * theI;
            var theNewCell = Instantiate(itsGameCellPrefab, new Vector3(theX, theY, 0), Quaternion.identity);
            theNewCell.transform.parent = theOwnTransform;
            itsGameCell[theI + 32] = theNewCell.GetComponent<GameCellController>();
            itsGameCell[theI + 32].Setup(theI + 32, this, theSpriteProvider);
        }

        theY = -1.995f;

        for (int theI = 0; theI < 11; theI++)
        {
            theX = -3.495f + 0.7f * theI;
            var theNewCell = Instantiate(itsGameCellPrefab, new Vector3(theX, theY, 0), Quaternion.identity);
            theNewCell.transform.parent = theOwnTransform;
            itsGameCell[theI + 42] = theNewCell.GetComponent<GameCellController>();
            itsGameCell[theI + 42].Setup(theI + 42, this, theSpriteProvider);
        }

        itsGamePhase = enumGamePhase.OPENING;

        // Opening runs half a second after Awake.
        Invoke("Opening", 0.5f);
    }

    void Opening()
    {
        // OpeningSequence starts only after the backdrop fade has finished.
        itsBackdrop.Startup(() =>
        {
            StartCoroutine(OpeningSequence());
        });

        itsMarginFader.FadeColor(new Color32(102, 102, 102, 255), 0.2f);
    }

    IEnumerator OpeningSequence()
    {
        itsConsole.GameOpen();

        yield return new WaitForSeconds(0.4f);

        // The console's opening work must finish before the banner shows and input is enabled.
        yield return new WaitWhile(() => itsConsole.RefBusy());

        itsBanner.SetActive(true);

        itsGamePhase = enumGamePhase.STANDBY;

        BusyOut();
    }

    public void CommandStart()
    {
        // Ignored outside STANDBY, so start commands during a game do nothing.
        if (itsGamePhase == enumGamePhase.STANDBY)
        {
            BusyIn();

            itsGamePhase = enumGamePhase.START;

            itsConsole.GameStart();

            itsPlayerTable = itsSubConsole.GameStart();

            itsPlayerCount = itsPlayerTable.Length;

            StartCoroutine(GameStartSequence());
        }
    }

    IEnumerator GameStartSequence()
    {
        // All five score slots are cleared even when fewer players take part.
        for (int theI = 0; theI < 5; theI++)
        {
            itsScoreTable[theI] = 0;
        }

        ShuffleCard();

        yield return new WaitForSeconds(0.1f);

        // A destroyed object tests false, so the banner is destroyed only if help or an earlier
        // game has not removed it.
        if (itsBanner)
        {
            Destroy(itsBanner);
            yield return new WaitForSeconds(0.1f);
        }

        AudioClipPlayer.PlayStart();

        for (int theI = 0; theI < 53; theI++)
        {
            (int theSuit, int theNumber) = itsCardTable[itsShuffleTable[theI]];
            // Cell theI gets card itsShuffleTable[theI]; card 40, for instance, is suit 3, number
            // 1.
            itsGameCell[theI].PlaceCard(theSuit, theNumber);

            itsNumberTable[theI] = (theSuit < 4) ? theNumber : -1;
            // The lowest scope limit is 0 - 10000, so -9999999 keeps never-opened cells outside
            // every memory, including the <= test in MakeEvalTable1.
            itsOpenTable[theI] = -9999999; // 小さい値にしておかないと先行プレイヤーが絶対に不利となる筈
            itsPresenceTable[theI] = true;

            itsMasterEvalTable[theI] = 0;
        }

        itsCardCount = 53;

        itsOpenCounter = 0;

        yield return new WaitForSeconds(0.1f);

        // Player 0 starts; SwitchPlayer begins an AI move if that player is an AI.
        SwitchPlayer(true);

        itsGamePhase = enumGamePhase.RUN;

        BusyOut();
    }

    void ShuffleCard()
    {
        for(int theI = 0; theI < 53; theI++)
        {
            // The integer Range excludes 52, giving 0 to 51; bumping values at or above theI
            // yields 0 to 52 without theI, so each step swaps with another cell. For theI 10, theJ
            // 10 becomes 11 and theJ 9 stays 9.
            int theJ = Random.Range(0, 52);

            if (theI <= theJ)
            {
                theJ++;
            }

            (itsShuffleTable[theI], itsShuffleTable[theJ]) = (itsShuffleTable[theJ], itsShuffleTable[theI]);
        }
    }

    void SwitchPlayer(bool theInitFlag)
    {
        // Turns wrap around: with 3 players, player 2 passes to player 0.
        itsCurrentPlayer = (theInitFlag) ? 0 : (itsCurrentPlayer + 1) % itsPlayerCount;

        itsSubConsole.SetPlayer(itsCurrentPlayer);

        // The field guard is shown during AI turns and hidden on human turns.
        if (0 <= itsPlayerTable[itsCurrentPlayer])
        {
            itsFieldGuard.SetActive(true);

            AiPlayer(itsPlayerTable[itsCurrentPlayer]);
        }
        else
        {
            itsFieldGuard.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the same player after a first card or a match; a human just clicks again, so only an
    /// AI needs a move started.
    /// </summary>
    void ContPlayer()
    {
        if (0 <= itsPlayerTable[itsCurrentPlayer])
        {
            AiPlayer(itsPlayerTable[itsCurrentPlayer]);
        }
    }

    void AiPlayer(int thePlayerLevel)
    {
        int[] theLocalEvalTable = new int[53];
        int[] theSearchTable = new int[53];

        int theSearchCounter = 0;

        // Table values: 1 likely match, 0 unknown, -1 unlikely, -2 never selectable.
        MakeEvalTable(theLocalEvalTable, itsScopeTable[thePlayerLevel]);

        // Cells rated 1 are collected first, with fallbacks to 0 and then -1.
        for (int theI = 0; theI < 53; theI++)
        {
            if (0 < theLocalEvalTable[theI])
            {
                theSearchTable[theSearchCounter] = theI;

                theSearchCounter++;
            }
        }

        if (theSearchCounter == 0)
        {
            for (int theI = 0; theI < 53; theI++)
            {
                if (theLocalEvalTable[theI] == 0)
                {
                    theSearchTable[theSearchCounter] = theI;

                    theSearchCounter++;
                }
            }
        }

        if (theSearchCounter == 0)
        {
            for (int theI = 0; theI < 53; theI++)
            {
                if (theLocalEvalTable[theI] == -1)
                {
                    theSearchTable[theSearchCounter] = theI;

                    theSearchCounter++;
                }
            }
        }

        if (0 < theSearchCounter)
        {
            int theTargetCell = theSearchTable[Random.Range(0, theSearchCounter)];

            StartCoroutine("AiPlayerSequence", theTargetCell);
        }
        else
        {
            print("AiSeqrchError");
        }
    }

    IEnumerator AiPlayerSequence(int theTargetCell)
    {
        // Waits half a second, then clicks the cell as a human would, so CellOpen follows the same
        // path.
        yield return new WaitForSeconds(0.5f);

        itsGameCell[theTargetCell].MouseClick(0);
    }

    public void CellOpen(int theOpenIndex)
    {
        // Stamps the cell with the new count; the fifth opening of a game stores 5.
        itsOpenCounter++;
        itsOpenTable[theOpenIndex] = itsOpenCounter;

        // First card of the turn: remember it, refresh the master table and let an AI choose its
        // second card at once.
        if (itsOpenCell1 < 0)
        {
            itsOpenCell1 = theOpenIndex;

            MakeEvalTable(itsMasterEvalTable, 10000);

            ContPlayer();
        }
        else
        {
            bool theTestFlag = false;

            // Second card: input stays blocked until CellOpenSequence resolves the pair.
            BusyIn();

            itsOpenCell2 = theOpenIndex;

            (int theSuit1, int theNumber1) = itsCardTable[itsShuffleTable[itsOpenCell1]];
            (int theSuit2, int theNumber2) = itsCardTable[itsShuffleTable[itsOpenCell2]];

            // Two normal cards match only on equal numbers; a pair with the suit-4 card always
            // matches.
            if (theSuit1 < 4 && theSuit2 < 4)
            {
                if (theNumber1 == theNumber2)
                {
                    theTestFlag = true;
                }
            }
            else
            {
                theTestFlag = true;
            }

            StartCoroutine("CellOpenSequence", theTestFlag);
        }
    }

    IEnumerator CellOpenSequence(bool theTestFlag)
    {
        // Both faces stay visible for one second.
        yield return new WaitForSeconds(1.0f);

        if (theTestFlag)
        {
            AudioClipPlayer.PlayHit();

            itsGameCell[itsOpenCell1].RemoveCard();
            itsGameCell[itsOpenCell2].RemoveCard();

            itsPresenceTable[itsOpenCell1] = false;
            itsPresenceTable[itsOpenCell2] = false;

            itsCardCount -= 2;

            itsScoreTable[itsCurrentPlayer]++;

            itsSubConsole.SetScore(itsScoreTable[itsCurrentPlayer]);
        }
        else
        {
            AudioClipPlayer.PlayFail();

            itsGameCell[itsOpenCell1].CloseCard();
            itsGameCell[itsOpenCell2].CloseCard();
        }

        // Cleared so the next CellOpen starts a new pair.
        itsOpenCell1 = -1;
        itsOpenCell2 = -1;

        // Pairs take 53 down through 51 and onward to 1, so the game ends when at most one card
        // remains.
        if (1 < itsCardCount)
        {
            MakeEvalTable(itsMasterEvalTable, 10000);

            // A miss passes the turn; a match lets the same player go again.
            if (!theTestFlag)
            {
                SwitchPlayer(false);
            }
            else
            {
                ContPlayer();
            }

            BusyOut();
        }
        else
        {
            itsGamePhase = enumGamePhase.STOP;

            StartCoroutine(GameEndSequence());
        }
    }

    IEnumerator GameEndSequence()
    {
        yield return new WaitForSeconds(1.0f);

        AudioClipPlayer.PlayEnd();

        // Reveals any card still face down, such as the last unmatched one, before clearing the
        // field.
        for (int theI = 0; theI < 53; theI++)
        {
            itsGameCell[theI].OpenCard();
        }

        yield return new WaitForSeconds(0.5f);

        for (int theI = 0; theI < 53; theI++)
        {
            itsGameCell[theI].RemoveCard();
        }

        BusyOut();

        itsGamePhase = enumGamePhase.STANDBY;

        itsFieldGuard.SetActive(false);
        
        itsConsole.GameEnd();
        itsSubConsole.GameEnd();

        System.GC.Collect();
    }

    /// <summary>
    /// Picks the first-card or second-card rating by whether a card is already open this turn; the
    /// limit is itsOpenCounter - theScope, so scope 6 at counter 20 gives 14.
    /// </summary>
    void MakeEvalTable(int[] theEvalTable, int theScope)
    {
        if(itsOpenCell1 < 0)
        {
            MakeEvalTable0(theEvalTable, itsOpenCounter - theScope);
        }
        else
        {
            MakeEvalTable1(theEvalTable, itsOpenCounter - theScope);
        }
    }

    /// <summary>
    /// Remembered here means opened strictly after the limit: limit 14 covers openings 15 to 20.
    /// Two remembered cells holding a matching pair, such as two 7s, both rate 1.
    /// </summary>
    void MakeEvalTable0(int[] theEvalTable, int theScopeLimit)
    {
        bool theSwitchFlag = false;

        for (int theI = 0; theI < 53; theI++)
        {
            if (itsPresenceTable[theI]) // カードが場にある
            {
                if (theScopeLimit < itsOpenTable[theI]) // 注目する対象
                {
                    theEvalTable[theI] = -1; // 可能性は低い

                    for (int theJ = 0; theJ < 53; theJ++)
                    {
                        if (theJ != theI &&
                            itsPresenceTable[theJ] &&
                            theScopeLimit < itsOpenTable[theJ] &&
                            TestNumber(itsNumberTable[theI], itsNumberTable[theJ]))
                        {
                            theEvalTable[theI] = 1; // 可能性は高い

                            theSwitchFlag = true; // 切り替え許可
                        }
                    }
                }
                else // 非注目
                {
                    theEvalTable[theI] = 0; // 可能性は未知
                }
            }
            else // 場にない
            {
                theEvalTable[theI] = -2; // この評価はそもそも無用
            }
        }

        if (theSwitchFlag) // 可能性が高い評価点があれば
        {
            for (int theI = 0; theI < 53; theI++)
            {
                if (theEvalTable[theI] == 0)
                {
                    theEvalTable[theI] = -1; // 可能性が低い評価点に切り替え
                }
            }
        }
    }

    /// <summary>
    /// Rates the second card against the open one; here the limit itself counts as remembered, so
    /// limit 14 covers openings 14 to 20. If the open card is the suit-4 card, every remembered
    /// cell rates 1.
    /// </summary>
    void MakeEvalTable1(int[] theEvalTable, int theScopeLimit)
    {
        bool theSwitchFlag = false;

        for (int theI = 0; theI < 53; theI++)
        {
            if (theI != itsOpenCell1)
            {
                if (itsPresenceTable[theI])
                {
                    if (theScopeLimit <= itsOpenTable[theI])
                    {
                        if (TestNumber(itsNumberTable[theI], itsNumberTable[itsOpenCell1]))
                        {
                            theEvalTable[theI] = 1;
                            theSwitchFlag = true;
                        }
                        else
                        {
                            theEvalTable[theI] = -1;
                        }
                    }
                    else
                    {
                        theEvalTable[theI] = 0;
                    }
                }
                else
                {
                    theEvalTable[theI] = -2;
                }
            }
            else
            {
                theEvalTable[theI] = -2;
            }
        }

        // As in MakeEvalTable0, any likely match turns unknown cells into -1.
        if (theSwitchFlag)
        {
            for (int theI = 0; theI < 53; theI++)
            {
                if (theEvalTable[theI] == 0)
                {
                    theEvalTable[theI] = -1;
                }
            }
        }
    }

    /// <summary>
    /// (5, 5) and (-1, 7) match; (5, 7) does not.
    /// </summary>
    bool TestNumber(int theValue1, int theValue2)
    {
        bool theResult = true;

        if (theValue1 != theValue2 && 0 <= theValue1 && 0 <= theValue2) // 数字が異なって二人が共にジョーカーではない
        {
            theResult = false;
        }

        return theResult;
    }

    /// <summary>
    /// Shows help, removing the banner first if it still exists.
    /// </summary>
    public void CommandHelp()
    {
        if (itsBanner)
        {
            Destroy(itsBanner);
        }

        itsHelp.SetActive(true);
    }

    public void CommandQuit()
    {
        // Any phase but STANDBY counts as an abort and clears the field first.
        bool theAbortFlag = !(itsGamePhase == enumGamePhase.STANDBY);

        // Accepted in any phase; input stays blocked from here on.
        BusyIn();

        itsGamePhase = enumGamePhase.ENDING;

        StartCoroutine("GameQuitSequence", theAbortFlag);
    }

    IEnumerator GameQuitSequence(bool theAbortFlag)
    {
        yield return new WaitForSeconds(0.1f);

        if (itsBanner)
        {
            Destroy(itsBanner);
            yield return new WaitForSeconds(0.1f);
        }

        if (theAbortFlag)
        {
            for (int theI = 0; theI < 53; theI++)
            {
                itsGameCell[theI].RemoveCard();
            }

            print("Abort");
        }

        // The console's quit work must finish before the program exits.
        itsConsole.GameQuit();

        yield return new WaitWhile(() => itsConsole.RefBusy());

        yield return new WaitForSeconds(0.2f);

        itsGamePhase = enumGamePhase.QUIT;

        // Application.Quit has no effect in the editor, so there it only prints.
        if (Application.isEditor)
        {
            print("QUIT");
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// The flag makes repeated calls do nothing until BusyOut.
    /// </summary>
    void BusyIn()
    {
        if (!itsBusyFlag)
        {
            itsBusyFlag = true;

            itsMouseClickDispatcher.SetActive(false);
        }
    }

    /// <summary>
    /// Re-enables mouse input; does nothing if already enabled.
    /// </summary>
    void BusyOut()
    {
        if (itsBusyFlag)
        {
            itsBusyFlag = false;

            itsMouseClickDispatcher.SetActive(true);
        }
    }
}
