/*
 * Picks the active or inactive color for the assigned Image from a boolean.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex
{
public class ToggleColor : MonoBehaviour
{
	[SerializeField]
	private Color _active;
	[SerializeField]
	private Color _inactive;
	[SerializeField]
	private Image _image ;

	public void SetColor(bool active)
	{
		_image.color = active ? _active : _inactive;
	}
}
}
