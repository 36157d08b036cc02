/*
 * Builds and updates one row of a salary tier list for a single Clipsegment. Zenject creates the
 * row through Factory and calls Construct. Construct parents the row and decides once whether the
 * character's rank falls inside the segment. It then fills in the range text, icon and localized
 * name, and spawns one SalaryReward per currency and per item. SetClipDetails later switches the
 * row between its lock-now, locked, collect and default looks through the private Show methods,
 * which share IsLocked and recolor the images in _dynamicColor.
 */
using System.IO;
using CaldaNex;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Salary;
using CaldaNex.Extensions.Foriero;
using CaldaNex.Interfaces;
using CaldaNex.View.Salary;
using I2.Loc;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SalaryRank : MonoBehaviour
{
    public class Factory : PlaceholderFactory<Clipsegment, RectTransform, SalaryRank>
    {
    }

    /// <summary>
    /// Rich-text color tag where {0} takes a hex color and {1} the text it wraps.
    /// </summary>
    private const string colorText = "<color=#{0}>{1}</color>";

    private SalaryReward.Factory _rewardFactory;

    public Clipsegment Clip { get; private set; }

    /// <summary>
    /// Set only in Construct from the character's rank at that moment; SetClipDetails never
    /// recomputes it, even when it is given a different rank.
    /// </summary>
    public bool isInPlayerRange { get; private set; }

    public bool IsLocked { get; private set; }

    private SignalBus _signalBus;

    private ILocalizationController _localizationController;

    private IAssetController _assetController;

    #region Injected References

    [SerializeField, TabGroup("Content")] private RectTransform _content;

    [SerializeField, TabGroup("Content")] private Image _rank;

    [SerializeField, TabGroup("Content")] private TMPro.TextMeshProUGUI _rankRange;

    [SerializeField, TabGroup("Content")] private TMPro.TextMeshProUGUI _rankName;

    [SerializeField, TabGroup("Content")] private Button _detailsButton;

    [SerializeField, TabGroup("Content")] private RectTransform _arrow;

    /// <summary>
    /// Images whose material the state methods overwrite to show the tier's status.
    /// </summary>
    [SerializeField, TabGroup("Status")] private Image[] _dynamicColor;

    [SerializeField, TabGroup("Status")] private Material _defaultColor;

    [SerializeField, TabGroup("Status")] private Material _lockedColor;

    [SerializeField, TabGroup("Status")] private Material _currentColor;

    [SerializeField, TabGroup("Status")] private Material _greenColor;

    [SerializeField, TabGroup("Locks")] private Button _lockNowButton;

    [SerializeField, TabGroup("Locks")] private Button _currentlyLocked;

    [SerializeField, TabGroup("Locks")] private Button _collectButton;

    [SerializeField, TabGroup("Locks")] private Localize _clipsRemaining;

    #endregion

    [Inject]
    public void Construct(SalaryReward.Factory rewardFactory, RectTransform parent, Clipsegment segment,
        ICharacterController characterController, IGameItemController gameItemController, IAssetController assetController,
        ISalaryController salaryController, SignalBus signalBus, ILocalizationController localizationController)
    {
        _localizationController = localizationController;
        _assetController = assetController;
        
        transform.SetParent(parent);
        transform.localScale = Vector3.one;

        _rewardFactory = rewardFactory;

        _signalBus = signalBus;

        Clip = segment;

        isInPlayerRange = Contains(characterController.Rank, segment);

        _dynamicColor.ForEach(i =>
        {
            i.material = isInPlayerRange ? _currentColor : _defaultColor;
        });

        // A single-rank segment shows one number: from 5 to 5 gives "5", while 5 to 9 gives "5-9".
        var s = segment.from == segment.to ? segment.from.ToString() : $"{segment.from}-{segment.to}";
        // The player's own tier gets its range wrapped in colorText, using the green material's
        // color as hex.
        _rankRange.text = isInPlayerRange ? string.Format(colorText, _greenColor.color.ToHex(), s)
                : s;
        _rank.overrideSprite = assetController.GetRank(segment.from);
        // The translation key is the segment index as text, so index 3 looks up "3".
        string name = _localizationController.GetTranslation($"{segment.index}",
             "Packages/SalaryRank");
        _rankName.text = name;

        // Passing a null total makes SalaryReward.Construct skip SetTotalAmount, so these entries
        // show only the amount.
        _rewardFactory.Create(assetController.GetCurrencyIcon(CaldaNex.Currencies.Credits), segment.credits, null, _content);
        _rewardFactory.Create(assetController.GetCurrencyIcon(CaldaNex.Currencies.Sparks), segment.sparks, null, _content);

        Clip.ItemsData?.ForEach(i =>
        {
            // An item with no count is shown as 1.
            _rewardFactory.Create(assetController.GetItemIcon(i.Id), i.Count ?? 1, null, _content);
        });

        // Only the player's own tier starts with an active freeze button; the others hide both.
        if (isInPlayerRange)
        {
            ShowLockNow(false);
        }
        else
        {
            ShowAsDefault();
            HideLock();
        }

        // Both freeze buttons open the same popup, and the signal carries this row's Clip.
        _lockNowButton.onClick.AddListener(() => _signalBus.Fire(new OpenSalaryFreezePopupSignal(Clip)));
        _currentlyLocked.onClick.AddListener(() => _signalBus.Fire(new OpenSalaryFreezePopupSignal(Clip)));
        _collectButton.onClick.AddListener(salaryController.ClaimSalary);
    }

    /// <summary>
    /// Chooses the row's look from a rank and a clip count. With clips above zero and the rank
    /// inside Clip, it shows collect when showCollect is set and otherwise the locked state with
    /// that count. With the rank outside Clip, it hides the lock buttons and resets non-player
    /// tiers to default. With zero or negative clips it restores the look Construct set up.
    /// </summary>
    public void SetClipDetails(long rank, int clipsAvailable = 0, bool showCollect = false)
    {
        if (clipsAvailable > 0)
        {
            if (Contains(rank, Clip))
            {
                if (showCollect)
                {
                    ShowAsCollect();
                }
                else
                {
                    ShowAsLocked(clipsAvailable);
                }
            }
            else
            {
                if (isInPlayerRange)
                {
                    HideLock();
                }
                else
                {
                    ShowAsDefault();
                    HideLock();
                }
            }
        }
        else
        {
            if (isInPlayerRange)
            {
                ShowLockNow(false);
            }
            else
            {
                ShowAsDefault();
                HideLock();
            }
        }
    }

    /// <summary>
    /// Only reached with clips above zero, so IsLocked becomes true here. The locked button is
    /// shown but not clickable, and the player's tier keeps the current-color material over the
    /// locked one.
    /// </summary>
    private void ShowAsLocked(int clips)
    {
        IsLocked = clips > 0;
        _clipsRemaining.BindCount(clips);

        _lockNowButton.gameObject.SetActive(false);
        _currentlyLocked.interactable = false;
        _currentlyLocked.gameObject.SetActive(true);

        _collectButton.gameObject.SetActive(false);

        _dynamicColor.ForEach(i =>
        {
            if (isInPlayerRange)
            {
                i.material = _currentColor;
                return;
            }

            i.material = IsLocked ? _lockedColor : _defaultColor;
        });
    }

    /// <summary>
    /// Shows only the collect button, which Construct wired to ClaimSalary, and marks the row
    /// locked; the player's tier keeps the current-color material.
    /// </summary>
    private void ShowAsCollect()
    {
        IsLocked = true;
        // The remaining-clips label is bound to 1 while collecting.
        _clipsRemaining.BindCount(1);

        _lockNowButton.gameObject.SetActive(false);
        _currentlyLocked.gameObject.SetActive(false);

        _collectButton.gameObject.SetActive(true);

        _dynamicColor.ForEach(i =>
        {
            if (isInPlayerRange)
            {
                i.material = _currentColor;
                return;
            }

            i.material = IsLocked ? _lockedColor : _defaultColor;
        });
    }

    /// <summary>
    /// Every caller in this class passes false and calls it only for the player's tier, so the
    /// button stays clickable and the current-color branch always applies.
    /// </summary>
    private void ShowLockNow(bool isFrozen)
    {
        _currentlyLocked.gameObject.SetActive(false);

        _lockNowButton.gameObject.SetActive(true);
        _lockNowButton.interactable = !isFrozen;

        _collectButton.gameObject.SetActive(false);

        _dynamicColor.ForEach(i =>
        {
            if (isInPlayerRange)
            {
                i.material = _currentColor;
                return;
            }

            i.material = isFrozen ? _lockedColor : _defaultColor;
        });
    }

    /// <summary>
    /// Resets the freeze buttons and the material but leaves the collect button's visibility as it
    /// was.
    /// </summary>
    private void ShowAsDefault()
    {
        _lockNowButton.gameObject.SetActive(false);
        _currentlyLocked.gameObject.SetActive(false);

        _dynamicColor.ForEach(i =>
        {
            i.material = _defaultColor;
        });
    }

    /// <summary>
    /// Public, and unlike the Show methods it leaves the materials and the collect button
    /// untouched.
    /// </summary>
    public void HideLock()
    {
        _currentlyLocked.gameObject.SetActive(false);
        _lockNowButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Both bounds are inclusive: rank 9 is inside 5-9 and rank 10 is not. A null rank is never
    /// inside any segment.
    /// </summary>
    public static bool Contains(long? rank, Clipsegment range)
    {
        if (rank == null)
            return false;

        return rank >= range.from && rank <= range.to;
    }
}
