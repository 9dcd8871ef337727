// Stands in for the Reporter in-game log viewer: a component that marks a tester's build while its
// object is active. Nothing is shown.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public static Reporter Instance { get; private set; }

    void Awake() { Instance = this; }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
}
