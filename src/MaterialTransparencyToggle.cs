/*
 * Wraps the material of the first renderer found in this object or its children, exposing its
 * colour and a stored alpha.
 */
using JetBrains.Annotations;
using UnityEngine;

public class MaterialTransparencyToggle : MonoBehaviour
{
	private const string ColorKey = "_Color";

	private Material _material;
	private float    _alpha;

	[UsedImplicitly]
	public Color Color
	{
		get => _material.GetColor(ColorKey);
		set
		{
			_alpha = value.a;
			_material.SetColor(ColorKey, value);
			Apply();
		}
	}

	[UsedImplicitly]
	public float Alpha
	{
		get => _alpha;
		set
		{
			_alpha = value;
			Apply();
		}
	}

	private void Awake()
	{
		// Renderer.material gives this object its own material instance, so colour changes do not
		// reach the shared asset.
		_material = GetComponentInChildren<Renderer>()
		   .material;

		Alpha = 1;
	}

	private void Apply()
	{
	}
}
