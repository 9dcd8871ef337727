/*
 * Evaluates a 2D cubic Hermite curve from endpoints V0 and V1 and tangents T0 and T1, all public
 * and settable after construction.
 */
using UnityEngine;

public class HermitCurve2D
{
    public Vector2 V0;
    public Vector2 V1;

    public Vector2 T0;
    public Vector2 T1;    

    public HermitCurve2D()
    {}

    public HermitCurve2D(Vector2 v0, Vector2 v1, Vector2 t0, Vector2 t1)
    {
        V0 = v0;
        V1 = v1;
        T0 = t0;
        T1 = t1;
    }

    /// <summary>
    /// The sum is a Vector2, widened to Vector3 with z zero on return; t is not clamped, so values
    /// outside 0..1 extrapolate.
    /// </summary>
    public Vector3 Evaluate(float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;

        // Hermite basis: at t=0 only h0 is 1, giving V0; at t=1 only h2 is 1, giving V1.
        float h0 = ( 2.0f * t3 - 3.0f * t2 + 1.0f);
        float h1 = ( 1.0f * t3 - 2.0f * t2 + 1.0f * t);
        float h2 = (-2.0f * t3 + 3.0f * t2);
        float h3 = ( 1.0f * t3 - 1.0f * t2);

        return h0 * V0 + h1 * T0 + h2 * V1 + h3 * T1;
    }
}
