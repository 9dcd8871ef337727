/*
 * Evaluates a piecewise cubic Hermite spline through control points, one segment per neighbouring
 * pair. A global parameter in 0..1 is mapped to a segment and a local parameter. The segment's
 * start position and right tangent, and its end position and left tangent, are loaded into one
 * shared HermitCurve2D, so each call overwrites that curve.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spline2D
{
    List<ControlPoint2D> _CP;
    int _IntervalCount;
    HermitCurve2D _Curve;

    public Spline2D(List<ControlPoint2D> points)
    {
        _Curve = new HermitCurve2D();
        _CP = new List<ControlPoint2D>(points.Count);
        for (int i = 0; i < points.Count; i++)
        {
            _CP.Add(points[i]);
        }
        _IntervalCount = _CP.Count - 1;
    }

    public Vector3 Evaluate(float t)
    {
        // With 4 points (3 intervals), t = 0.5 gives index 1 and local t = (0.5 - 1/3) * 3 = 0.5;
        // t = 1 would give index 3, so it steps back to 2 with local t 1, the end of the last
        // segment.
        int index = t < 1.0f ? (int)(t * _IntervalCount) : (int)(t * _IntervalCount) - 1;
        int index1 = index + 1;
        t -= ((float)index) / _IntervalCount;
        t *= (float)_IntervalCount;

        _Curve.V0 = _CP[index].Position;
        _Curve.V1 = _CP[index1].Position;
        _Curve.T0 = _CP[index].RightTangent;
        _Curve.T1 = _CP[index1].LeftTangent;

        return _Curve.Evaluate(t);
    }

    public Vector3 EvaluateOnInterval(float t, int interval)
    {
        int index = interval;
        int index1 = interval + 1;

        _Curve.V0 = _CP[index].Position;
        _Curve.V1 = _CP[index1].Position;
        _Curve.T0 = _CP[index].RightTangent;
        _Curve.T1 = _CP[index1].LeftTangent;

        return _Curve.Evaluate(t);
    }

    /// <summary>
    /// Approximates one segment's arc length by summing subDivision chord lengths; with subDivision
    /// 0 the loop never runs and the result is 0.
    /// </summary>
    public float Length(int interval, int subDivision)
    {
        float l = 0.0f;

        // Divide on subDivision parts
        float dt = 1.0f / subDivision;
        // Initialize with point on starting interval (t = 0.0f)
        Vector3 point = EvaluateOnInterval(0.0f, interval);
        // Iterate and add up interval lengths
        for (int i = 1; i <= subDivision; i++)
        {
            float t = i * dt;
            var p = EvaluateOnInterval(t, interval);
            l += (p - point).magnitude;
            point = p;
        }

        return l;
    }

    /// <summary>
    /// Same mapping as Evaluate, returning the local parameter and, through interval, the segment
    /// index that EvaluateOnInterval takes.
    /// </summary>
    public float EvaluateParameter(float t, out int interval)
    {
        int index = t < 1.0f ? (int)(t * _IntervalCount) : (int)(t * _IntervalCount) - 1;
        t -= ((float)index) / _IntervalCount;
        t *= (float)_IntervalCount;

        interval = index;

        return t;
    }

    public int IntervalCount { get { return _IntervalCount; } }

    public List<ControlPoint2D> CP { get { return _CP; } }
}
