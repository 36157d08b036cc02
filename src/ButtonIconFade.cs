/*
 * Swaps the icon and label materials to match the interactable state of the Selectable on the same
 * object. Awake applies the starting state. Update polls every frame and reapplies the materials
 * only when interactable differs from the cached value.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Sirenix.Utilities;

/// <summary>
/// Change the material of assigned icon based on whether the button the script is attached to is active or not.
/// </summary>
[RequireComponent(typeof(Selectable))]
public class ButtonIconFade : MonoBehaviour
{
	private Selectable _button;

	[SerializeField][TabGroup("Icon")] private Image[] _icons;
	[SerializeField][TabGroup("Icon")] private Material _inactiveColor;
	[SerializeField][TabGroup("Icon")] private Material _activeColor;
	
	[SerializeField][TabGroup("Label")] private TextMeshProUGUI[] _buttonLabels;
	[SerializeField][TabGroup("Label")] private Material _inactiveTextMaterial;
	[SerializeField][TabGroup("Label")] private Material _activeTextMaterial;
	
	/// <summary>
	/// Last state that was applied; it is compared every frame so that materials are set only on a
	/// change.
	/// </summary>
	private bool _interactable;
	
	private void Awake()
	{
		_button = gameObject.GetComponent<Selectable>();
		_interactable = _button.interactable;
		
		_icons.ForEach(i => i.material = _interactable ? _activeColor : _inactiveColor);
		// Labels receive their material through fontSharedMaterial, so they share the assigned
		// asset.
		_buttonLabels.ForEach(b => b.fontSharedMaterial = _interactable ? _activeTextMaterial : _inactiveTextMaterial);
	}

	void Update()
	{
		if (_button.interactable != _interactable)
		{
			_interactable = _button.interactable;
			
			_icons.ForEach(i => i.material = _interactable ? _activeColor : _inactiveColor);
			_buttonLabels.ForEach(b => b.fontSharedMaterial = _interactable ? _activeTextMaterial : _inactiveTextMaterial);
		}
	}
}
