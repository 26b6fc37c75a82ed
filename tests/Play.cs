using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scene as a player does, with its typed commands, on a prefs file of its own.
/// </summary>
public abstract class Play
{
    readonly StringWriter itsOutput = new();
    protected readonly string itsPrefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");

    protected Play()
    {
        Console.SetOut(itsOutput);
        Start();
    }

    /// <summary>
    /// Starts the program and waits for the opening.
    /// </summary>
    protected void Start()
    {
        Engine.prefsPath = itsPrefs;
        Program.Load();
        Do("wait 2");
    }

    /// <summary>
    /// Runs the commands and returns what they printed.
    /// </summary>
    protected string Do(params string[] theLines)
    {
        itsOutput.GetStringBuilder().Clear();
        foreach (var theLine in theLines) Program.Command(theLine);
        return itsOutput.ToString();
    }

    protected static T Get<T>(string theName) => GameObject.Find(theName).GetComponent<T>();

    protected static Sprite Face(int theCell) => Get<SpriteRenderer>($"GameCell_{theCell:D2}").sprite;

    /// <summary>
    /// The number dealt to the cell, -1 for the joker, read from the cell's own fields.
    /// </summary>
    protected static int Number(int theCell)
    {
        var theController = Get<GameCellController>($"GameCell_{theCell:D2}");
        int Field(string theName) => (int)typeof(GameCellController).GetField(theName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(theController);
        return Field("itsSuit") == 4 ? -1 : Field("itsNumber");
    }

    /// <summary>
    /// The cells of the deal in pairs of equal numbers, the joker left out.
    /// </summary>
    protected static int[][] Pairs()
    {
        return Enumerable.Range(0, 53).Where(theCell => 0 <= Number(theCell)).GroupBy(Number).SelectMany(theGroup => theGroup.Chunk(2)).ToArray();
    }

    /// <summary>
    /// Two cells on the board that do not pair, neither of them of a number that the cells given hold.
    /// </summary>
    protected static (int, int) Miss(params int[] theTaken)
    {
        var theFree = Enumerable.Range(0, 53).Where(theCell => 0 <= Number(theCell) && !theTaken.Any(theOther => Number(theOther) == Number(theCell))).ToArray();
        return (theFree[0], theFree.First(theCell => Number(theCell) != Number(theFree[0])));
    }
}
