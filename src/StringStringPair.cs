/*
 * Serializable pairing of a string ID with a string value, settable by constructor.
 */
using System;

[Serializable]
public class StringStringPair
{
    public string ID;
    public string Value;

    public StringStringPair()
    {

    }

    public StringStringPair(string id, string value)
    {
        ID = id;
        Value = value;
    }
}
