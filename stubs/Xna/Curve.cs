// Stand-in for the XNA Framework 3.1: keyed curves with cubic Hermite interpolation.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public enum CurveLoopType { Constant, Cycle, CycleOffset, Oscillate, Linear }
    public enum CurveTangent { Flat, Linear, Smooth }

    public class CurveKey
    {
        public CurveKey(float position, float value) { Position = position; Value = value; }
        public float Position { get; }
        public float Value { get; set; }
        public float TangentIn { get; set; }
        public float TangentOut { get; set; }
    }

    public class CurveKeyCollection
    {
        readonly List<CurveKey> keys = new List<CurveKey>();
        public void Add(CurveKey item)
        {
            int i = keys.Count;
            while (i > 0 && keys[i - 1].Position > item.Position) i--;
            keys.Insert(i, item);
        }
        public CurveKey this[int index] => keys[index];
        public int Count => keys.Count;
    }

    public class Curve
    {
        // Before the first key and after the last one the curve holds that key's value, whatever the loop types say.
        public CurveLoopType PreLoop { get; set; }
        public CurveLoopType PostLoop { get; set; }
        public CurveKeyCollection Keys { get; } = new CurveKeyCollection();

        public float Evaluate(float position)
        {
            int n = Keys.Count;
            if (n == 0) return 0;
            if (position <= Keys[0].Position) return Keys[0].Value;
            if (position >= Keys[n - 1].Position) return Keys[n - 1].Value;
            int i = 0;
            while (Keys[i + 1].Position <= position) i++;
            CurveKey a = Keys[i], b = Keys[i + 1];
            float t = (position - a.Position) / (b.Position - a.Position), t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.Value + (t3 - 2 * t2 + t) * a.TangentOut + (3 * t2 - 2 * t3) * b.Value + (t3 - t2) * b.TangentIn;
        }

        public void ComputeTangents(CurveTangent tangentType)
        {
            int n = Keys.Count;
            for (int i = 0; i < n; i++)
            {
                CurveKey prev = Keys[Math.Max(i - 1, 0)], key = Keys[i], next = Keys[Math.Min(i + 1, n - 1)];
                // CurveTangent.Linear gets zero tangents here, the same as Flat; XNA instead sets
                // a Linear key's tangents to the value differences with its neighbouring keys.
                if (tangentType == CurveTangent.Smooth)
                {
                    float span = next.Position - prev.Position, rise = next.Value - prev.Value;
                    key.TangentIn = span == 0 ? 0 : rise * (key.Position - prev.Position) / span;
                    key.TangentOut = span == 0 ? 0 : rise * (next.Position - key.Position) / span;
                }
                else key.TangentIn = key.TangentOut = 0;
            }
        }
    }
}
