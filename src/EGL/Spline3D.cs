/*
 * Evaluates a piecewise Hermite spline through 3D control points, with one interval between each
 * adjacent pair of points. A global parameter t from 0 to 1 is mapped to an interval index and a
 * local parameter. One shared HermitCurve3D is loaded with that interval's positions and tangents
 * before each evaluation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EGL
{
public class Spline3D
{
    private List<ControlPoint3D> _CP;
    private int _IntervalCount;
    private HermitCurve3D _Curve;
    public int IntervalCount
    {
        get { return _IntervalCount; }
    }

    public List<ControlPoint3D> CP
    {
        get { return _CP; }
    }

    public Spline3D(List<ControlPoint3D> points)
    {
        _Curve = new HermitCurve3D();
        // Copies the list itself, so adding or removing points in the caller's list later leaves
        // this spline unchanged.
        _CP = new List<ControlPoint3D>(points.Count);
        for (int i = 0; i < points.Count; ++i)
        {
            _CP.Add(points[i]);
        }

        _IntervalCount = _CP.Count - 1;
    }

    public Vector3 Evaluate(float t)
    {
        // With 4 points (3 intervals), t=0.5 gives interval 1 and local t=(0.5-1/3)*3=0.5, while
        // t=1 goes to the last interval, 2, with local t=1.
        int interval = (t < 1) ? (int) (t*_IntervalCount) : (int) (t*_IntervalCount) - 1;
        int nextInterval = interval + 1;
        t -= (float) interval/_IntervalCount;
        t *= _IntervalCount;
        _Curve.V0 = _CP[interval].Position;
        _Curve.V1 = _CP[nextInterval].Position;
        _Curve.T0 = _CP[interval].RightTangent;
        _Curve.T1 = _CP[nextInterval].LeftTangent;
        return _Curve.Evaluate(t);
    }

    public Vector3 EvaluateOnInterval(float t, int interval)
    {   
        int nextInterval = interval + 1;
        _Curve.V0 = _CP[interval].Position;
        _Curve.V1 = _CP[nextInterval].Position;
        _Curve.T0 = _CP[interval].RightTangent;
        _Curve.T1 = _CP[nextInterval].LeftTangent;
        return _Curve.Evaluate(t);
    }

    /// <summary>
    /// Approximates the interval's arc length by summing the chords between subDivision+1 evenly
    /// spaced local parameters.
    /// </summary>
    public float Length(int interval, int subDivision)
    {
        float length = 0.0f;
        float dt = 1.0f/subDivision;
        Vector3 prev = EvaluateOnInterval(0.0f, interval);
        for (int i = 1; i <= subDivision; ++i)
        {
            float t = i*dt;
            Vector3 current = EvaluateOnInterval(t,interval);
            length += (current - prev).magnitude;
            prev = current;
        }
        return length;
    }

    public float EvaluateParameter(float t, out int interval)
    {
        // Uses the same mapping as Evaluate but returns only the local parameter and interval,
        // without evaluating the curve.
        interval = (t < 1) ? (int)(t * _IntervalCount) : (int)(t * _IntervalCount) - 1;
        t -= (float)interval / _IntervalCount;
        t *= _IntervalCount;
        return t;
    }

}

}
