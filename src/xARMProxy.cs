/*
 * Empty component carrying the ExecuteInEditMode attribute and no members.
 */
using UnityEngine;

[ExecuteInEditMode]
public class xARMProxy : MonoBehaviour {
}
