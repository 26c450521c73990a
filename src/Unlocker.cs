/*
 * Hides this object on load when the saved PlayerPrefs key "Unlock" is 1.
 */
using UnityEngine;

public class Unlocker : MonoBehaviour
{
    void Awake()
    {
        if (PlayerPrefs.GetInt("Unlock") == 1)
        {
            gameObject.SetActive(false);
        }
    }
}
