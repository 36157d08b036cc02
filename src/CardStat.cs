/*
 * Fills one stat cell from injected data when Zenject creates it through Factory. Construct sets
 * the tooltip and icon from the stat identifier, and blanks the value and greys the icon when the
 * value is zero. It then styles and shows the delta label and stretches the cell to fill the given
 * RectTransform. Afterwards, the SetAs methods choose which single state marker is shown, and each
 * first hides all four markers.
 */
using CaldaNex.Assets.Scripts.Data;
using CaldaNex.Extensions.Foriero;
using CaldaNex.Interfaces;
using CaldaNex.UI.Tooltip;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CardStat : MonoBehaviour
{
	
	[SerializeField] private TooltipDisplayer _tooltipDisplayer;
	[SerializeField] private Image            Icon;
	[SerializeField] private TextMeshProUGUI  Value;
	[SerializeField] private Image GainArrow;
	[SerializeField] private Image LossArrow;

	[SerializeField] private Image _statAddedIcon;
	[SerializeField] private Image _statRemovedIcon;
	
	[SerializeField] private Material _iconEnabledMaterial;
	[SerializeField] private Material _iconDisabledMaterial;
	
	[SerializeField] private TextMeshProUGUI _deltaValueLabel;
	[SerializeField] private Material        _deltaValueLabelGainMaterial;
	[SerializeField] private Material        _deltaValueLabelLossMaterial;
	
	/// <summary>
	/// Zenject factory that takes a Data; the created CardStat receives it as the last parameter of
	/// Construct.
	/// </summary>
	public class Factory : PlaceholderFactory<Data, CardStat>
	{
	}

	public class Data
	{
		public string                       Identifier;
		public string                       Value;
		public string 					    DeltaValue;
		public StatComparer.ComparisonResult Result;
		public RectTransform                RectTransform;

		public Data(string identifier, string value, StatComparer.ComparisonResult result, string deltaValue, RectTransform rectTransform)
		{
			Identifier    = identifier;
			Value         = value;
			DeltaValue    = deltaValue;
			Result        = result;
			RectTransform = rectTransform;
		}
	}

	[Inject]
	public void Construct(IGameItemController gameItemController, IStatController statController,
		IAssetController assetController, Data data)
	{
		_tooltipDisplayer.Message   = statController.GetStatTooltip(data.Identifier);
		Icon.sprite     = assetController.GetStatIcon(data.Identifier);
		Value.text = string.Format(ScriptLocalization.Parameter.balanceFormat, data.Value);

		DisableAllIcons();

		// A value counts as zero when stripping trailing spaces and percent signs leaves exactly
		// "0". For example, "0 %" hides the text and disables the icon, while "0.0" or "-0" stays
		// visible.
		Value.text = data.Value.TrimEnd(new[] { ' ', '%' }) == "0" ? string.Empty : data.Value;
		Icon.material = data.Value.TrimEnd(new[] { ' ', '%' }) == "0" ? _iconDisabledMaterial : _iconEnabledMaterial;

		if (string.IsNullOrEmpty(data.DeltaValue))
		{
			_deltaValueLabel.gameObject.SetActive(false);
		}
		else
		{
			// LessThan gets the gain material and GreaterThan the loss material; any other result
			// keeps whatever material the label already had.
			if (data.Result == StatComparer.ComparisonResult.LessThan)
			{
				_deltaValueLabel.fontMaterial = _deltaValueLabelGainMaterial;
			}
			else if (data.Result == StatComparer.ComparisonResult.GreaterThan)
			{
				_deltaValueLabel.fontMaterial = _deltaValueLabelLossMaterial;
			}

			_deltaValueLabel.gameObject.SetActive(true);

			_deltaValueLabel.text = string.Format(ScriptLocalization.Parameter.balanceFormat, data.DeltaValue);
			// Uses the same zero rule as the value, so a delta of "0%" leaves the label active but
			// empty.
			_deltaValueLabel.text = data.DeltaValue.TrimEnd(new[] { ' ', '%' }) == "0" ? string.Empty : data.DeltaValue;
		}

		transform.SetParent(data.RectTransform);

		RectTransform rect = transform as RectTransform;
		// Anchors from 0 to 1 with zero offsets make the cell fill its new parent exactly.
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		rect.offsetMin = Vector2.zero;
		rect.offsetMax = Vector2.zero;

		rect.SetDefaultScale();
	}

	public void SetAsGain()
	{
		DisableAllIcons();

		GainArrow.gameObject.SetActive(true);
	}

	public void SetAsLoss()
	{
		DisableAllIcons();

		LossArrow.gameObject.SetActive(true);
	}

	public void SetAsAdded()
	{
		DisableAllIcons();

		_statAddedIcon.gameObject.SetActive(true);
	}

	public void SetAsRemoved()
	{
		DisableAllIcons();

		_statRemovedIcon.gameObject.SetActive(true);
	}

	public void SetAsEqual()
	{
		DisableAllIcons();
	}

	/// <summary>
	/// Hides the gain, loss, added and removed markers; SetAsEqual shows nothing beyond this.
	/// </summary>
	private void DisableAllIcons()
	{
		GainArrow.gameObject.SetActive(false);
		LossArrow.gameObject.SetActive(false);
		_statAddedIcon.gameObject.SetActive(false);
		_statRemovedIcon.gameObject.SetActive(false);
	}
}
