/*
 * Plays ambient animations picked at random, at random intervals. Enabling the component hides all
 * of them and zeroes the timer, so one starts on the first Update.
 */
using System;
using UnityEngine;

public class EpisodeMapEnvironment : MonoBehaviour
{
    public Vector2 RandomInteval = new Vector2(10.0f, 15.0f);
    public Animation[] Anims;
    private float _Time;
    private int _Index;
    private void OnEnable()
    {
        _Time = 0.0f;
        for (int i = 0; i < Anims.Length; ++i)
        {
            Anims[i].gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        _Time -= Time.deltaTime;
        if (_Time <= 0.0f)
        {
            _Index = UnityEngine.Random.Range(0, Anims.Length);
            // If the picked animation is still playing, it retries in 5 seconds instead of
            // restarting it.
            if (Anims[_Index].gameObject.activeSelf && Anims[_Index].isPlaying)
            {
                _Time = 5.0f;
            }
            else
            {
                Anims[_Index].gameObject.SetActive(true);
                Anims[_Index].Play();
                _Time = UnityEngine.Random.Range(RandomInteval.x, RandomInteval.y);
            }
        }
    }
}
