/*
 * Serializable value holding a position, left and right tangents, and a Smooth flag.
 */
using UnityEngine;

[System.Serializable]
public struct ControlPoint2D
{
	public Vector2 Position;
	public Vector2 LeftTangent;
	public Vector2 RightTangent;
	public bool Smooth;
}
