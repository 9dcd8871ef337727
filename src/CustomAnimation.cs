/*
 * Declares an empty class that has only a parameterless constructor and no state.
 */
using UnityEngine;

public class CustomAnimation
{
    public CustomAnimation()
	{
	}
}
