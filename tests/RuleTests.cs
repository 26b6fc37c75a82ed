/*
 * Drives the scene through Play's typed commands, then reads printed output, scene objects and
 * cell fields to check the rules: joker pairing, a computer player taking a pair it has seen,
 * reading saved players, the volume round trip, and the fader and loop audio called directly. Each
 * test gets a new instance, so Play's constructor loads the program on a fresh temp prefs file
 * first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules that play rests on, and the calls that the scene does not make.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void JokerPairsWithAnyCard()
    {
        Do("open PlayerCountDropdown", "pick 0", "press StartButton", "wait 0.5");
        var theJoker = Enumerable.Range(0, 53).First(theCell => Number(theCell) < 0);
        // The modulo wraps the neighbour, so a joker in cell 52 is clicked with cell 0.
        Do($"click {theJoker}", $"click {(theJoker + 1) % 53}");
        Assert.Contains("sound hit", Do("wait 1"));
        Assert.Equal("1", Get<Text>("ScoreText0").text);
    }

    [Fact]
    public void ComputerTakesARememberedPairFirst()
    {
        Do("open PlayerCountDropdown", "pick 2", "open TypeDropdown1", "pick 0", "open TypeDropdown2", "pick 5", "press StartButton", "wait 0.5");
        var thePair = Pairs()[0];
        // Both cells differ from the pair's number and from each other, so neither click pair
        // makes a match.
        var (theFirst, theSecond) = Miss(thePair);
        // Each turn shows one card of the pair beside a miss, so both cards are seen but not
        // taken.
        Do($"click {thePair[0]}", $"click {theFirst}", "wait 1", $"click {thePair[1]}", $"click {theSecond}");
        Assert.Contains("sound hit", Do("wait 3.5"));
        Assert.Null(Face(thePair[0]));
        Assert.Null(Face(thePair[1]));
        // The point goes to player 2, the second type picked.
        Assert.Equal("1", Get<Text>("ScoreText2").text);
    }

    [Fact]
    public void SavedPlayersStopAtAnInvalidDigit()
    {
        File.WriteAllText(itsPrefs, "UserPrefs_Players=17300\n");
        // Start reloads the program on the rewritten file.
        Start();
        var theView = Do("show");
        Assert.Contains("PlayerCountDropdown: [1 player]", theView);
        Assert.Contains("TypeDropdown0: [Human]", theView);
        Assert.DoesNotContain("PlayerPanel1", theView);
    }

    [Fact]
    public void VolumeCurveAndItsInverse()
    {
        var theManager = Get<AudioVolumeManager>("MainConsole");
        foreach (var thePosition in new[] { 0, 382, 500, 1000 })
        {
            theManager.SetVolumePosition(thePosition);
            // The position must come back unchanged at both ends and in between.
            Assert.Equal(thePosition, theManager.LinearToPosition(AudioListener.volume));
        }
        Assert.Equal(520, theManager.LinearToPosition(0.1f));
    }

    [Fact]
    public void FaderAndLoopSignalRunThroughTheirComponents()
    {
        // Reuses FieldGuard when the scene has one.
        var theImage = GameObject.Find("FieldGuard") ?? new GameObject("Faded");
        theImage.AddComponent<Image>();
        var theFader = theImage.AddComponent<ImageSpriteFader>();
        var theDone = new List<string>();
        theFader.FadeIn(0.5f, () => theDone.Add("in"));
        Do("wait 0.6");
        Assert.Equal((1f, true), (theImage.GetComponent<Image>().color.a, theImage.GetComponent<Image>().enabled));
        theFader.FadeOut(0.5f, () => theDone.Add("out"));
        Do("wait 0.6");
        Assert.Equal((0f, false), (theImage.GetComponent<Image>().color.a, theImage.GetComponent<Image>().enabled));
        // Each callback runs once, in the order of the fades.
        Assert.Equal(new[] { "in", "out" }, theDone);
        theFader.CutIn();
        Assert.True(theImage.GetComponent<Image>().enabled);
        theFader.CutOut();
        Assert.False(theImage.GetComponent<Image>().enabled);

        var theLoops = new List<int>();
        var theLoopAudio = Get<LoopAudio>("MainConsole");
        theLoopAudio.SetLoopSignal(theLoops.Add);
        theLoopAudio.PlayAudio(0);
        Do("wait 2.5");
        // In 2.5 seconds the signal passes 1, then 2.
        Assert.Equal(new[] { 1, 2 }, theLoops);
    }
}
