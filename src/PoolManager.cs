/*
 * Keeps one list of spawned objects per prefab index and reuses inactive objects before creating
 * new ones. Awake sizes the lists from prefabs, so GetObject works only after Awake and with an
 * index inside prefabs.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public GameObject[] prefabs;

    List<GameObject>[] pools;
    void Awake()
    {
        pools = new List<GameObject>[prefabs.Length];
        for (int i = 0; i < pools.Length; i++)
        {
            pools[i] = new List<GameObject>();
        }
    }

    /// <summary>
    /// Returns the first inactive object in that list after activating it, or else instantiates the
    /// prefab as a child and stores it. An object becomes reusable only once something deactivates
    /// it.
    /// </summary>
    public GameObject GetObject(int i)
    {
        GameObject select = null;

        foreach (GameObject item in pools[i])
        {
            if (!item.activeSelf)
            {
                select = item;
                select.SetActive(true);
                break;
            }
        }

        if (select == null)
        {
            select = Instantiate(prefabs[i], transform);
            pools[i].Add(select);
        }

        return select;
    }
}
