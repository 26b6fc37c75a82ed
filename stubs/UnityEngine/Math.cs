// A stand-in for the Unity engine: vectors, colours, rects and Mathf, as far as the game's scripts
// and the example call them.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float theX, float theY)
        {
            x = theX;
            y = theY;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float theX, float theY, float theZ)
        {
            x = theX;
            y = theY;
            z = theZ;
        }

        public static Vector3 operator +(Vector3 theA, Vector3 theB) => new(theA.x + theB.x, theA.y + theB.y, theA.z + theB.z);

        public static Vector3 operator -(Vector3 theA, Vector3 theB) => new(theA.x - theB.x, theA.y - theB.y, theA.z - theB.z);

        public static implicit operator Vector2(Vector3 theValue) => new(theValue.x, theValue.y);

        public static Vector3 Lerp(Vector3 theA, Vector3 theB, float theT)
        {
            theT = Mathf.Clamp01(theT);
            return new(theA.x + (theB.x - theA.x) * theT, theA.y + (theB.y - theA.y) * theT, theA.z + (theB.z - theA.z) * theT);
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// identity here is default, a value with no components at all, unlike Unity's, which is
        /// the rotation (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float theR, float theG, float theB, float theA)
        {
            r = theR;
            g = theG;
            b = theB;
            a = theA;
        }

        public static Color Lerp(Color theA, Color theB, float theT)
        {
            theT = Mathf.Clamp01(theT);
            return new(theA.r + (theB.r - theA.r) * theT, theA.g + (theB.g - theA.g) * theT, theA.b + (theB.b - theA.b) * theT, theA.a + (theB.a - theA.a) * theT);
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte theR, byte theG, byte theB, byte theA)
        {
            r = theR;
            g = theG;
            b = theB;
            a = theA;
        }

        public static implicit operator Color(Color32 theValue) => new(theValue.r / 255f, theValue.g / 255f, theValue.b / 255f, theValue.a / 255f);
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float theX, float theY, float theWidth, float theHeight)
        {
            x = theX;
            y = theY;
            width = theWidth;
            height = theHeight;
        }
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws an ArgumentException when theMin exceeds theMax, unlike Unity's
        /// Mathf.Clamp, which returns a value without checking the bounds.
        /// </summary>
        public static int Clamp(int theValue, int theMin, int theMax) => Math.Clamp(theValue, theMin, theMax);

        public static float Clamp01(float theValue) => Math.Clamp(theValue, 0f, 1f);

        public static float Min(float theA, float theB) => Math.Min(theA, theB);

        public static float Pow(float theValue, float thePower) => MathF.Pow(theValue, thePower);

        public static float Log(float theValue, float theBase) => MathF.Log(theValue, theBase);

        public static int RoundToInt(float theValue) => (int)MathF.Round(theValue);
    }
}
