// A stand-in for the Unity engine: the frame loop, coroutines, time, input, screen, prefs and the
// application, as far as the game's scripts and the example call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the program that plays the engine's part drives: frames, the mouse, the prefs file.
    /// Not a Unity API.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Component> itsComponents = new();
        internal static readonly List<(MonoBehaviour, string, double)> itsInvokes = new();
        static readonly List<Routine> itsRoutines = new();
        static readonly Dictionary<(Type, string), MethodInfo> itsMethods = new();
        internal static double itsTime;
        internal static int itsFrame;
        static bool itsButtonBefore;
        static string itsPrefsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "concentration", "prefs.txt");

        /// <summary>
        /// Set by Application.Quit: the frame loop ends.
        /// </summary>
        public static bool hasQuit { get; internal set; }

        /// <summary>
        /// The plain file that PlayerPrefs keeps its ints in.
        /// </summary>
        public static string prefsPath
        {
            get => itsPrefsPath;
            set
            {
                itsPrefsPath = value;
                PlayerPrefs.itsValues = null;
            }
        }

        /// <summary>
        /// Forgets every object, coroutine and setting, as at a new start.
        /// </summary>
        public static void Reset()
        {
            foreach (var theComponent in itsComponents) theComponent.itsDestroyed = true;
            itsComponents.Clear();
            itsInvokes.Clear();
            itsRoutines.Clear();
            itsTime = 0;
            itsFrame = 0;
            hasQuit = false;
            Screen.SetResolution(896, 640, false);
            AudioListener.volume = 1;
            SetMouse(default, false);
            PlayerPrefs.itsValues = null;
        }

        /// <summary>
        /// The pointer in window pixels and the left button, as the next frame sees them.
        /// </summary>
        public static void SetMouse(Vector3 thePosition, bool theLeftButton)
        {
            Input.mousePosition = thePosition;
            Input.itsButton = theLeftButton;
        }

        /// <summary>
        /// One frame: the Starts due, Update, then the coroutines and Invokes that are due.
        /// </summary>
        public static void Frame(float theDeltaTime)
        {
            itsFrame++;
            itsTime += theDeltaTime;
            Time.deltaTime = theDeltaTime;
            Input.itsButtonDown = Input.itsButton && !itsButtonBefore;
            itsButtonBefore = Input.itsButton;
            var theBehaviours = itsComponents.OfType<MonoBehaviour>().ToArray();
            foreach (var theBehaviour in theBehaviours)
            {
                if (!theBehaviour.itsStarted && theBehaviour.isActiveAndEnabled)
                {
                    theBehaviour.itsStarted = true;
                    Call(theBehaviour, "Start", null);
                }
            }
            foreach (var theBehaviour in theBehaviours)
            {
                if (theBehaviour.itsStarted && theBehaviour.isActiveAndEnabled) Call(theBehaviour, "Update", null);
            }
            foreach (var theRoutine in itsRoutines.ToArray())
            {
                if (!theRoutine.itsDone && theRoutine.isDue) theRoutine.Step();
            }
            foreach (var theInvoke in itsInvokes.ToArray())
            {
                if (theInvoke.Item3 <= itsTime + 1e-6)
                {
                    itsInvokes.Remove(theInvoke);
                    if (theInvoke.Item1) Call(theInvoke.Item1, theInvoke.Item2, null);
                }
            }
            itsRoutines.RemoveAll(theRoutine => theRoutine.itsDone);
        }

        /// <summary>
        /// Calls the named method, of any access, with the value where it takes one.
        /// </summary>
        internal static object Call(Component theTarget, string theMethod, object theValue)
        {
            var theInfo = Method(theTarget.GetType(), theMethod);
            if (theInfo == null) return null;
            var theArguments = theInfo.GetParameters().Length == 0 ? null : new[] { theValue };
            return theInfo.Invoke(theTarget, BindingFlags.DoNotWrapExceptions, null, theArguments, null);
        }

        static MethodInfo Method(Type theType, string theName)
        {
            if (!itsMethods.TryGetValue((theType, theName), out var theInfo))
            {
                itsMethods[(theType, theName)] = theInfo = theType.GetMethod(theName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return theInfo;
        }

        internal static void Deliver(GameObject theObject, string theMethod, object theValue, bool theBroadcast, SendMessageOptions theOptions)
        {
            var theReceivers = new List<MonoBehaviour>();
            Collect(theObject, theMethod, theBroadcast, theReceivers);
            foreach (var theReceiver in theReceivers) Call(theReceiver, theMethod, theValue);
            if (theReceivers.Count == 0 && theOptions == SendMessageOptions.RequireReceiver) Console.Error.WriteLine($"SendMessage {theMethod} has no receiver");
        }

        static void Collect(GameObject theObject, string theMethod, bool theBroadcast, List<MonoBehaviour> theReceivers)
        {
            foreach (var theComponent in theObject.itsComponents)
            {
                if (theComponent is MonoBehaviour theBehaviour && Method(theComponent.GetType(), theMethod) != null) theReceivers.Add(theBehaviour);
            }
            if (theBroadcast)
            {
                foreach (Transform theChild in theObject.transform) Collect(theChild.gameObject, theMethod, true, theReceivers);
            }
        }

        /// <summary>
        /// Runs the coroutine at once to its first yield.
        /// </summary>
        internal static void StartRoutine(MonoBehaviour theOwner, IEnumerator theBody, string theMethod = null)
        {
            var theRoutine = new Routine { itsOwner = theOwner, itsBody = theBody, itsMethod = theMethod };
            itsRoutines.Add(theRoutine);
            theRoutine.Step();
        }

        /// <summary>
        /// With a method name, only the coroutines started by that name.
        /// </summary>
        internal static void StopRoutines(Func<MonoBehaviour, bool> theTest, string theMethod = null)
        {
            foreach (var theRoutine in itsRoutines)
            {
                if (theTest(theRoutine.itsOwner) && (theMethod == null || theRoutine.itsMethod == theMethod)) theRoutine.itsDone = true;
            }
        }

        internal static void StopInactive()
        {
            StopRoutines(theOwner => theOwner.isGone || !theOwner.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// In place of the speaker: a line for each sound that starts.
        /// </summary>
        internal static void Sound(AudioClip theClip, float theVolume)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sound {0} {1:0.00}", theClip.name, theVolume));
        }

        internal static bool Covers(Component theArea, Vector2 theSize, Vector2 thePoint)
        {
            var theCentre = theArea.transform.position;
            return Math.Abs(thePoint.x - theCentre.x) <= theSize.x / 2 && Math.Abs(thePoint.y - theCentre.y) <= theSize.y / 2;
        }

        class Routine
        {
            internal MonoBehaviour itsOwner;
            internal IEnumerator itsBody;
            internal string itsMethod;
            internal bool itsDone;
            object itsWait;
            double itsSince;
            int itsFrame;

            /// <summary>
            /// Never in the frame of the yield; then as the yielded instruction says.
            /// </summary>
            internal bool isDue => Engine.itsFrame > itsFrame && itsWait switch
            {
                WaitForSeconds theWait => Engine.itsTime - itsSince >= theWait.itsSeconds - 1e-6,
                WaitWhile theWait => !theWait.itsPredicate(),
                _ => true
            };

            internal void Step()
            {
                if (itsBody.MoveNext())
                {
                    itsWait = itsBody.Current;
                    itsSince = Engine.itsTime;
                    itsFrame = Engine.itsFrame;
                }
                else itsDone = true;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float itsSeconds;

        public WaitForSeconds(float theSeconds)
        {
            itsSeconds = theSeconds;
        }
    }

    public sealed class WaitWhile
    {
        internal readonly Func<bool> itsPredicate;

        public WaitWhile(Func<bool> thePredicate)
        {
            itsPredicate = thePredicate;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time => (float)Engine.itsTime;
    }

    public static class Input
    {
        internal static bool itsButton;
        internal static bool itsButtonDown;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is ever held here; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int theButton) => theButton == 0 && itsButton;

        public static bool GetMouseButtonDown(int theButton) => theButton == 0 && itsButtonDown;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 896;

        public static int height { get; private set; } = 640;

        /// <summary>
        /// The full-screen flag is ignored, and width and height change at once; Unity applies a
        /// new resolution only after the current frame ends.
        /// </summary>
        public static void SetResolution(int theWidth, int theHeight, bool theFullScreen)
        {
            width = theWidth;
            height = theHeight;
        }
    }

    public static class Application
    {
        public static string version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3);

        /// <summary>
        /// Always false here; Unity gives true when running in the Editor.
        /// </summary>
        public static bool isEditor => false;

        public static void Quit()
        {
            // Only sets hasQuit, which ends Program's command loop and its waits; Unity ends the
            // player, and ignores the call in the Editor.
            Engine.hasQuit = true;
        }
    }

    /// <summary>
    /// Ints kept as key=value lines in the file that Engine.prefsPath names.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> itsValues;

        static Dictionary<string, int> values => itsValues ??= File.Exists(Engine.prefsPath)
            ? File.ReadAllLines(Engine.prefsPath).Select(theLine => theLine.Split('=')).ToDictionary(theParts => theParts[0], theParts => int.Parse(theParts[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string theKey, int theDefault)
        {
            return values.TryGetValue(theKey, out var theValue) ? theValue : theDefault;
        }

        public static void SetInt(string theKey, int theValue)
        {
            // The whole file is rewritten on every SetInt; Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            values[theKey] = theValue;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Engine.prefsPath)));
            File.WriteAllLines(Engine.prefsPath, values.Select(thePair => thePair.Key + "=" + thePair.Value));
        }
    }

    public static class Random
    {
        static readonly System.Random itsRandom = new();

        public static int Range(int theMin, int theMax) => itsRandom.Next(theMin, theMax);
    }
}
