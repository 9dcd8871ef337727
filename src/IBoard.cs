/*
 * Internal interface for objects whose text can be set and read back as a string.
 */
using TMPro;
using UnityEngine;

internal interface IBoard
{
    void SetText(string str);
    string GetText();
}
