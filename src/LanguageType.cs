/*
 * Lists languages numbered from zero; Count, eight, equals the number of languages.
 */
using UnityEngine;

public enum LanguageType
{
    En,
    Ru,
    Fr,
    Jp,
    PtBr,
    Ko,
    EsEu,
    De,
    Count
}
