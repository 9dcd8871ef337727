/*
 * Serializable pair of public integers X and Y, default constructor only.
 */
using System;

[Serializable]
public class IntPair
{
    public int X;
    public int Y;

    public IntPair()
    {
        
    }
}
