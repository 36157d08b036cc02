/*
 * Displays one mission task as a card: its icon, type and title, a progress fraction and slider,
 * its rewards, and collect and register buttons. Zenject calls Construct, which stores the
 * services, passes the optional injected task to SetTask and wires the collect button. SetTask
 * either blanks the card for a null task or fetches the task's dossier, rebuilds the rewards and
 * then fills every widget from the dossier and the task. The dossier must be fetched before
 * PopulateData runs, because PopulateData reads all of its display text from it. The OnClick
 * setter and ChangeBorder let the owning list react to clicks and show which card is selected.
 */
using System.Linq;
using CaldaNex;
using CaldaNex.Data.Common;
using CaldaNex.Data.Missions;
using CaldaNex.Interfaces;
using CaldaNex.UI.Button;
using CaldaNex.UI.GamesparksUIUpdates.Player;
using I2.Loc;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class EventCard : MonoBehaviour
{
    #region Config

    private IGameItemController _gameItemController;
    private IMissionController _missionController;
    private IAssetController _assetController;
    [SerializeField] [TabGroup("References")] private Image _eventIcon;
    [SerializeField] [TabGroup("References")] private Localize _typeLabel;
    [SerializeField] [TabGroup("References")] private Localize _sublineLabel;
    [SerializeField] [TabGroup("References")] private Localize _descriptionLabel;
    [SerializeField] [TabGroup("References")] private Localize _shortDescriptionLabel;
    [SerializeField] [TabGroup("References")] private TextMeshProUGUI _progressLabel;
    [SerializeField] [TabGroup("References")] private RectTransform _rewardsRectTransform;
    [SerializeField] [TabGroup("References")] private Slider _progressSlider;
    [SerializeField] [TabGroup("References")] private Button _collectButton;
    [SerializeField] [TabGroup("References")] private Button _button;
    [SerializeField] [TabGroup("References")] private Button _registerButton;
    [SerializeField] [TabGroup("References")] private Localize _collectLabel;
    [SerializeField] [TabGroup("References")] private Image _borderImage;
    [SerializeField] [TabGroup("References")] private Image _headerBackground;
    [SerializeField] [TabGroup("References")] private Material _selectedColor;
    [SerializeField] [TabGroup("References")] private Material _defaultColor;
    private SalaryReward.Factory _rewardFactory;

    /// <summary>
    /// Zenject factory that builds a card for a Task; the Task reaches Construct as its optional
    /// first argument.
    /// </summary>
    public class Factory : PlaceholderFactory<Task, EventCard>
    {
    }
    public Task Task { get; private set; }
    /// <summary>
    /// Fetched in SetTask for each non-null task and read throughout PopulateData.
    /// </summary>
    private MissionDossier Dossier { get; set; }

    /// <summary>
    /// Assigning replaces every listener on _button with one that reads Task when the click
    /// happens, so a later SetTask changes what is passed without re-assigning the handler. A null
    /// value gives a listener that does nothing.
    /// </summary>
    public UnityAction<Task> OnClick
    {
        set
        {
            _button?.onClick.RemoveAllListeners();
            _button?.onClick.AddListener(() => { value?.Invoke(Task); });
        }
    }
    private SignalBus _signalBus;
    private IAccountManagementController _accountManagementController;
    private Register.Factory _registerFactory;

    /// <summary>
    /// The task may be null, which leaves the card blank. The services are stored before SetTask
    /// because SetTask uses _missionController and _rewardFactory.
    /// </summary>
    [UsedImplicitly]
    [Inject]
    public void Construct([InjectOptional] Task task,
        SignalBus signalBus,
        IGameItemController gameItemController,
        IAssetController assetController,
        SalaryReward.Factory rewardFactory,
        IMissionController missionController,
        IAccountManagementController accountManagementController,
        Register.Factory registerFactory
    )
    {
        _signalBus = signalBus;
        _assetController = assetController;
        _missionController = missionController;
        _gameItemController = gameItemController;
        _rewardFactory = rewardFactory;
        _accountManagementController = accountManagementController;
        _registerFactory = registerFactory;
        SetTask(task);
        if (_collectButton)
        {
            // Added once here rather than in SetTask, so setting a new task does not stack collect
            // listeners; CollectReward reads Task at click time.
            _collectButton.onClick.AddListener(CollectReward);
        }
    }

    #endregion

    #region Public

    public void SetTask(Task task)
    {
        Task = task;
        if (task == null)
        {
            Empty();
            return;
        }

        // Must run before PopulateData, which reads the icon, type, title and descriptions from
        // Dossier.
        Dossier = _missionController.GetMissionDossier(task);
        PopulateRewards(task.Rewards);
        PopulateData(task);
    }

    public void OnRegisterButtonClicked() {
        // A null account, document or email makes the `== true` test false, so those cases count
        // as unverified and still open the registration prompt.
        if (_accountManagementController.Account?.PlayerDocument?.PlayerEmail?.IsVerified == true)
        {
            return;
        }

        _registerFactory.Create();
    }
    
    /// <summary>
    /// Binds the objective's requirement count into the label if the objective has one, and binds a
    /// game item for collect objectives (by category id) and for battle objectives that have a
    /// target item. A null objective leaves the label unchanged.
    /// </summary>
    private void FormatTextWithObjectiveValues(Localize text, Objective objective)
    {
        if (objective == null)
        {
            return;
        }

        if (objective.Requirement != null)
        {
            text.BindCount(objective.Requirement.Value);
        }

        if (objective is OnCollectItem onCollectItem)
        {
            text.BindGSItem(_gameItemController.GetItem(onCollectItem.TargetCategoryId));
        }

        if (objective is OnBattle battleObjective)
        {
            if (battleObjective.TargetItemId != null)
            {
                text.BindGSItem(_gameItemController.GetItem(battleObjective.TargetItemId.Value));
            }
        }
    }

    /// <summary>
    /// Blank state for a null task: transparent icon, labels set to the "EMPTY" term, no progress
    /// text, collect button hidden and slider shown at zero. The short description and the rewards
    /// are left as they were.
    /// </summary>
    private void Empty()
    {
        _eventIcon.color = Color.clear;
        _typeLabel.Term = "EMPTY";
        _sublineLabel.Term = "EMPTY";
        _progressLabel.text = string.Empty;
        if (_descriptionLabel)
        {
            _descriptionLabel.Term = "EMPTY";
        }

        var isCompleted = false;
        _collectButton.gameObject.SetActive(isCompleted);
        _progressSlider.gameObject.SetActive(!isCompleted);
        if (!isCompleted)
        {
            _progressSlider.value = 0;
        }
    }

    private void CollectReward()
    {
        _missionController.CollectTask(Task.TaskId);
    }

    private void PopulateData(Task task)
    {
        _eventIcon.color = Color.white;
        _eventIcon.overrideSprite = Dossier.Icon;
        _typeLabel.Term = Dossier.Type;
        _sublineLabel.Term = Dossier.Title;
        if (task.Objectives != null)
        {
            // Only the first objective is used, both for formatting the subline and for deciding
            // whether the register button is shown.
            FormatTextWithObjectiveValues(_sublineLabel, task.Objectives.FirstOrDefault());
            
            PopulateRegisterButton(task, task.Objectives.FirstOrDefault());
        }
        // A requirement below 1 is treated as 1 so the denominator is usable, and progress is
        // clamped into 0..requirement. For example, Requirement 0 with Progress 3 shows 1/1, and
        // Requirement 5 with Progress 7 shows 5/5.
        var safeRequirement = task.Requirement < 1 ? 1 : task.Requirement;
        var safeProgress = Mathf.Clamp(task.Progress, 0, safeRequirement);
        _progressLabel.text = ScriptLocalization.Parameter
            .Fraction
            .BindLocalizedValues("AMOUNT_NOMINATOR", safeProgress.ToString())
            .BindLocalizedValues("AMOUNT_DENOMINATOR", safeRequirement.ToString());
        if (_descriptionLabel)
        {
            _descriptionLabel.Term = Dossier.Description;
            
            if (task.Objectives != null)
            {
                FormatTextWithObjectiveValues(_descriptionLabel, task.Objectives.FirstOrDefault());
            }
        }

        if (_shortDescriptionLabel)
        {
            _shortDescriptionLabel.Term = Dossier.DescriptionShort;
        }

        // && binds tighter than ||, so a task is completed if it has positive progress that
        // reaches the requirement, or if it is flagged Complete. For example, Progress 0 with
        // Requirement 0 is not completed unless Complete is set, while Progress 5 with Requirement
        // 5 is completed.
        var isCompleted = task.Progress > 0 && task.Progress >= task.Requirement || task.Complete;
        _collectButton.gameObject.SetActive(isCompleted);
        // A collected task keeps the button visible but non-interactable; this is done only when a
        // ButtonMeta component is present.
        if (_collectButton.GetComponent<ButtonMeta>() != null)
        {
            _collectButton.GetComponent<ButtonMeta>().IsInteractable = !task.Collected;    
        }
        
        _collectLabel.Term = Dossier.Collected;
        _progressSlider.gameObject.SetActive(!isCompleted);
        if (!isCompleted)
        {
            // The requirement is floored at 1.0f, which makes the division floating-point; for
            // example, Progress 3 with Requirement 4 gives 0.75.
            _progressSlider.value = task.Progress / (task.Requirement < 1 ? 1.0f : task.Requirement);
        }
    }

    /// <summary>
    /// Shows the button only for a registration objective while the email is unverified and the
    /// task is neither complete nor collected; a missing button is skipped.
    /// </summary>
    private void PopulateRegisterButton([NotNull] Task task, [CanBeNull] Objective objective)
    {
        _registerButton?.gameObject
            .SetActive(!_accountManagementController.Account.PlayerDocument.PlayerEmail.IsVerified
                       && objective is OnRegistration 
                       && !task.Complete 
                       && !task.Collected);
    }

    private void PopulateRewards(Reward[] rewards)
    {
        // Clears the previous reward views first, so repeated SetTask calls do not pile up
        // rewards.
        _rewardsRectTransform.DestroyChildren();
        _rewardFactory.Create(rewards, _rewardsRectTransform, false);
    }

    /// <summary>
    /// Applies the selected or default material to the header and the border, skipping either image
    /// if it is unassigned.
    /// </summary>
    public void ChangeBorder(bool active)
    {
        if (_headerBackground)
        {
            _headerBackground.material = active ? _selectedColor : _defaultColor;
        }

        if (_borderImage)
        {
            _borderImage.material = active ? _selectedColor : _defaultColor;
        }
    }

    #endregion
}
