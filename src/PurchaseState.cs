/*
 * Lists purchase outcomes from Purchased at zero through Rejected at three.
 */
using Facebook.Unity;
using UnityEngine;

public enum PurchaseState
{
    Purchased,
    Failed,
    Deferred,
    Rejected
}
