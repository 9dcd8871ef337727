/*
 * Passes an animation event on to ItemEvent with TM's world position, when something is
 * subscribed.
 */
using System;
using UnityEngine;

public class DetectiveCaseAnim : MonoBehaviour
{
    public Transform TM;
    public Action<Vector3> ItemEvent;

    public void AnimEvent()
    {
        if (ItemEvent != null)
            ItemEvent(TM.position);
    }
}
