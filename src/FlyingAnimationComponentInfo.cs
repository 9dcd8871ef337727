/*
 * Serializable, Inspector-editable bundle of a prefab with fade, flight and delay times, axis
 * coefficients, a step and start and end scales.
 */
using UnityEngine;

[System.Serializable]
public class FlyingAnimationComponentInfo
{
    public GameObject Prefab;
    public float FadeInTime = 0.1f;
    public float FlyingTime = 0.25f;
    public float FadeOutTime = 0.1f;
    public float XCoef = 0.4f;
    public float YCoef = 0.7f;
    public float Step = 0.06666667f;
    public float Delay = 0.3f;
    public float StartScale = 2f;
    public float EndScale = 0.2f;
}
