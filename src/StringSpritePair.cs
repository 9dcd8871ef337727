/*
 * Serializable pair of a string ID and a sprite for lists set up in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class StringSpritePair
{
	public string ID;

	public Sprite Picture;
}
