/*
 * Serializable pairing of a string ID with an integer value.
 */
using System;

[Serializable]
public class StringIntPair
{
    public string ID;
    public int Value;

    public StringIntPair()
    {

    }

    public StringIntPair(string id, int value)
    {
        ID = id;
        Value = value;
    }
}
