/*
 * Serializable value holding a 3D position, left and right tangents, and a Smooth flag.
 */
using UnityEngine;

[System.Serializable]
public struct ControlPoint3D
{
	public Vector3 Position;
	public Vector3 LeftTangent;
	public Vector3 RightTangent;
	public bool Smooth;
}
