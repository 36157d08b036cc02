/*
 * Assigns the active or inactive material as the TextMeshPro label's shared font material, chosen
 * by a boolean.
 */
using TMPro;
using UnityEngine;

namespace CaldaNex
{
public class ToggleFont : MonoBehaviour
{
	[SerializeField]
	private Material _active;
	[SerializeField]
	private Material _inactive;
	[SerializeField]
	private TextMeshProUGUI _label;

	public void SetMaterial(bool active)
	{
		_label.fontSharedMaterial = active ? _active : _inactive;
	}
}
}
