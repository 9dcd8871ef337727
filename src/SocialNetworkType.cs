/*
 * Names social network types with explicit values, None at zero, Facebook one, Google two.
 */
using Facebook.Unity;
using UnityEngine;

public enum SocialNetworkType
{
    None = 0,
    Facebook = 1,
    Google = 2
};
