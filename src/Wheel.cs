/*
 * Spins a fortune wheel of 36-degree sectors. Rotate picks a random peak speed and deceleration,
 * then recomputes the deceleration so the stop lands inside a sector. Update moves the angle along
 * that speed-up then slow-down curve each frame, applies it to the rotors and its negation to the
 * delimiters, and reports the final sector through RotationEndedEvent.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Wheel : MonoBehaviour
{
	public Transform[] Rotors;
	public Transform[] Delimeters;
	public Image[] Rings;
	public Sprite GoldRing;
	public Sprite SilverRing;
	public Image[] Drums;
	public Sprite GoldDrum;
	public Sprite SilverDrum;
	public Image Play;
	public Sprite PlayGold;
	public Sprite PlaySilver;
	public Image OuterRing;
	public Sprite OuterGoldRing;
	public Sprite OuterSilverRing;
	public SimpleAnimationComponent Anim;
	public WheelLamp[] Lamps;
	
	public Action<int> RotationEndedEvent;
	
	private float _T1 = 0.0f;
	private float _Path1 = 0.0f;
	/// <summary>
	/// The speed-up rate in degrees per second squared; the angle decreases while spinning.
	/// </summary>
	private float Acceleration = 1000.0f;
	private float _T2 = 0.0f;
	private float _Path2 = 0.0f;
	private bool _Rotate = false;
	private float _Angle = 0.0f;
	private float _Angle0 = 0.0f;
	private float _Timer = 0.0f;
	private float _Deacceleation = 0.0f;
	private float _MaxSpeed = 0.0f;

	
	public void SetupGold()
	{
		for (int i = 0; i < Rings.Length; ++i)
		{
			Rings[i].sprite = GoldRing;
		}
		
		for (int i = 0; i < Drums.Length; ++i)
		{
			Drums[i].sprite = GoldDrum;
		}
		
		Play.sprite = PlayGold;
		OuterRing.sprite = OuterGoldRing;
	}
	
	public void SetupSilver()
	{
		for (int i = 0; i < Rings.Length; ++i)
		{
			Rings[i].sprite = SilverRing;
		}
		
		for (int i = 0; i < Drums.Length; ++i)
		{
			Drums[i].sprite = SilverDrum;
		}
		
		Play.sprite = PlaySilver;
		OuterRing.sprite = OuterSilverRing;
	}


    private void Start()
	{
		// 18 is half a sector, matching the half-sector added to each stop target in Rotate.
		_Angle = 18.0f;
		
		for (int i = 0; i < Rotors.Length; ++i)
		{
			Rotors[i].localEulerAngles = new Vector3(0.0f, 0.0f, _Angle);
		}
		
		for (int i = 0; i < Lamps.Length; ++i)
		{
			Lamps[i].Setup(i * 36.0f, 332.0f);
		}
		
		SetupLampsAnim();
    }
	
	public void SetupLampsAnim()
	{
		StartCoroutine(LampStartAnim());
	}
	
	IEnumerator LampStartAnim()
	{
		for (int i = 0; i < Lamps.Length; ++i)
		{
			if (i % 2 == 0)
			{
				Lamps[i].Anim.Anim.Play();
			}
		}
		
		yield return new WaitForSeconds(0.5f);
		
		for (int i = 0; i < Lamps.Length; ++i)
		{
			if (i % 2 == 1)
			{
				Lamps[i].Anim.Anim.Play();
			}
		}
	}
	
	public void Rotate()
	{
		_Rotate = true;
		_Timer = 0.0f;
		_Angle %= 360.0f;
		_Angle0 = _Angle;
		_MaxSpeed = UnityEngine.Random.Range(350.0f, 420.0f);
		_Deacceleation = -UnityEngine.Random.Range(35.0f, 43.0f);
		
		// Example: a peak speed of 400 gives T1 = 0.4 s and Path1 = 80 degrees; a deceleration of
		// 40 gives T2 = 10 s and Path2 = 2000 degrees.
		_T1 = _MaxSpeed / Acceleration;
		_Path1 = 0.5f * Acceleration * _T1 * _T1;
		
		_T2 = _MaxSpeed / -_Deacceleation;
		_Path2 = -0.5f * _Deacceleation * _T2 * _T2;
		
		float final = _Angle - _Path1 - _Path2;
		// Example from angle 18: final = -2062, which wraps to 98, so the residue is 26 and final
		// becomes -2088, a multiple of 36.
		float residue = (final % 360.0f + 360.0f) % 36.0f; // disparity from start of the delimeter
		final -= residue;
		final += UnityEngine.Random.Range(-12.0f, 4.0f);
		// Adding 18 moves the stop half a sector past that boundary, plus the random offset. T2 is
		// kept, so the deceleration is recomputed to cover the new Path2: 2044 degrees gives
		// -40.88.
		_Path2 = _Angle - _Path1 - final + 18.0f;
		_Deacceleation = -2.0f * _Path2 / (_T2 * _T2);
	}
	
	void Update()
    {
		if (!_Rotate)
		{
			return;
		}
		
		_Timer += Time.deltaTime;
		if (_Timer <= _T1)
		{
			_Angle = _Angle0 - 0.5f * Acceleration * _Timer * _Timer;	
		}
		else if (_Timer > _T1 && _Timer < _T1 + _T2)
		{
			// t2 is the time still left, so the angle reaches the stop value with zero speed.
			float t2 = _T2 + _T1 - _Timer;
			_Angle = _Angle0 - _Path1 - _Path2 - 0.5f * _Deacceleation * t2 * t2;
		}
		else
		{
			_Rotate = false;
			_Angle = _Angle0 - _Path1 - _Path2;
			
			if (RotationEndedEvent != null)
			{
				// C#'s % keeps the sign, so adding 360 turns a stop of -2106 (-306 after %) into
				// 54; floor(54/36) + 1 gives sector 2.
				_Angle %= 360.0f;
				_Angle += 360.0f;
				
				int sector = Mathf.FloorToInt(_Angle / 36) + 1;
				// Wraps index 10 back to 0 so sector stays in 0..9.
				if (sector >= 10)
				{
					sector -= 10;
				}
				
				RotationEndedEvent(sector);
			}
		}
		
		for (int i = 0; i < Rotors.Length; ++i)
		{
			Rotors[i].localEulerAngles = new Vector3(0.0f, 0.0f, _Angle);
		}
		
		for (int i = 0; i < Delimeters.Length; ++i)
		{
			Delimeters[i].localEulerAngles = new Vector3(0.0f, 0.0f, -_Angle);
		}
    }
}
