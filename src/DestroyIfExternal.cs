/*
 * Destroys its own GameObject as soon as it wakes, with no condition checked.
 */
using UnityEngine;

public class DestroyIfExternal : MonoBehaviour
{
    private void Awake()
    {
        Destroy(gameObject);
    }
}
