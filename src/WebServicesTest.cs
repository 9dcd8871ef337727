/*
 * Enables web service logging and sets segment "b" before Profile.Initialize runs.
 */
using UnityEngine;

public class WebServicesTest : MonoBehaviour
{
    private void Awake()
    {
        WebServicesManager.LogEnabled = true;        
        WebServicesManager.Segment = "b";
    }

    private void Start()
    {
        Profile.Initialize();
    }
}
