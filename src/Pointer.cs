/*
 * Drives a pointer that bounces once per 36 degrees of wheel rotation. It samples a legacy
 * animation by hand in each LateUpdate instead of letting the animation play. Inside the contact
 * window, the animation time follows the wheel angle. Outside the window, time runs on at 0.8
 * times speed, and Clip plays once on leaving the window when Profile.Sound is on.
 */
using UnityEngine;

public class Pointer : MonoBehaviour
{
    public AudioSource Audio;
    public AudioClip Clip;
    public Transform WheelTM;
    public Animation Anim;
    public Transform TM;

    private const float AnimStartAngle = 5.0f;
    private const float AnimEndAngle = -5.0f - 7.0f;

    private AnimationState _State;
    private bool _Last;

    private void Awake()
    {
        Anim.clip.legacy = true;
        _State = Anim[Anim.clip.name];
        _State.time = 1.0f;
    }

    private void LateUpdate()
    {
        //Sample Z
        float angle = WheelTM.localEulerAngles.z;
        // Folds the wheel angle into the range -18 to 18 degrees for each 36 degree sector. For
        // example, z = 350 gives 26, which then becomes -10.
        angle %= 36.0f;
        if (angle > 36.0f / 2.0f)
            angle -= 36.0f;

        if (angle >= AnimEndAngle && angle <= AnimStartAngle)
        {
            //Start animation
            float time = 0.0f;
            if (angle >= 0.0f)
            {
                // Angles from 5 down to -12 map to times 0 to 17, which are then scaled by
                // 0.016666649. Angle -10 gives 15, or about 0.25.
                time = 5.0f - angle;
            }
            else if (angle < 0.0f)
            {
                time = 5.0f - angle;
            }

            float prevTargetAngle = TM.localEulerAngles.z;
            Quaternion rotation = TM.localRotation;

            _State.time = 0.016666649f * time;

            _State.enabled = true;
            _State.weight = 1.0f;

            Anim.Sample();

            _State.enabled = false;


            //Prevent pointer move bask
            if (prevTargetAngle > TM.localEulerAngles.z)
            {
                // Restores the previous rotation if sampling would turn the pointer back to a
                // smaller angle.
                TM.localRotation = rotation;
            }


            _Last = true;
        }
        else 
        {
            if (_Last)
            {
                _Last = false;

                if (Profile.Sound)
                {
                    Audio.PlayOneShot(Clip);
                }
            }

            //Continue bounce 
            _State.time += 0.8f * Time.deltaTime;

            _State.enabled = true;
            _State.weight = 1.0f;

            Anim.Sample();

            _State.enabled = false;
        }
    }

}
