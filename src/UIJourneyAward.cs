/*
 * Places a popup at a world position, shows two resource icons picked by the config, plays its
 * animation, and hides itself once playback ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIJourneyAward : MonoBehaviour
{
    public Animation Anim;
    public Sprite[] ResourceSprites;
    public Image Res1;
    public Image Res2;

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void Show(Vector3 position, JourneyAwardInstanceConfig cfg)
    {
        gameObject.SetActive(true);
        // Each resource value, cast to int, indexes ResourceSprites, so the sprite order must
        // follow those values.
        Res1.sprite = ResourceSprites[(int)cfg.ResourceNames[0]];
        Res1.SetNativeSize();
        Res2.sprite = ResourceSprites[(int)cfg.ResourceNames[1]];
        Res2.SetNativeSize();
        transform.position = position;
        Anim.Play();
    }

    private void Update()
    {
        // Update stops running while the object is inactive, so only Show brings it back.
        if (!Anim.isPlaying)
        {
            gameObject.SetActive(false);
        }
    }
}
