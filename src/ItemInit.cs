/*
 * Refreshes every Item button below this object by calling ChangeIcon on each.
 */
using UnityEngine;

public class ItemInit : MonoBehaviour
{
    public void InitItemIcon()
    {
        Item[] items = GetComponentsInChildren<Item>();
        foreach (var item in items)
        {
            item.ChangeIcon();
        }
    }
}
