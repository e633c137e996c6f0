// Stand-in for the XNA Framework 3.1: vectors, 2D affine matrices, colours and rectangles.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
        public static Vector2 Zero => new Vector2(0, 0);
        public float Length() => (float)Math.Sqrt(X * X + Y * Y);
        public float LengthSquared() => X * X + Y * Y;
        public static Vector2 Normalize(Vector2 value) { float l = value.Length(); return new Vector2(value.X / l, value.Y / l); }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator -(Vector2 value) => new Vector2(-value.X, -value.Y);
        public static Vector2 operator *(Vector2 value, float scale) => new Vector2(value.X * scale, value.Y * scale);
        public static Vector2 operator *(float scale, Vector2 value) => new Vector2(value.X * scale, value.Y * scale);
        public static Vector2 operator /(Vector2 value, float divider) => new Vector2(value.X / divider, value.Y / divider);
        public static bool operator ==(Vector2 a, Vector2 b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector2 && this == (Vector2)obj;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
    }

    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
    }

    public struct Matrix
    {
        // Only the 2D affine part is kept (row-vector convention: x' = x*M11 + y*M21 + M41).
        internal float M11, M12, M21, M22, M41, M42;
        /// <summary>
        /// Identity is internal here, whereas XNA's Matrix.Identity is public.
        /// </summary>
        internal static readonly Matrix Identity = CreateScale(new Vector3(1, 1, 1));
        public static Matrix CreateScale(Vector3 scales) => new Matrix { M11 = scales.X, M22 = scales.Y };
        public static Matrix CreateTranslation(float xPosition, float yPosition, float zPosition) => new Matrix { M11 = 1, M22 = 1, M41 = xPosition, M42 = yPosition };
        public static Matrix operator *(Matrix a, Matrix b) => new Matrix
        {
            M11 = a.M11 * b.M11 + a.M12 * b.M21, M12 = a.M11 * b.M12 + a.M12 * b.M22,
            M21 = a.M21 * b.M11 + a.M22 * b.M21, M22 = a.M21 * b.M12 + a.M22 * b.M22,
            M41 = a.M41 * b.M11 + a.M42 * b.M21 + b.M41, M42 = a.M41 * b.M12 + a.M42 * b.M22 + b.M42
        };
        internal System.Drawing.Drawing2D.Matrix ToGdi() => new System.Drawing.Drawing2D.Matrix(M11, M12, M21, M22, M41, M42);
    }

    public struct Color
    {
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) : this() { R = Byte(r); G = Byte(g); B = Byte(b); A = Byte(a); }
        static byte Byte(int v) => (byte)Math.Max(0, Math.Min(255, v));
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }
        public static Color White => new Color(255, 255, 255);
        public static Color Black => new Color(0, 0, 0);
        public static Color Red => new Color(255, 0, 0);
        public static Color Yellow => new Color(255, 255, 0);
        public static Color Green => new Color(0, 128, 0);
        public static Color Blue => new Color(0, 0, 255);
        public static bool operator ==(Color a, Color b) => a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
        public static bool operator !=(Color a, Color b) => !(a == b);
        public override bool Equals(object obj) => obj is Color && this == (Color)obj;
        public override int GetHashCode() => (A << 24) | (R << 16) | (G << 8) | B;
        internal System.Drawing.Color ToGdi() => System.Drawing.Color.FromArgb(A, R, G, B);
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
        public int Left => X;
        public int Right => X + Width;
        public int Top => Y;
        public int Bottom => Y + Height;
        public bool Contains(int x, int y) => x >= X && x < X + Width && y >= Y && y < Y + Height;
    }

    public static class MathHelper
    {
        public static float Clamp(float value, float min, float max) => value > max ? max : value < min ? min : value;
    }
}
