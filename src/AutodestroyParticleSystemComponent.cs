using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutodestroyParticleSystemComponent : MonoBehaviour
{
    private ParticleSystem _Obj;

    private void Awake()
    {
        _Obj = GetComponent<ParticleSystem>();
        _Obj.Play();
    }

    private void LateUpdate()
    {
        // IsAlive(true) checks child systems too, so the object is destroyed only after every
        // particle is gone.
        if (!_Obj.IsAlive(true))
            Destroy(gameObject);
    }
}
