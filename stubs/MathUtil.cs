// Stand-in for the engine's math and utility types. Plain: only what the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GarageGames.Torque.MathUtil
{
    /// <summary>
    /// SizeF aliases X and Y to Width and Height. Rotation2D computes its angle's cosine and sine
    /// once, so each Rotate uses only those two values. ReadOnlyArray wraps the list it is given.
    /// </summary>
    public static class Epsilon
    {
        public const float Value = 0.00001f;
        public static bool FloatIsNotZero(float value) { return Math.Abs(value) > Value; }
    }

    public struct SizeF
    {
        public SizeF(float width, float height) { Width = width; Height = height; }
        public float Width;
        public float Height;
        public float X { get { return Width; } set { Width = value; } }
        public float Y { get { return Height; } set { Height = value; } }
    }

    public struct RectangleF
    {
        public RectangleF(Vector2 point, SizeF size) { Point = point; Size = size; }
        public Vector2 Point;
        public SizeF Size;
    }

    /// <summary>A rotation by an angle in radians.</summary>
    public struct Rotation2D
    {
        private float _cos, _sin;
        public Rotation2D(float radians) { _cos = (float)Math.Cos(radians); _sin = (float)Math.Sin(radians); }

        public Vector2 Rotate(Vector2 v)
        {
            return new Vector2(v.X * _cos - v.Y * _sin, v.X * _sin + v.Y * _cos);
        }
    }
}

namespace GarageGames.Torque.Util
{
    public struct ReadOnlyArray<T>
    {
        private IList<T> _items;
        public ReadOnlyArray(IList<T> items) { _items = items; }
        public int Count { get { return _items.Count; } }
        public T this[int index] { get { return _items[index]; } }
    }

    /// <summary>A handle on a loaded resource.</summary>
    public class Resource<T>
    {
        public Resource(T instance) { Instance = instance; }
        public T Instance { get; private set; }
    }

    public class ResourceManager
    {
        private static ResourceManager _instance = new ResourceManager();
        public static ResourceManager Instance { get { return _instance; } }

        /// <summary>No font file is read: the height is the number in the name ("arial22" is 22).</summary>
        public Resource<GFX.Font> LoadFont(string name)
        {
            string digits = "";
            foreach (char c in name)
                if (char.IsDigit(c)) digits += c;
            return new Resource<GFX.Font>(new GFX.Font(digits.Length > 0 ? int.Parse(digits) : 0));
        }
    }
}
