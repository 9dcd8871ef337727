/*
 * A component whose Start is empty, so it adds no behaviour.
 */
using UnityEngine;

public class iOS_iPhoneX : MonoBehaviour
{
	private void Start()
	{
	}
}
