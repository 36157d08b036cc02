/*
 * Deactivates the GameObject if it is active in the hierarchy, and otherwise activates it.
 */
using UnityEngine;

namespace CaldaNex
{
public class ToggleGameObject : MonoBehaviour
{
	public void ToggleActive()
	{
		gameObject.SetActive(!gameObject.activeInHierarchy);
	}
}
}
