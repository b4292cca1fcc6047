// Stand-in for the Unity engine's value types and maths, which are not rebuilt here.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return System.Math.Abs(f);
        }

        /// <summary>
        /// Eases from one value to the other; t is clamped to 0..1, so t past 1 gives exactly to.
        /// </summary>
        public static float SmoothStep(float from, float to, float t)
        {
            t = System.Math.Clamp(t, 0f, 1f);
            t = t * t * (3f - 2f * t);
            return from + (to - from) * t;
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            // A seed repeats the sequence here, though it gives other numbers than Unity's
            // generator.
            generator = new System.Random(seed);
        }

        public static float Range(float min, float max)
        {
            // Never returns max, unlike Unity's float Range, which can.
            return min + (float)generator.NextDouble() * (max - min);
        }

        // The maximum is left out.
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }
}
