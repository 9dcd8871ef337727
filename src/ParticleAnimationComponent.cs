using UnityEngine;

/// <summary>
/// An effect made of particle systems, its own and its children's: Play starts them all, and the
/// object removes itself once every particle is gone.
/// </summary>
public class ParticleAnimationComponent : MonoBehaviour
{
	private ParticleSystem[] _Systems;

	public void Play()
	{
		_Systems = GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < _Systems.Length; ++i)
		{
			_Systems[i].Play();
		}
	}

	private void LateUpdate()
	{
		if (_Systems == null)
		{
			return;
		}

		for (int i = 0; i < _Systems.Length; ++i)
		{
			if (_Systems[i].IsAlive(true))
			{
				return;
			}
		}

		Destroy(gameObject);
	}
}
