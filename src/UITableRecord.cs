/*
 * Holds the caption and page labels of one table row for other code to fill.
 */
using UnityEngine;

public class UITableRecord : MonoBehaviour
{
    public TMPro.TextMeshProUGUI Caption;

    public TMPro.TextMeshProUGUI Page;
}
