/*
 * Renders one challenge as a card, either a compact card with a countdown or a full card with
 * description, stage texts, rewards and collect and accept buttons. Zenject calls Construct with
 * an optional Challenge, which goes to SetTask. SetTask resolves a ChallengeDossier through the
 * mission controller for display texts and icon, rebuilds the reward widgets, then toggles labels,
 * timer and buttons from the challenge's completion, collection and date flags. A null challenge
 * switches the card to a placeholder state. ChangeBorder swaps header and subline materials to
 * mark selection, and OnClick reports the card's current Challenge back to its owner.
 */
using CaldaNex.Data.Common;
using CaldaNex.Data.Missions;
using CaldaNex.Interfaces;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Challenges
{
    public class ChallengeCard : MonoBehaviour
    {
        #region Privates

        private IGameItemController _gameItemController;
        private IMissionController _missionController;
        private IAssetController _assetController;
        
        #endregion
        
        /// <summary>
        /// Fields in the Small Card or Full Card groups may be left unassigned on one card variant,
        /// so the code null-checks most of them before use.
        /// </summary>
        [SerializeField][TabGroup("References")] private Image _eventIcon;
        [SerializeField][TabGroup("References")] private Localize _typeLabel;
        [SerializeField][TabGroup("References")] private Localize _sublineLabel;
        [SerializeField][TabGroup("Small Card")] private Localize _sublineActiveLabel;
        [SerializeField][TabGroup("Full Card")] private Localize _descriptionLabel;
        [SerializeField][TabGroup("Small Card")] private Localize _shortDescriptionLabel;
        [SerializeField][TabGroup("Full Card")] private Localize _stageHeaderLabel;
        [SerializeField][TabGroup("Full Card")] private Localize _stageSublineLabel;
        [SerializeField][TabGroup("Full Card")] private Localize _stageReqLabel;
        [SerializeField][TabGroup("Full Card")] private RectTransform _rewardsRectTransform;
        [SerializeField][TabGroup("Full Card")] private Button _collectButton;
        [SerializeField][TabGroup("Full Card")] private Button _acceptChallengeButton;
        [SerializeField][TabGroup("Small Card")] private Button _button;
        [SerializeField][TabGroup("Full Card")] private Localize _collectLabel;

        /// <summary>
        /// The four materials are swapped by ChangeBorder: header background and subline font
        /// colors for selected versus default state.
        /// </summary>
        [SerializeField][TabGroup("References")] private Image _headerBackground;
        [SerializeField][TabGroup("References")] private Material _selectedColor;
        [SerializeField][TabGroup("References")] private Material _defaultColor;
        [SerializeField][TabGroup("References")] private Material _selectedSublineFontColor;
        [SerializeField][TabGroup("References")] private Material _defaultSublineFontColor;

        private SalaryReward.Factory _rewardFactory;
        
        /// <summary>
        /// Write-only: clearing existing listeners first keeps repeated assignments from stacking
        /// handlers. The lambda reads Challenge at click time, so it passes whatever SetTask stored
        /// last, not the challenge present when the handler was set.
        /// </summary>
        public UnityAction<Challenge> OnClick
        {
            set
            {
                _button?.onClick.RemoveAllListeners();
                _button?.onClick.AddListener(() => value?.Invoke(Challenge));
            }
        }

        /// <summary>
        /// The Challenge is optional, so an instance created without one receives null and shows
        /// the empty state.
        /// </summary>
        [Inject]
        public void Construct(
            [InjectOptional] Challenge challenge,
            IGameItemController gameItemController,
            IAssetController assetController,
            SalaryReward.Factory rewardFactory,
            IMissionController missionController 
        )
        {
            // The controllers must be stored before SetTask, which calls
            // _missionController.GetChallengeDossier.
            _assetController = assetController;
            _missionController = missionController;
            _gameItemController = gameItemController;
            _rewardFactory = rewardFactory;
            SetTask(challenge);

            if (_collectButton) _collectButton.onClick.AddListener(CollectReward);
            
            // Starts every card in the unselected look; the owning view highlights a card later.
            ChangeBorder(false);
        }
        
        public Challenge Challenge { get; private set; }

        private ChallengeDossier Dossier { get; set; }

        /// <summary>
        /// Stores the challenge first, so Challenge is null after a null call and click handlers
        /// then report null.
        /// </summary>
        public void SetTask(Challenge challenge)
        {
            Challenge = challenge;

            if (challenge == null)
            {
                Empty();
                return;
            }

            // The dossier is cached in Dossier because PopulateData reads all its texts and icon
            // from it rather than from the challenge.
            Dossier = _missionController.GetChallengeDossier(challenge);
            PopulateRewards(challenge.rewards);
            PopulateData(challenge);
        }
        
        /// <summary>
        /// Placeholder state: the icon is made transparent instead of hidden, and the plain subline
        /// is forced visible while the active subline and timer are hidden.
        /// </summary>
        private void Empty()
        {
            _eventIcon.color = Color.clear;
            _typeLabel.Term = "EMPTY";
            _sublineLabel.Term = "EMPTY";
            _sublineLabel.gameObject.SetActive(true);
            if (_sublineActiveLabel) _sublineActiveLabel.gameObject.SetActive(false);
            if (_timer) _timer.gameObject.SetActive(false);
            if (_descriptionLabel) _descriptionLabel.Term = "EMPTY";
            if (_rewardsRectTransform) _rewardsRectTransform.DestroyChildren();
            
            _collectButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only a completed, not yet collected challenge is sent to the mission controller; any
        /// other click on the collect button does nothing.
        /// </summary>
        private void CollectReward()
        {
            if (!Challenge.isComplete)
                return;
            
            if (Challenge.isCollected)
                return;

            _missionController.CollectChallengeReward(Challenge.challengeId);
        }

        [SerializeField] [TabGroup("Small Card")] private TextMeshProTimer _timer;

        private void PopulateData(Challenge challenge, bool compact = false)
        {
            // A null isCurrentDate counts as not current, which disables the accept button below.
            var isCurrentDate = challenge.isCurrentDate ?? false;
            if (_timer != null)
            {
                // Three cases for cards with a timer: a pending reset shows the countdown, which
                // stays hidden once complete; a completed challenge without reset time shows only
                // the Collect or Collected label; otherwise the plain subline shows and the timer
                // is hidden.
                if (challenge.secondsUntilReset != null)
                {
                    _sublineLabel.gameObject.SetActive(false);
                    if (_sublineActiveLabel)
                    {
                        _sublineActiveLabel.gameObject.SetActive(true);
                        if(challenge.isComplete)
                            _sublineActiveLabel.Term = challenge.isCollected? "Common/Button/Collected" : "Common/Button/Collect";
                    }
                    
                    _timer.gameObject.SetActive(!challenge.isComplete);
                    // The nullable seconds are cast to float for the timer, for example 3600
                    // seconds until reset gives 3600f.
                    _timer.SetTimer((float)challenge.secondsUntilReset);
                }
                else if (challenge.isComplete)
                {
                    _sublineLabel.gameObject.SetActive(false);
                    if (_sublineActiveLabel)
                    {
                        _sublineActiveLabel.gameObject.SetActive(true);
                        if(challenge.isComplete)
                            _sublineActiveLabel.Term = challenge.isCollected? "Common/Button/Collected" : "Common/Button/Collect";
                    }
                    
                    _timer.gameObject.SetActive(false);
                }
                else
                {
                    _sublineLabel.gameObject.SetActive(true);
                    _timer.gameObject.SetActive(false);
                    if (_sublineActiveLabel) _sublineActiveLabel.gameObject.SetActive(false);
                }
            }
            
            // Restores full opacity, because Empty sets the icon color to clear.
            _eventIcon.color = Color.white;
            _eventIcon.overrideSprite = Dossier.Icon;
            _typeLabel.Term = Dossier.Title;
            _sublineLabel.Term = Dossier.Subline;
            
            // Full cards show the description; a card without a description label instead
            // overwrites the subline just set with the dossier's Day term.
            if (_descriptionLabel)
            {
                _descriptionLabel.Term = Dossier.Description;
            }
            else
            {
                _sublineLabel.Term = Dossier.Day;
            }

            if (_shortDescriptionLabel)
            {
                _shortDescriptionLabel.Term = Dossier.DescriptionShort;
            }

            if (_acceptChallengeButton)
            {
                // The accept button is visible until the challenge completes but clickable only on
                // its current date.
                _acceptChallengeButton.gameObject.SetActive(!challenge.isComplete);
                _acceptChallengeButton.interactable = isCurrentDate;
            }

            if (_stageHeaderLabel) _stageHeaderLabel.Term = Dossier.StageHeadline;
            if (_stageSublineLabel) _stageSublineLabel.Term = Dossier.StageSubline;
            if (_stageReqLabel) _stageReqLabel.Term = Dossier.StageReqs;

            if (_collectButton)
            {
                // The collect button appears only for completed challenges, and its ButtonMeta,
                // when present, stops being interactable once the reward is collected.
                _collectButton.gameObject.SetActive(challenge.isComplete);
                if(_collectButton.GetComponent<UI.Button.ButtonMeta>() != null)
                    _collectButton.GetComponent<UI.Button.ButtonMeta>().IsInteractable = !challenge.isCollected;
            }
            if (_collectLabel) _collectLabel.Term = Dossier.Collected;
        }

        /// <summary>
        /// Existing reward widgets are destroyed first so that repeated SetTask calls do not
        /// accumulate children under the rewards container.
        /// </summary>
        private void PopulateRewards(Reward[] rewards)
        {
            _rewardsRectTransform.DestroyChildren();
            _rewardFactory.Create(rewards, _rewardsRectTransform, false);
        }

        /// <summary>
        /// Header material is swapped whenever a header image exists; font materials are skipped
        /// only when both subline materials are unassigned. The chosen material goes to the
        /// TextMeshPro components of the subline, timer and active subline labels.
        /// </summary>
        public void ChangeBorder(bool active)
        {
            if (_headerBackground) _headerBackground.material = active ? _selectedColor : _defaultColor;
            if (_defaultSublineFontColor == null && _selectedSublineFontColor == null)
                return;

            var material = active ? _selectedSublineFontColor : _defaultSublineFontColor;
            var tmpro = _sublineLabel.GetComponent<TMPro.TextMeshProUGUI>();
            if (tmpro != null)
                tmpro.fontMaterial = material;
            
            if (_timer)
            {
                tmpro = _timer.GetComponent<TMPro.TextMeshProUGUI>();
                if (tmpro != null)
                    tmpro.fontMaterial = material;
            }
            
            if (_sublineActiveLabel)
            {
                tmpro = _sublineActiveLabel.GetComponent<TMPro.TextMeshProUGUI>();
                if (tmpro != null)
                    tmpro.fontMaterial = material;
            }
        }

        /// <summary>
        /// The Challenge argument given to Create is passed into Construct.
        /// </summary>
        public class Factory : PlaceholderFactory<Challenge, ChallengeCard>
        {
        }
    }
}
