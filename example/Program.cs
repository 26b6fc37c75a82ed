// The example that plays the engine's part: it runs the frames of the scene that GameScene builds
// and takes a player's input as typed commands, one a line. Its view, printed by show, stands in
// for the engine's renderer, as the sound lines do for the speaker.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Every frame lasts 1/60 s, so "wait 1.5" runs round(1.5 × 60) = 90 frames, stopping early if
    /// the game quits.
    /// </summary>
    const float itsFrameTime = 1 / 60f;
    static GameObject[] itsRoots;
    /// <summary>
    /// The dropdown opened by "open", kept for the next "pick"; it is null when none is open.
    /// </summary>
    static Dropdown itsOpenDropdown;

    /// <summary>
    /// The optional argument names the prefs file.
    /// </summary>
    public static void Main(string[] theArgs)
    {
        // Setting prefsPath also drops any prefs already read, so the next read uses the new file.
        if (0 < theArgs.Length) Engine.prefsPath = theArgs[0];
        Load();
        string theLine;
        while (!Engine.hasQuit && (theLine = Console.ReadLine()) != null) Command(theLine);
    }

    public static void Load()
    {
        // The invariant culture makes typed numbers parse, and printed values format, with a dot
        // as the decimal mark.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Reset comes before Build, so a second Load starts from an empty engine instead of adding
        // a second scene.
        Engine.Reset();
        itsRoots = GameScene.Build();
        itsOpenDropdown = null;
    }

    public static void Command(string theLine)
    {
        // The first word is the command; the second serves both as a name and, parsed as a float,
        // as a number, which stays 0 when it does not parse.
        var theWords = theLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (theWords.Length == 0) return;
        var theName = 1 < theWords.Length ? theWords[1] : "";
        float.TryParse(theName, out var theNumber);
        switch (theWords[0])
        {
            case "wait":
                for (int theI = 0; theI < Math.Round(theNumber / itsFrameTime) && !Engine.hasQuit; theI++) Engine.Frame(itsFrameTime);
                break;
            case "click":
                // "click 7" looks for GameCell_07, which then gets a press frame and a release
                // frame at its screen point.
                var theCell = GameObject.Find("GameCell_" + theName.PadLeft(2, '0'));
                if (theCell) Drag(theCell.transform, null);
                else Console.WriteLine("no cell " + theName);
                break;
            case "press":
                // Find prints the reason and gives null for a missing or locked button, and Next
                // then runs no frame.
                var theButton = Find<Button>(theName);
                if (theButton) theButton.onClick.Invoke();
                Next(theButton);
                break;
            case "open":
                itsOpenDropdown = Find<Dropdown>(theName);
                if (itsOpenDropdown)
                {
                    itsOpenDropdown.Show();
                    for (int theI = 0; theI < itsOpenDropdown.options.Count; theI++) Console.WriteLine($"  {theI} {itsOpenDropdown.options[theI].text}");
                }
                Next(itsOpenDropdown);
                break;
            case "pick":
                if (!itsOpenDropdown) Console.WriteLine("no list is open");
                else if (theNumber < 0 || itsOpenDropdown.options.Count <= theNumber) Console.WriteLine("no entry " + theName);
                else
                {
                    // Setting value fires the dropdown's listeners, as a mouse pick would; the
                    // list is then hidden, one frame runs and nothing stays open.
                    itsOpenDropdown.value = (int)theNumber;
                    itsOpenDropdown.Hide();
                    Next(itsOpenDropdown);
                    itsOpenDropdown = null;
                }
                break;
            case "slide":
                var theSlider = Find<Slider>("VolumeSlider");
                // The value is set between the press frame and the release frame, as if the handle
                // were dragged; "slide 500" sets 500 of 1000.
                if (theSlider) Drag(theSlider.transform, () => theSlider.value = theNumber);
                break;
            case "show":
                foreach (var theRoot in itsRoots) Show(theRoot.transform);
                Console.WriteLine("camera background " + Rgb(Camera.main.backgroundColor));
                Console.WriteLine($"master volume {AudioListener.volume:0.00}");
                break;
            default:
                Console.WriteLine("unknown command: " + theLine);
                break;
        }
    }

    /// <summary>
    /// The control of that name, where it is active and interactable; else it says so.
    /// </summary>
    static T Find<T>(string theName) where T : Selectable
    {
        // GameObject.Find finds only active objects, so a control under an inactive root counts as
        // not shown.
        var theControl = GameObject.Find(theName)?.GetComponent<T>();
        if (!theControl) Console.WriteLine($"no {typeof(T).Name} {theName} is shown");
        else if (!theControl.interactable) Console.WriteLine(theName + " is not interactable");
        else return theControl;
        return null;
    }

    /// <summary>
    /// A frame after a control was used.
    /// </summary>
    static void Next(UnityEngine.Object theControl)
    {
        if (theControl) Engine.Frame(itsFrameTime);
    }

    /// <summary>
    /// The left button pressed over the object, moved while held, and let go, a frame each.
    /// </summary>
    static void Drag(Transform theTarget, Action theMove)
    {
        // Press, optional move and release each take a frame, so the button reads as newly down
        // only in the first.
        var thePoint = Camera.main.WorldToScreenPoint(theTarget.position);
        Engine.SetMouse(thePoint, true);
        Engine.Frame(itsFrameTime);
        if (theMove != null)
        {
            theMove();
            Engine.Frame(itsFrameTime);
        }
        Engine.SetMouse(thePoint, false);
        Engine.Frame(itsFrameTime);
    }

    /// <summary>
    /// A line for each active object that shows something, then its children.
    /// </summary>
    static void Show(Transform theTransform)
    {
        var theObject = theTransform.gameObject;
        // An inactive object is skipped together with all its children.
        if (!theObject.activeInHierarchy) return;
        var theParts = new List<string>();
        var theRenderer = theObject.GetComponent<SpriteRenderer>();
        if (theRenderer && theRenderer.enabled) theParts.Add(Look(theRenderer.sprite, theRenderer.color));
        var theImage = theObject.GetComponent<Image>();
        if (theImage && theImage.enabled) theParts.Add(Look(theImage.sprite, theImage.color));
        var theText = theObject.GetComponent<Text>();
        if (theText) theParts.Add("\"" + theText.text.TrimEnd().Replace("\n", "\n    ") + "\"");
        var theDropdown = theObject.GetComponent<Dropdown>();
        // A dropdown shows the text of its selected entry in brackets.
        if (theDropdown) theParts.Add("[" + theDropdown.options[theDropdown.value].text + "]");
        var theSlider = theObject.GetComponent<Slider>();
        if (theSlider) theParts.Add("at " + theSlider.value);
        var theControl = theObject.GetComponent<Selectable>();
        if (theControl) theParts.Add(theControl.interactable ? "interactable" : "locked");
        if (theObject.GetComponent<ConsoleManager>() || theObject.GetComponent<SubConsoleManager>())
        {
            theParts.Add($"stands at ({theTransform.position.x:0.00}, {theTransform.position.y:0.00})");
        }
        if (0 < theParts.Count) Console.WriteLine(theObject.name + ": " + string.Join(", ", theParts));
        foreach (Transform theChild in theTransform) Show(theChild);
    }

    static string Look(Sprite theSprite, Color theColor)
    {
        var theLook = theSprite ? $"{theSprite.texture.name} ({theSprite.rect.x}, {theSprite.rect.y})" : "no sprite";
        // The colour is added only when it is not opaque white; channels are scaled from 0 to 1 up
        // to 0 to 255, so 0.2 prints as 51.
        if (!theColor.Equals(new Color(1, 1, 1, 1))) theLook += $" colour {Rgb(theColor)} alpha {Mathf.RoundToInt(theColor.a * 255)}";
        return theLook;
    }

    static string Rgb(Color theColor)
    {
        return $"({Mathf.RoundToInt(theColor.r * 255)}, {Mathf.RoundToInt(theColor.g * 255)}, {Mathf.RoundToInt(theColor.b * 255)})";
    }
}
