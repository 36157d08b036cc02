/*
 * Builds one priced option in the salary freeze list. On injection it parents itself under the
 * given container and creates reward icons for the segment's credits, sparks and any items. It
 * labels the duration in weeks, days or hours, and prices the option in sparks as the segment's
 * per-clip freeze cost times the number of clips that fit in those hours. The clip count is kept
 * so that Buy passes the same segment and count to the salary controller's Lock. The button is
 * disabled while the controller reports frozen rewards.
 */
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

using CaldaNex;
using CaldaNex.Data.Salary;
using CaldaNex.Interfaces;
using MovementEffects;

public class FreezeSalaryItem : MonoBehaviour
{
    public class Factory : PlaceholderFactory<Clipsegment, int, RectTransform, FreezeSalaryItem>
    {
    }

    ISalaryController _salaryController;
    Clipsegment _segment;
    int _clips;


    [SerializeField]
    Localize _timeLengthLabel;

    [SerializeField]
    TextMeshProUGUI _priceLabel;

    [SerializeField]
    Image _priceCurrency;

    [SerializeField]
    RectTransform _rewardContent;

    [SerializeField]
    Button _button;

    [Inject]
    public void Construct(ISalaryController salaryController, SalaryReward.Factory rewardFactory, Clipsegment segment, RectTransform parent, int hours, IAssetController assetController, IGameItemController gameItemController)
    {
        transform.SetParent(parent);
        this.transform.localScale = Vector3.one;

        _segment = segment;
        _salaryController = salaryController;

        rewardFactory.Create(assetController.GetCurrencyIcon(Currencies.Credits), segment.credits, null, _rewardContent);
        rewardFactory.Create(assetController.GetCurrencyIcon(Currencies.Sparks), segment.sparks, null, _rewardContent);

        float clipsPerHour = 0f;

        // clipDuration is treated as seconds per clip, so a 600-second clip gives 3600 / 600 = 6
        // clips per hour.
        clipsPerHour = 60f * 60f / _salaryController.SalaryDetails.clipDuration; // hours /   timePerclip ; hour = 60*60

        // Set up the time lock panel
        int Weeks = (hours / 24) / 7;
        // Integer division picks the label: 168 hours gives 1 week, 72 gives 0 weeks and 3 days,
        // and 6 gives 0 and 0, so it falls through to the hours term.
        int Days = (hours / 24) % 7;

        if (Weeks > 0)
        {
            _timeLengthLabel.Term = "Interface/SalaryItem/durationWeeks";
            _timeLengthLabel.BindCount(Weeks);
        }
        else if (Days > 0)
        {
            _timeLengthLabel.Term = "Interface/SalaryItem/durationDays";
            _timeLengthLabel.BindCount(Days);
        }
        else
        {
            _timeLengthLabel.Term = "Interface/SalaryItem/durationHours";
            _timeLengthLabel.BindCount(hours);
        }

        // The cast truncates; with 6 clips per hour, 6 hours gives 36 clips, and a freezeCost of 2
        // then prices the option at 72.
        _clips = (int)(hours * clipsPerHour);
        int lockCost = segment.freezeCost * _clips;

        this._priceLabel.text = string.Format("{0}", lockCost);
        this._priceCurrency.overrideSprite = assetController.GetCurrencyIcon(Currencies.Sparks);

        // REWARDS
        if (segment.ItemsData != null)
        {
            foreach (var reward in segment.ItemsData)
            {
                rewardFactory.Create(assetController.GetItemIcon(reward.Id), reward.Count ?? 1, null, this._rewardContent);
            }
        }

        // The option stays buyable when there are no rewards details or when they are not frozen.
        _button.interactable = salaryController.RewardsDetails == null || (salaryController.RewardsDetails != null && !salaryController.RewardsDetails.IsFrozen);
    }

    public void Buy()
    {
        // Uses the segment and clip count stored by Construct, so it must run after injection.
        _salaryController.Lock(_segment, _clips);
    }
}
