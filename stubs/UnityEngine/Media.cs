// A stand-in for the Unity engine: art, sound, camera and 2D physics, as far as the game's scripts
// and the example call them. Nothing is drawn or heard: textures are blank, and a sound that starts
// writes a line in place of the speaker.
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int theWidth, int theHeight)
        {
            width = theWidth;
            height = theHeight;
        }

        public int width { get; }

        public int height { get; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D theTexture, Rect theRect, Vector2 thePivot, float thePixelsPerUnit)
        {
            return new Sprite { texture = theTexture, rect = theRect };
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new(1, 1, 1, 1);

        public Vector2 size { get; set; }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The first active collider whose box, centred on its object, holds the point.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 thePoint)
        {
            return Engine.itsComponents.OfType<BoxCollider2D>().FirstOrDefault(theCollider => theCollider.isActiveAndEnabled && Engine.Covers(theCollider, theCollider.size, thePoint));
        }
    }

    /// <summary>
    /// An orthographic view 6.4 units high, centred on the origin, filling the window.
    /// </summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = new(0, 0, 0, 1);

        public static Camera main => Engine.itsComponents.OfType<Camera>().FirstOrDefault(theCamera => theCamera.isActiveAndEnabled);

        static float pixelsPerUnit => Screen.height / 6.4f;

        public Vector3 ScreenToWorldPoint(Vector3 thePoint)
        {
            return new((thePoint.x - Screen.width / 2f) / pixelsPerUnit, (thePoint.y - Screen.height / 2f) / pixelsPerUnit, 0);
        }

        public Vector3 WorldToScreenPoint(Vector3 thePoint)
        {
            return new(thePoint.x * pixelsPerUnit + Screen.width / 2f, thePoint.y * pixelsPerUnit + Screen.height / 2f, 0);
        }
    }

    /// <summary>
    /// The area that a UI element covers, in world units, centred on its object.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string theText)
        {
            text = theText;
        }

        public string text { get; }
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }

        public int frequency { get; private set; }

        public static AudioClip Create(string theName, int theLengthSamples, int theChannels, int theFrequency, bool theStream)
        {
            return new AudioClip { name = theName, samples = theLengthSamples, frequency = theFrequency };
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        bool isPlaying;
        double itsStartTime;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1;

        /// <summary>
        /// The play position in samples, advancing with game time, wrapping when looped.
        /// </summary>
        public int timeSamples
        {
            get
            {
                if (!isPlaying) return 0;
                var theSamples = (long)((Engine.itsTime - itsStartTime) * clip.frequency);
                if (loop) return (int)(theSamples % clip.samples);
                isPlaying = theSamples < clip.samples;
                return isPlaying ? (int)theSamples : 0;
            }
        }

        public void Play()
        {
            isPlaying = true;
            itsStartTime = Engine.itsTime;
            Engine.Sound(clip, volume);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip theClip, float theVolumeScale)
        {
            Engine.Sound(theClip, volume * theVolumeScale);
        }
    }
}
