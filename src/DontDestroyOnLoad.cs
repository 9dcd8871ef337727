/*
 * Keeps its GameObject alive across scene loads, starting in Awake.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    public DontDestroyOnLoad()
    {
    }

    void Awake()
    {
        Object.DontDestroyOnLoad(gameObject);
    }
}
