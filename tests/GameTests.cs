/*
 * Plays the game from its scene through text commands given to the inherited Do: press, click,
 * open, pick, slide and wait drive the game, and show returns a listing of the scene. Each test
 * checks what Do returns (sound lines such as "sound card", or an empty string when a click
 * changes nothing), that listing, components fetched by object name with Get, or the saved prefs
 * file. Cells are clicked only after StartButton and a 0.5 s wait, and a flipped pair is given
 * about a second to settle. Tests that call Start again check what came back from the previous
 * run.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing a player does, played from the example's scene.
/// </summary>
public class GameTests : Play
{
    /// <summary>
    /// How Look reads a face-down cell, texture name and the sprite rect's corner; after a deal all
    /// 53 cells show it.
    /// </summary>
    const string itsBack = "design1 (1666, 356)";

    static string Look(int theCell) => $"{Face(theCell).texture.name} ({Face(theCell).rect.x}, {Face(theCell).rect.y})";

    [Fact]
    public void OpeningShowsTheConsolesAndTheBanner()
    {
        var theView = Do("show");
        Assert.Contains("Backdrop: design1 (1920, 0)", theView);
        Assert.Contains("camera background (102, 102, 102)", theView);
        Assert.Contains("MainConsole: stands at (0.00, -2.80)", theView);
        foreach (var theName in new[] { "StartButton", "HelpButton", "QuitButton", "CardTypeDropdown", "VolumeSlider", "ScreenSizeDropdown" })
        {
            // Matches takes a regex, so ".*" skips whatever the listing puts between the name and
            // the interactable flag.
            Assert.Matches(theName + ": .*, interactable", theView);
        }
        Assert.Contains("TypeDropdown0: [Human], interactable", theView);
        Assert.Contains("TypeDropdown1: [Level 2], interactable", theView);
        Assert.DoesNotContain("PlayerPanel2", theView);
        Assert.Contains($"Banner: \"{Application.version}\"", theView);
    }

    [Fact]
    public void StartDealsFaceDownAndLocksTheSetup()
    {
        Assert.Contains("sound start", Do("press StartButton", "wait 0.5"));
        var theView = Do("show");
        // Regex.Escape is needed because the parentheses in itsBack would otherwise form a group
        // instead of matching literal brackets.
        Assert.Equal(53, Regex.Matches(theView, $@"GameCell_\d\d: {Regex.Escape(itsBack)}").Count);
        Assert.DoesNotContain("Banner", theView);
        Assert.Contains("PlayerPanel0: no sprite colour (0, 0, 102)", theView);
        Assert.Contains("StartButton: design1 (66, 194), locked", theView);
        Assert.Contains("TypeDropdown0: [Human], locked", theView);
        Assert.Contains("PlayerCountDropdown: [2 players], locked", theView);
        Assert.Contains("not interactable", Do("press StartButton"));
    }

    [Fact]
    public void HumanScoresAPairGoesOnAndPassesTheTurnOnAMiss()
    {
        Do("press StartButton", "wait 0.5");
        var thePair = Pairs()[0];
        Assert.Contains("sound card", Do($"click {thePair[0]}"));
        Assert.NotEqual(itsBack, Look(thePair[0]));
        // A second click on the face-up card gives empty output, as does a click on a third cell
        // before the pair settles.
        Assert.Equal("", Do($"click {thePair[0]}"));
        Do($"click {thePair[1]}");
        Assert.Equal("", Do($"click {Miss(thePair).Item1}"));
        // A second after the pair's second card it settles: it scores 1, both cells lose their
        // sprite, and clicking one again does nothing.
        Assert.Contains("sound hit", Do("wait 1"));
        Assert.Null(Face(thePair[0]));
        Assert.Equal("1", Get<Text>("ScoreText0").text);
        Assert.Equal("", Do($"click {thePair[0]}"));

        var (theFirst, theSecond) = Miss(thePair);
        Do($"click {theFirst}", $"click {theSecond}");
        Assert.Contains("sound fail", Do("wait 1"));
        var theView = Do("show");
        Assert.Contains($"GameCell_{theFirst:D2}: {itsBack}", theView);
        Assert.Contains("PlayerPanel1: no sprite colour (0, 0, 102)", theView);
    }

    [Fact]
    public void ComputerFlipsTwoCellsHalfASecondApartBehindTheGuard()
    {
        // One player, made a computer; 0.35 s after start its turn already has FieldGuard up, so a
        // human click on cell 0 does nothing.
        Do("open PlayerCountDropdown", "pick 0", "open TypeDropdown0", "pick 1", "press StartButton", "wait 0.35");
        Assert.Contains("FieldGuard:", Do("show"));
        Assert.Equal("", Do("click 0"));
        Assert.Single(Regex.Matches(Do("wait 0.5"), "sound card"));
        Assert.Single(Regex.Matches(Do("wait 0.5"), "sound card"));
        Assert.Matches("sound (hit|fail)", Do("wait 1"));
    }

    [Fact]
    public void GameEndsWithOneCardLeftAndTheNextGameHighlightsItsFirstPlayer()
    {
        Do("open PlayerCountDropdown", "pick 0", "press StartButton", "wait 0.5");
        // The joker is the cell whose number is negative; it has no pair and stays once all 26
        // pairs are gone.
        var theJoker = Enumerable.Range(0, 53).First(theCell => Number(theCell) < 0);
        // The 1.05 s wait lets each pair settle, which takes a second, before the next is clicked.
        foreach (var thePair in Pairs()) Do($"click {thePair[0]}", $"click {thePair[1]}", "wait 1.05");
        Assert.Equal("26", Get<Text>("ScoreText0").text);
        Assert.Contains("sound end", Do("wait 1"));
        Assert.Contains($"GameCell_{theJoker:D2}: design1 (1666, 860)", Do("show"));
        Do("wait 0.6");
        var theView = Do("show");
        // A further 0.6 s clears every cell, unlocks the setup and drops the turn tint; the
        // newline checks that no colour follows PlayerPanel0 on its line.
        Assert.Equal(53, Regex.Matches(theView, @"GameCell_\d\d: no sprite").Count);
        Assert.Contains("StartButton: design1 (66, 194), interactable", theView);
        Assert.Contains("TypeDropdown0: [Human], interactable", theView);
        Assert.Contains("PlayerPanel0: no sprite\n", theView);
        Do("press StartButton", "wait 0.5");
        Assert.Contains("PlayerPanel0: no sprite colour (0, 0, 102)", Do("show"));
    }

    [Fact]
    public void PlayerSetupZeroesTheScoresAndIsSavedOnQuit()
    {
        // A score set by hand shows that changing the player setup puts it back to 0.
        Get<Text>("ScoreText0").text = "7";
        Do("open PlayerCountDropdown", "pick 3", "open TypeDropdown3", "pick 2");
        var theView = Do("show");
        Assert.Contains("ScoreText0: \"0\"", theView);
        Assert.Contains("TypeDropdown3: [Level 1]", theView);
        Assert.DoesNotContain("PlayerPanel4", theView);
        Do("press QuitButton", "wait 2");
        Assert.True(Engine.hasQuit);
        // The Players entry is compared as saved text; after Start runs again the fourth type
        // dropdown still reads Level 1.
        Assert.Contains("UserPrefs_Players=14130", File.ReadAllText(itsPrefs));
        Start();
        Assert.Contains("TypeDropdown3: [Level 1], interactable", Do("show"));
    }

    [Fact]
    public void CardDesignRebuildsEverySpriteAndIsKept()
    {
        Do("press StartButton", "wait 0.5", "click 0");
        var theProvider = Get<CardSpriteProvider>("GameMaster");
        theProvider.SetTextureIndex(2);
        Assert.Equal(0, theProvider.RefTextureIndex());
        // Picking design 2 redraws the face-up cell 0, the face-down cell 1 and the start button's
        // image alike.
        Do("open CardTypeDropdown", "pick 1");
        Assert.Equal("design2", Face(0).texture.name);
        Assert.Equal("design2", Face(1).texture.name);
        Assert.Equal("design2", Get<Image>("StartButton").sprite.texture.name);
        var theFace = Face(1);
        Do("open CardTypeDropdown", "pick 1");
        // Assert.Same compares references: picking the design already in use leaves cell 1's
        // Sprite the same object.
        Assert.Same(theFace, Face(1));
        Start();
        var theView = Do("show");
        Assert.Contains("Backdrop: design2", theView);
        Assert.Contains("CardTypeDropdown: [Design 2]", theView);
        Assert.Contains("JokerImage: design2 (1666, 860)", Do("press HelpButton", "show"));
    }

    [Fact]
    public void VolumeEasesToTheSliderWithTheTestSoundAndIsKept()
    {
        Assert.Contains("sound test", Do("slide 1000"));
        // The second slide comes in the pause after the volume has caught up.
        Do("wait 0.1", "slide 500");
        Assert.Equal("50", Get<Text>("VolumeDisplay").text);
        Do("wait 0.3");
        // The listener volume is checked in a band because it is still easing 0.3 s after the
        // second slide.
        Assert.InRange(AudioListener.volume, 0.085f, 0.095f);
        Do("wait 1");
        Assert.Equal(0, Get<AudioSource>("MainConsole").volume);
        Start();
        Assert.Contains("VolumeSlider: at 500", Do("show"));
    }

    [Fact]
    public void WindowSizeChangesAndClicksStillLandOnTheirCell()
    {
        Do("open ScreenSizeDropdown", "pick 2");
        // Entry 2 of the size dropdown sets a 1344 by 960 window; cell 30's face changes after its
        // click, so clicks still land on the right cell.
        Assert.Equal((1344, 960), (Screen.width, Screen.height));
        Do("press StartButton", "wait 0.5");
        Assert.Contains("sound card", Do("click 30"));
        Assert.NotEqual(itsBack, Look(30));
    }

    [Fact]
    public void HelpPagesAndReopensAtThePageLastSeen()
    {
        Do("press HelpButton");
        var theView = Do("show");
        Assert.DoesNotContain("Banner", theView);
        Assert.Contains("HelpDisplay: \"Rules", theView);
        Assert.Contains("JokerImage: design1 (1666, 860)", theView);
        Assert.Contains("PageButton0: no sprite, locked", theView);
        theView = Do("press PageButton2", "show");
        Assert.Contains("HelpDisplay: \"Console", theView);
        Assert.DoesNotContain("JokerImage", theView);
        // Each PageButton is followed by a PageMark, transparent for other pages and opaque for
        // the page on show.
        Assert.Contains("PageButton0: no sprite, interactable\nPageMark: no sprite colour (0, 0, 51) alpha 0", theView);
        Assert.Contains("PageButton2: no sprite, locked\nPageMark: no sprite colour (0, 0, 51) alpha 255", theView);
        Assert.DoesNotContain("HelpDisplay", Do("press CloseButton", "show"));
        Assert.Contains("HelpDisplay: \"Console", Do("press HelpButton", "show"));
    }

    [Fact]
    public void QuitInAGameClearsTheCardsSavesAndSlidesTheConsolesAway()
    {
        Do("press StartButton", "wait 0.5", "click 0", "press QuitButton", "wait 1");
        var theView = Do("show");
        Assert.Equal(53, Regex.Matches(theView, @"GameCell_\d\d: no sprite").Count);
        // Quitting moves the consoles from their opening place: MainConsole from y -2.80 down to
        // -3.20, SubConsole up to 3.20.
        Assert.Contains("MainConsole: stands at (0.00, -3.20)", theView);
        Assert.Contains("SubConsole: stands at (0.00, 3.20)", theView);
        Assert.Contains("UserPrefs_Players=14000", File.ReadAllText(itsPrefs));
        Assert.True(Engine.hasQuit);
    }

    [Fact]
    public void DropdownGuardKeepsClicksOffTheCardsWhileAListIsOpen()
    {
        Do("press StartButton", "wait 0.5", "open CardTypeDropdown");
        // An open dropdown list puts DropdownGuard up, which swallows the click on cell 0; once an
        // entry is picked and 0.1 s passes it is gone.
        Assert.Contains("DropdownGuard:", Do("show"));
        Assert.Equal("", Do("click 0"));
        Do("pick 0", "wait 0.1");
        Assert.DoesNotContain("DropdownGuard:", Do("show"));
        Assert.Contains("sound card", Do("click 0"));
    }
}
