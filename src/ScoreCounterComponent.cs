using TMPro;
using UnityEngine;

/// <summary>
/// The points won, shown where they were won for LifeTime seconds.
/// </summary>
public class ScoreCounterComponent : MonoBehaviour
{
	public TextMeshProUGUI Caption;
	public float LifeTime = 1.0f;
	/// <summary>
	/// Distance the caption rises over its life.
	/// </summary>
	public float Rise = 1.0f;

	private float _Timer;
	private bool _Rise;
	private bool _Keep;

	/// <summary>
	/// plus: a sign before the points; rise: the caption drifts up; keep: it stays after LifeTime
	/// rather than removing itself.
	/// </summary>
	public void Play(int score, bool plus, bool rise, bool keep)
	{
		Caption.text = (plus ? "+" : string.Empty) + Utils.ScoreToString(score);
		_Rise = rise;
		_Keep = keep;
		_Timer = 0.0f;
	}

	private void Update()
	{
		if (_Timer >= LifeTime)
		{
			return;
		}

		_Timer += Time.deltaTime;
		if (_Rise)
		{
			transform.position += new Vector3(0.0f, Rise * Time.deltaTime / LifeTime, 0.0f);
		}

		if (_Timer >= LifeTime && !_Keep)
		{
			Destroy(gameObject);
		}
	}
}
