// Stand-in for UnityEngine: the value types and helpers that the mod and the game stand-in call.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Color(float r, float g, float b)
    {
        public float r = r, g = g, b = b, a = 1f;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})", r, g, b, a);
    }

    public struct Vector2(float x, float y)
    {
        public float x = x, y = y;
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Max(0f, Math.Min(1f, t));
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        /// <summary>
        /// System.Random.NextDouble never reaches 1, unlike Unity's Random.value, which can return
        /// 1.
        /// </summary>
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public class MonoBehaviour
    {
    }
}
