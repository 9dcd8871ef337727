/*
 * Separates localization into Metagame, value zero, and Tutorial, value one.
 */
using UnityEngine;

public enum LocalizationType
{
    Metagame,
    Tutorial
}
