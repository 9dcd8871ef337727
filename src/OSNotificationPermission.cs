/*
 * Holds notification permission states: NotDetermined at zero, then Denied and Authorized.
 */
using UnityEngine;


public enum OSNotificationPermission
{
    NotDetermined = 0,
    Denied,
    Authorized
};
