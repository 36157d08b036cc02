using CaldaNex;
using UnityEngine;

namespace CaldaNex
{
/// <summary>
/// Caches the ArenaSpot on the same object at start.
/// </summary>
public class ArenaSwitchState : MonoBehaviour
{
    private ArenaSpot arenaSpot;
    // Start is called before the first frame update
    void Start()
    {
        arenaSpot = GetComponent<ArenaSpot>();
    }
}
}
