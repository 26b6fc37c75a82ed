// The example that plays the engine's part, its scene: builds the game's objects as a scene file
// would under the engine. Art and sound are blank placeholders.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every object here is made with plain constructors and AddComponent, and private fields are
/// filled through Set by name, so renaming a field in a script breaks Build when it runs, not when
/// it compiles.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Builds the scene with its roots inactive, then activates them in an order that wakes
    /// CardSpriteProvider before GameMasterController and BackDropManager; returns the roots.
    /// </summary>
    public static GameObject[] Build()
    {
        var theCamera = Root("Main Camera", 0);
        theCamera.AddComponent<Camera>();
        // Kept so it can be handed to the game master as itsMarginFader once everything else is
        // wired.
        var theMarginFader = theCamera.AddComponent<CameraBackgroundFader>();

        var theEventSystem = Root("EventSystem", 0);
        theEventSystem.AddComponent<EventSystem>();

        // The prefab stays under an inactive holder, so that it is neither seen nor clicked.
        var thePrefabs = Root("Prefabs", 0);
        // The game master receives this object as itsGameCellPrefab through Set near the end of
        // Build.
        var theCell = Child(thePrefabs, "GameCell");
        theCell.AddComponent<SpriteRenderer>();
        // The collider is 118/200 by 162/200, that is 0.59 by 0.81 world units, centred on the
        // cell; MouseClickDispatcher finds it with Physics2D.OverlapPoint under the pointer.
        theCell.AddComponent<BoxCollider2D>().size = new Vector2(118 / 200f, 162 / 200f);
        // The receiver forwards clicks by SendMessage to MouseClick on this same object, so it
        // must sit beside GameCellController; it lets nothing through until its target type is set
        // to 1.
        theCell.AddComponent<MouseClickReceiver>();
        theCell.AddComponent<GameCellController>();

        var theMaster = Root("GameMaster", 0);
        var theSpriteProvider = theMaster.AddComponent<CardSpriteProvider>();
        // Two blank 2048 by 1024 textures; their names, design1 and design2, are what Program's
        // show prints for any sprite cut from them.
        Set(theSpriteProvider, "itsCardTextures", new[] { new Texture2D(2048, 1024) { name = "design1" }, new Texture2D(2048, 1024) { name = "design2" } });
        var theGameMaster = theMaster.AddComponent<GameMasterController>();
        // The dispatcher's flag starts off, so clicks on the board do nothing until
        // SetActive(true) is called on it.
        theMaster.AddComponent<MouseClickDispatcher>();
        var theUiSpriteSetup = theMaster.AddComponent<UiSpriteSetup>();
        theMaster.AddComponent<AudioSource>();
        // The clip names start, end, card, hit and fail are what the printed sound lines show.
        var theClipPlayer = theMaster.AddComponent<AudioClipPlayer>();
        (theClipPlayer.itsStartClip, theClipPlayer.itsStartVolume) = (Clip("start"), 0.8f);
        (theClipPlayer.itsEndClip, theClipPlayer.itsEndVolume) = (Clip("end"), 0.8f);
        (theClipPlayer.itsCardClip, theClipPlayer.itsCardVolume) = (Clip("card"), 0.5f);
        (theClipPlayer.itsHitClip, theClipPlayer.itsHitVolume) = (Clip("hit"), 0.7f);
        (theClipPlayer.itsFailClip, theClipPlayer.itsFailVolume) = (Clip("fail"), 0.6f);

        var theBackdrop = Root("Backdrop", 0);
        // The renderer starts disabled, so show lists nothing for the backdrop while it stays that
        // way.
        theBackdrop.AddComponent<SpriteRenderer>().enabled = false;
        var theBackDropManager = theBackdrop.AddComponent<BackDropManager>();
        theBackDropManager.itsSpriteProvider = theSpriteProvider;

        // FieldGuard covers 7.7 by 4.9 units with a fully transparent image; the game master gets
        // it as itsFieldGuard.
        var theFieldGuard = Area(Root("FieldGuard", 0), 7.7f, 4.9f);
        theFieldGuard.AddComponent<Image>().color = new Color(0, 0, 0, 0);

        // DropdownGuard spans 8.96 by 6.4 units, the whole backdrop that ScreenSizeSelectorDd
        // scales, and its single DropdownGuardAction is shared by every dropdown built below.
        var theDropdownGuard = Area(Root("DropdownGuard", 0), 8.96f, 6.4f);
        theDropdownGuard.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        var theGuardAction = theDropdownGuard.AddComponent<DropdownGuardAction>();

        // The sub console stands 2.8 units above the centre and the main console 2.8 below; show
        // prints both positions.
        var theSubConsole = Root("SubConsole", 2.8f);
        var theSubConsoleManager = theSubConsole.AddComponent<SubConsoleManager>();
        // The entry index is the player count minus one, so index 2 means 3 players.
        var thePlayerCount = Choice(theSubConsole, "PlayerCountDropdown", theGuardAction, "1 player", "2 players", "3 players", "4 players", "5 players");
        thePlayerCount.onValueChanged.AddListener(theSubConsoleManager.PlayerCountChanged);
        var thePanels = new GameObject[5];
        var theTypes = new Dropdown[5];
        var theScores = new Text[5];
        // Five panels are built whatever the count, and the three arrays are filled in step, so
        // index i of each belongs to the same player.
        for (int theI = 0; theI < 5; theI++)
        {
            thePanels[theI] = Child(theSubConsole, "PlayerPanel" + theI);
            thePanels[theI].AddComponent<Image>();
            theTypes[theI] = Choice(thePanels[theI], "TypeDropdown" + theI, theGuardAction, "Human", "Level 0", "Level 1", "Level 2", "Level 3", "Level 4");
            // CreateDelegate binds by name to Player0Changed through Player4Changed on the sub
            // console manager; if one of them were absent it would throw here, during Build.
            theTypes[theI].onValueChanged.AddListener((Action<int>)Delegate.CreateDelegate(typeof(Action<int>), theSubConsoleManager, "Player" + theI + "Changed"));
            theScores[theI] = Child(thePanels[theI], "ScoreText" + theI).AddComponent<Text>();
            theScores[theI].text = "0";
        }
        // These four names must match private fields of SubConsoleManager exactly, or Set throws.
        Set(theSubConsoleManager, "itsPlayerCountDropdown", thePlayerCount);
        Set(theSubConsoleManager, "itsPlayerPanel", thePanels);
        Set(theSubConsoleManager, "itsPlayerTypeDropdown", theTypes);
        Set(theSubConsoleManager, "itsPlayerScoreText", theScores);

        var theConsole = Root("MainConsole", -2.8f);
        var theConsoleManager = theConsole.AddComponent<ConsoleManager>();
        var theCardType = theConsole.AddComponent<CardTypeSelector>();
        var theVolumeManager = theConsole.AddComponent<AudioVolumeManager>();
        Set(theVolumeManager, "itsPrefsKey", "UserPrefs_AudioVolume");
        // The default of 800 sits on the volume slider's range, which runs up to 1000.
        Set(theVolumeManager, "itsDefaultPosition", 800);
        var theVolumeSetting = theConsole.AddComponent<AudioVolumeSettingSd>();
        var theTestSound = theConsole.AddComponent<AudioSource>();
        (theTestSound.clip, theTestSound.loop, theTestSound.volume) = (Clip("test"), true, 0.8f);
        theConsole.AddComponent<LoopAudio>();
        var theScreenSize = theConsole.AddComponent<ScreenSizeSelectorDd>();
        Set(theConsoleManager, "itsSubConsole", theSubConsoleManager);
        // Switch returns the UiButtonSwitcher rather than the Button, since that is what
        // ConsoleManager is given; each button calls straight into the game master.
        Set(theConsoleManager, "itsStartButton", Switch(theConsole, "StartButton", theGameMaster.CommandStart));
        Set(theConsoleManager, "itsHelpButton", Switch(theConsole, "HelpButton", theGameMaster.CommandHelp));
        Set(theConsoleManager, "itsQuitButton", Switch(theConsole, "QuitButton", theGameMaster.CommandQuit));
        theCardType.itsSpriteProvider = theSpriteProvider;
        // The entries are listed in the same order as the two textures given to the sprite
        // provider.
        theCardType.itsDropdown = Choice(theConsole, "CardTypeDropdown", theGuardAction, "Design 1", "Design 2");
        theCardType.itsDropdown.onValueChanged.AddListener(theCardType.CardTypeChanged);
        var theSlider = Child(theConsole, "VolumeSlider").AddComponent<Slider>();
        (theSlider.maxValue, theSlider.interactable) = (1000, false);
        theSlider.onValueChanged.AddListener(theVolumeSetting.ChangeAudioVolume);
        Set(theVolumeSetting, "itsAudioVolumeSlider", theSlider);
        Set(theVolumeSetting, "itsAudioVolumeDisplay", Child(theConsole, "VolumeDisplay").AddComponent<Text>());
        // These labels must stay in the order of ScreenSizeSelectorDd's size table, because the
        // picked index selects the table row: entry 1 sets 1120 by 800.
        theScreenSize.itsDropdown = Choice(theConsole, "ScreenSizeDropdown", theGuardAction, "896 x 640", "1120 x 800", "1344 x 960");
        theScreenSize.itsDropdown.onValueChanged.AddListener(theScreenSize.ScreenSizeChanged);

        var theBanner = Root("Banner", 0);
        theBanner.AddComponent<BannerAction>().itsTextField = theBanner.AddComponent<Text>();

        var theHelp = Area(Root("Help", 0), 7.7f, 4.9f);
        var theHelpPanel = Child(theHelp, "HelpPanel");
        var theHelpManager = theHelpPanel.AddComponent<HelpManager>();
        theHelpManager.itsHelpDisplay = Child(theHelpPanel, "HelpDisplay").AddComponent<Text>();
        theHelpManager.itsJokerDisplay = Child(theHelpPanel, "JokerDisplay");
        Child(theHelpManager.itsJokerDisplay, "JokerImage").AddComponent<Image>();
        Press(theHelpPanel, "CloseButton", theHelpManager.CloseHelp);
        theHelpManager.itsHelpText = new TextAsset[3];
        theHelpManager.itsPageButton = new Button[3];
        theHelpManager.itsPageMark = new Image[3];
        for (int theI = 0; theI < 3; theI++)
        {
            // Copying theI gives each lambda its own page; capturing theI itself would make every
            // button call MovePage(3), its value after the loop.
            var thePage = theI;
            // Page1.txt to Page3.txt are read from a Help folder beside the executable; if one is
            // missing, File.ReadAllText throws and Build fails.
            theHelpManager.itsHelpText[theI] = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Help", $"Page{theI + 1}.txt")));
            theHelpManager.itsPageButton[theI] = Press(theHelpPanel, "PageButton" + theI, () => theHelpManager.MovePage(thePage));
            theHelpManager.itsPageMark[theI] = Child(theHelpManager.itsPageButton[theI].gameObject, "PageMark").AddComponent<Image>();
            theHelpManager.itsPageMark[theI].color = new Color(0, 0, 0.2f, 0);
        }

        theUiSpriteSetup.itsMainConsole = theConsole.transform;
        theUiSpriteSetup.itsHelpPanel = theHelpPanel.transform;
        Set(theGameMaster, "itsGameCellPrefab", theCell);
        Set(theGameMaster, "itsConsole", theConsoleManager);
        Set(theGameMaster, "itsSubConsole", theSubConsoleManager);
        Set(theGameMaster, "itsFieldGuard", theFieldGuard);
        Set(theGameMaster, "itsHelp", theHelp);
        Set(theGameMaster, "itsBanner", theBanner);
        Set(theGameMaster, "itsBackdrop", theBackDropManager);
        Set(theGameMaster, "itsMarginFader", theMarginFader);

        // Only these six roots are switched on, in this order, so the master object holding
        // CardSpriteProvider comes before the backdrop; Prefabs, both guards, Banner and Help stay
        // inactive.
        foreach (var theRoot in new[] { theCamera, theEventSystem, theMaster, theBackdrop, theSubConsole, theConsole })
        {
            theRoot.SetActive(true);
        }
        // All eleven roots are returned in this order, and Program's show walks them in it.
        return new[] { theCamera, theEventSystem, thePrefabs, theMaster, theBackdrop, theFieldGuard, theDropdownGuard, theSubConsole, theConsole, theBanner, theHelp };
    }

    static GameObject Root(string theName, float theY)
    {
        var theObject = new GameObject(theName);
        // The object is made inactive before anything is added, so nothing attached while wiring
        // runs before the final activation loop.
        theObject.SetActive(false);
        theObject.transform.position = new Vector3(0, theY, 0);
        return theObject;
    }

    /// <summary>
    /// A child that stands where its parent stands and follows it.
    /// </summary>
    static GameObject Child(GameObject theParent, string theName)
    {
        var theObject = new GameObject(theName);
        theObject.transform.parent = theParent.transform;
        // Position is set after the parent, which puts the child on the parent's world position.
        theObject.transform.position = theParent.transform.position;
        return theObject;
    }

    /// <summary>
    /// Gives the object an area on the screen, where it keeps clicks off what lies below.
    /// </summary>
    static GameObject Area(GameObject theObject, float theWidth, float theHeight)
    {
        // The size is given in world units, centred on the object, so 8.96 by 6.4 matches the
        // backdrop size.
        theObject.AddComponent<RectTransform>().sizeDelta = new Vector2(theWidth, theHeight);
        return theObject;
    }

    static Button Press(GameObject theParent, string theName, Action theCall)
    {
        var theObject = Child(theParent, theName);
        theObject.AddComponent<Image>();
        var theButton = theObject.AddComponent<Button>();
        theButton.onClick.AddListener(theCall);
        return theButton;
    }

    /// <summary>
    /// A console button, locked until its console opens.
    /// </summary>
    static UiButtonSwitcher Switch(GameObject theParent, string theName, Action theCall)
    {
        var theButton = Press(theParent, theName, theCall);
        // The button is locked here; its console unlocks it through the returned UiButtonSwitcher.
        theButton.interactable = false;
        return theButton.gameObject.AddComponent<UiButtonSwitcher>();
    }

    /// <summary>
    /// A dropdown, locked until its console opens, whose list template shows the dropdown guard.
    /// </summary>
    static Dropdown Choice(GameObject theParent, string theName, DropdownGuardAction theGuard, params string[] theEntries)
    {
        var theDropdown = Child(theParent, theName).AddComponent<Dropdown>();
        // Options are added in argument order, so a dropdown's value is the index of its entry in
        // theEntries.
        foreach (var theEntry in theEntries) theDropdown.options.Add(new Dropdown.OptionData(theEntry));
        // Starts locked, and Program's open refuses a locked dropdown.
        theDropdown.interactable = false;
        var theTemplate = Child(theDropdown.gameObject, "Template");
        // The template is kept inactive, and it carries a DropdownGuardTrigger pointing at the one
        // shared guard action.
        theTemplate.SetActive(false);
        theDropdown.template = theTemplate.AddComponent<RectTransform>();
        theTemplate.AddComponent<DropdownGuardTrigger>().itsHost = theGuard;
        return theDropdown;
    }

    static AudioClip Clip(string theName)
    {
        // 44100 samples of one channel at 44100 Hz make a one-second clip, not streamed.
        return AudioClip.Create(theName, 44100, 1, 44100, false);
    }

    /// <summary>
    /// Sets a serialized field, as the engine does when it loads a scene.
    /// </summary>
    static void Set(object theTarget, string theField, object theValue)
    {
        // Only non-public instance fields declared on the target's own type are found; a public or
        // misspelled name gets null from GetField, and the call then throws
        // NullReferenceException.
        theTarget.GetType().GetField(theField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(theTarget, theValue);
    }
}
