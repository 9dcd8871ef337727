/*
 * Places a lamp on a circle after shifting its angle back 90 degrees: an angle of 90 lands
 * straight up at (0, radius), rotated -90.
 */
using UnityEngine;

public class WheelLamp : MonoBehaviour 
{
	public Transform TM;
	public SimpleAnimationComponent Anim;
	
	public void Setup(float angle, float radius)
	{
		angle -= 90.0f; // fix for spriter Xml
		TM.localPosition = new Vector3(radius * Mathf.Sin(angle * UnityEngine.Mathf.Deg2Rad), radius * Mathf.Cos(angle * UnityEngine.Mathf.Deg2Rad), 0.0f);
		TM.localEulerAngles = new Vector3(0.0f, 0.0f, -angle - 90.0f);
	}
}
