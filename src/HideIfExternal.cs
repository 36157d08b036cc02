/*
 * Deactivates its GameObject in Awake, with no condition checked.
 */
using UnityEngine;

public class HideIfExternal : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(false);
    }
}
