/*
 * Displays one reward or cost entry: an icon, an amount, and optionally a balance with a cost
 * label. Zenject builds each entry through Factory, whose generated Create passes the sprite,
 * amount, optional total and parent into Construct. The extra Create overload turns a Reward array
 * into such entries, choosing icons by reward kind and, on request, using the character's current
 * balance as the total. Callers then adjust the entry through SetCount, SetTotalAmount, SetTooltip
 * and the color methods, and SetAsDeficit picks the label material from the deficiency flag.
 */
using CaldaNex;
using CaldaNex.UI.Tooltip;
using UnityEngine;
using UnityEngine.UI;
using CaldaNex.Data.Common;
using CaldaNex.Interfaces;
using I2.Loc;
using Zenject;

public class SalaryReward : MonoBehaviour
{
    public class Factory : PlaceholderFactory<Sprite, long, long?, RectTransform, SalaryReward>
    {
        private readonly IAssetController _assetController;
        private readonly ICharacterController _characterController;

        [Inject]
        public Factory(IAssetController assetController, ICharacterController characterController)
        {
            _assetController = assetController;
            _characterController = characterController;
        }

        /// <summary>
        /// A null array is logged and nothing is created. Currency rewards are matched by type name
        /// ignoring case, so "Credits" and "credits" both get the credits icon; other currency
        /// names and other reward kinds are skipped without a log.
        /// </summary>
        public void Create(Reward[] rewards, RectTransform parent, bool showTotalCurrency = false)
        {
            if (rewards == null)
            {
                Debug.LogError("reward was null");
                return;
            }

            foreach (var reward in rewards)
            {
                if (reward is CurrencyReward)
                {
                    var rewardCurrency = reward as CurrencyReward;

                    if (rewardCurrency.CurrencyType.Equals("credits", System.StringComparison.OrdinalIgnoreCase))
                    {
                        // With showTotalCurrency the current balance becomes the total, so the
                        // entry shows the balance with the reward amount as its cost.
                        Create(_assetController.GetCurrencyIcon(CaldaNex.Currencies.Credits), rewardCurrency.Amount,
                            showTotalCurrency ? _characterController.Balances.Credits : (long?) null, parent);
                    }
                    else if (rewardCurrency.CurrencyType.Equals("sparks", System.StringComparison.OrdinalIgnoreCase))
                    {
                        Create(_assetController.GetCurrencyIcon(CaldaNex.Currencies.Sparks), rewardCurrency.Amount,
                            showTotalCurrency ? _characterController.Balances.Sparks : (long?) null, parent);
                    }
                    else if (rewardCurrency.CurrencyType.Equals("xp", System.StringComparison.OrdinalIgnoreCase))
                    {
                        Create(_assetController.GetCurrencyIcon(CaldaNex.Currencies.XP), rewardCurrency.Amount,
                            showTotalCurrency ? _characterController.Balances.Experience : (long?) null, parent);
                    }
                }
                else if (reward is ItemReward)
                {
                    var rewardItem = reward as ItemReward;
                    // Item entries never get a total, whatever showTotalCurrency says.
                    Create(_assetController.GetItemIcon(rewardItem.Id), rewardItem.Count,
                        null, parent);
                }
            }
        }
    }

    [SerializeField] private Image _currencyImage;

    [SerializeField] private TMPro.TextMeshProUGUI _currencyAmountLabel;
    [SerializeField] private GameObject _currencySeparatorGameObject;
    [SerializeField] private TMPro.TextMeshProUGUI _costAmountLabel;

    [SerializeField] private TooltipDisplayer tooltipDisplayer;

    #region Material

    /// <summary>
    /// Less marks a deficit and more marks its absence; normal is set only by Construct, and gain
    /// only by SetGainColor.
    /// </summary>
    [SerializeField] private Material _currencyAmountLessMaterial;
    [SerializeField] private Material _currencyAmountNormalMaterial;
    [SerializeField] private Material _currencyAmountMoreMaterial;
    [SerializeField] private Material _currencyAmountGainMaterial;

    #endregion

    /// <summary>
    /// Mirrors the last value passed to SetAsDeficit.
    /// </summary>
    public bool PlayerIsDeficient;

    /// <summary>
    /// Use this when you want to add more to the reward since this is the current amount displayed, and the Set total only changes the cost label
    /// </summary>
    private long _currentAmount;

    [Inject]
    public void Construct(Sprite currency, long amount, long? totalAmount, RectTransform parent)
    {
        transform.SetParent(parent);
        transform.localScale = Vector3.one;

        _currencyImage.overrideSprite = currency;

        // The tooltip stays off until SetTooltip receives non-blank text.
        tooltipDisplayer.Disabled = true;

        SetCount(amount);

        // SetCount has just picked the non-deficient material, and this line replaces it with the
        // normal one, so an entry without a total uses the normal material. For example, amount
        // 100 with total 250 shows 250 beside a cost of 100, and SetTotalAmount then switches to
        // the non-deficient material because 250 is not below 100.
        _currencyAmountLabel.fontMaterial = _currencyAmountNormalMaterial;

        if (totalAmount != null)
            SetTotalAmount(amount, (long) totalAmount);
    }

    public void SetTooltip(string translation)
    {
        // Blank or whitespace-only text disables the tooltip, but it is still stored as the
        // message.
        tooltipDisplayer.Disabled = string.IsNullOrWhiteSpace(translation);
        tooltipDisplayer.Message = translation;
    }

    public void SetCount(long amount, bool isDeficient = false)
    {
        _currentAmount = amount;
        // The number format string comes from the localization terms rather than being fixed here.
        _currencyAmountLabel.text = amount.ToString(ScriptLocalization.Parameter.balanceFormat);
        SetAsDeficit(isDeficient);
    }

    /// <summary>
    /// The deficit flag compares the amount stored by the last SetCount against totalAmount, not
    /// against cost. For example, with a stored amount of 100 and a total of 50, the label is
    /// marked deficient.
    /// </summary>
    public void SetTotalAmount(long cost, long totalAmount)
    {
        _currencySeparatorGameObject.SetActive(true);
        _costAmountLabel.gameObject.SetActive(true);
        // The main label now shows the total in place of the amount SetCount wrote, while
        // _currentAmount keeps that amount for the deficit check.
        _currencyAmountLabel.text = totalAmount.ToString(ScriptLocalization.Parameter.balanceFormat);

        _costAmountLabel.text = cost.ToString(ScriptLocalization.Parameter.balanceFormat);

        SetAsDeficit(totalAmount < _currentAmount);
    }

    public void SetGainColor()
    {
        _currencyAmountLabel.fontMaterial = _currencyAmountGainMaterial;
    }

    public void UseBlueHue()
    {
        // The hue comes from a localization term converted by GetColorForString, not from a
        // material.
        Color color = ScriptLocalization.Assets_Color.Blue2.GetColorForString();
        _currencyImage.color = color;
    }

    public void SetAsDeficit(bool playerIsDeficient)
    {
        PlayerIsDeficient = playerIsDeficient;
        // False selects the more material, not the normal one.
        _currencyAmountLabel.fontMaterial = playerIsDeficient ? _currencyAmountLessMaterial : _currencyAmountMoreMaterial;
    }
}
