/*
 * Sets the Image's overrideSprite to the active or inactive sprite by a boolean, leaving its base
 * sprite untouched.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex
{
public class ToggleGraphic : MonoBehaviour
{
	[SerializeField]
	private Sprite _active;
	[SerializeField]
	private Sprite _inactive;
	[SerializeField]
	private Image _image;

	public void SetGraphic(bool active)
	{
		_image.overrideSprite = active ? _active : _inactive;
	}
}
}
