/*
 * Starts the attached particle system on wake and destroys the whole game object once no particle,
 * including those of child systems, is still alive.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutodestroyParticleSystemComponent : MonoBehaviour
{
    private ParticleSystem _ParticleSystem;

    private void Awake()
    {
        _ParticleSystem = GetComponent<ParticleSystem>();
        _ParticleSystem.Play();
    }

    private void LateUpdate()
    {
        if (!_ParticleSystem.IsAlive(true))
            Destroy(gameObject);
    }
}
