using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Flies copies of a resource's icon from one point of the screen to another, one after another.
/// </summary>
public class FlyingAnimationComponent : MonoBehaviour
{
	/// <summary>
	/// Indexed by Stats.s_EnumGameResource. Each prefab holds a CanvasGroup for its fades.
	/// </summary>
	public FlyingAnimationComponentInfo[] Infos;

	private static FlyingAnimationComponent _Instance;

	public static FlyingAnimationComponent Instance
	{
		get { return _Instance; }
	}

	private void Awake()
	{
		_Instance = this;
	}

	private void OnDestroy()
	{
		_Instance = null;
	}

	/// <summary>
	/// Sends count icons, the first after Delay and the next every Step seconds. flyOut gets the
	/// number sent so far as each one leaves, flyIn the number landed as each one lands, and end
	/// runs once the last one has faded out.
	/// </summary>
	public void Play(int resource, Vector3 from, Vector3 to, int count, Action<int> flyOut, Action<int> flyIn, Action end)
	{
		StartCoroutine(PlayCoroutine(Infos[resource], from, to, count, flyOut, flyIn, end));
	}

	IEnumerator PlayCoroutine(FlyingAnimationComponentInfo info, Vector3 from, Vector3 to, int count, Action<int> flyOut, Action<int> flyIn, Action end)
	{
		int landed = 0;
		int gone = 0;

		yield return new WaitForSeconds(info.Delay);

		for (int i = 0; i < count; ++i)
		{
			StartCoroutine(FlyCoroutine(info, from, to, () => flyIn(++landed), () => ++gone));
			flyOut(i + 1);
			yield return new WaitForSeconds(info.Step);
		}

		while (gone < count)
		{
			yield return null;
		}

		end();
	}

	/// <summary>
	/// The icon fades in at the start, follows a curve bent through a point XCoef of the way across
	/// and YCoef of the way up while it shrinks from StartScale to EndScale, then fades out.
	/// </summary>
	IEnumerator FlyCoroutine(FlyingAnimationComponentInfo info, Vector3 from, Vector3 to, Action landed, Action gone)
	{
		GameObject icon = Instantiate(info.Prefab);
		icon.transform.SetParent(transform, false);
		CanvasGroup group = icon.GetComponent<CanvasGroup>();
		Vector3 bend = new Vector3(Mathf.Lerp(from.x, to.x, info.XCoef), Mathf.Lerp(from.y, to.y, info.YCoef), from.z);

		float flight = info.FadeInTime + info.FlyingTime;
		for (float time = 0.0f; time < flight; time += Time.deltaTime)
		{
			float t = Mathf.Clamp01((time - info.FadeInTime) / info.FlyingTime);
			icon.transform.position = (1 - t) * (1 - t) * from + 2 * t * (1 - t) * bend + t * t * to;
			float scale = Mathf.Lerp(info.StartScale, info.EndScale, t);
			icon.transform.localScale = new Vector3(scale, scale, 1.0f);
			group.alpha = Mathf.Clamp01(time / info.FadeInTime);
			yield return null;
		}

		icon.transform.position = to;
		landed();

		for (float time = 0.0f; time < info.FadeOutTime; time += Time.deltaTime)
		{
			group.alpha = 1.0f - time / info.FadeOutTime;
			yield return null;
		}

		Destroy(icon);
		gone();
	}
}
