/*
 * Plays a one-shot pick or shadow clip and deactivates the object once the clip stops. One of the
 * Play methods must run before Update, which reads the Animation they create.
 */
using UnityEngine;

public class HogPickAnimation : MonoBehaviour
{
  public const float Duration = 0f;
  public const float Depth = 60;

  private float _Depth;
  private Vector3 _Position;

  private Animation _Animation;

  private void Update()
  {
    if (!_Animation.isPlaying)
      gameObject.SetActive(false);
  }

  public void PlayObjectPick()
  {
    Vector3 pos = transform.position;
    // The pick moves the object to z = Depth before playing.
    transform.position = new Vector3(pos.x, pos.y, Depth);

    _Animation = gameObject.AddComponent<Animation>();
    _Animation.AddClip(LocationAPI.Instance.ObjectPick, "anim");
    _Animation.Play("anim");
  }

  public void PlayObjectShadowDisappear()
  {
    _Animation = gameObject.AddComponent<Animation>();
    _Animation.AddClip(LocationAPI.Instance.ObjectShadowDisappear, "anim");
    _Animation.Play("anim");
  }

}
