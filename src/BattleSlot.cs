/*
 * Exposes a single child object reference on a slot for the Inspector to assign.
 */
using UnityEngine;


public class BattleSlot : MonoBehaviour
{
    public GameObject childObj;
}
