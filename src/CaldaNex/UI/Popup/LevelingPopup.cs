/*
 * Shows the level-up popup from a leveling payload: the new level number, a reward bar of credits
 * and sparks, and two optional sections of localized text for that level. Construct fills
 * everything at injection through OnPlayerLevel. Each text section is keyed by the level number,
 * and its container is shown only when its body term has a non-blank translation. Close clears the
 * reward bar, disposes the popup and then fires the Player_Leveled tutorial signal.
 */
using CaldaNex.Control;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Common;
using CaldaNex.Data.FTUE;
using CaldaNex.Interfaces;
using I2.Loc;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace CaldaNex.UI.Popup
{
    public class LevelingPopup : BasePopup
    {
        public class Factory : PlaceholderFactory<Signal, LevelingPopup>
        {
        }
        
        public class Signal
        {
            /// <summary>
            /// Supplies the NewLevel and the Rewards balance read by OnPlayerLevel.
            /// </summary>
            public readonly CharacterLevelingMessagePayload Payload;

            public Signal(CharacterLevelingMessagePayload payload)
            {
                Payload = payload;
            }
        }
        
        public class Manager : PopupManager<Signal, LevelingPopup, Factory>
        {
            [Inject]
            public Manager(SignalBus signalBus, Factory factory, Transform parent) : base(signalBus, factory, parent)
            {
            }
        }
        
        private SignalBus _signalBus;
        private Manager _manager;
        private SalaryReward.Factory _rewardFactory;
        private IAssetController _assetController;
        
        [SerializeField] private Localize _levelNumber;
        
        [TabGroup("Reward")]
        [SerializeField] private RectTransform _rewardParent;
        [TabGroup("Reward")]
        [SerializeField] private Localize _rewardHeader;
        [TabGroup("Reward")]
        [SerializeField] private Localize _rewardSubLine;

        [TabGroup("New")]
        [SerializeField] private RectTransform _newParent;
        [TabGroup("New")]
        [SerializeField] private Localize _newBody;
        [TabGroup("New")]
        [SerializeField] private Localize _newHeader;
        [TabGroup("New")]
        [SerializeField] private Localize _newSubLine;

        [TabGroup("Soon")]
        [SerializeField] private RectTransform _soonParent;
        [TabGroup("Soon")]
        [SerializeField] private Localize _soonBody;
        [TabGroup("Soon")]
        [SerializeField] private Localize _soonHeader;
        [TabGroup("Soon")]
        [SerializeField] private Localize _soonSubLine;
        
        [Inject]
        public void Construct(SignalBus signalBus, SalaryReward.Factory rewardFactory, IAssetController assetController, Signal signal, Manager manager)
        {
            _assetController = assetController;
            _signalBus  = signalBus;
            _rewardFactory = rewardFactory;
            _manager = manager;
            OnPlayerLevel(signal.Payload);
        }

        public void Dispose()
        {
            _manager.HandleDispose();
            Destroy(gameObject);
        }
        
        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so the tutorial signal below still
        /// fires after Dispose has run.
        /// </summary>
        public void Close()
        {
            _rewardParent.DestroyChildren();
            Dispose();
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Player_Leveled));
        }
        
        private void OnPlayerLevel(CharacterLevelingMessagePayload obj)
        {
            AddRewardsToRewardBar(obj.Rewards, _rewardParent);
            // SetSoon fills the _new fields and SetNew fills the _soon fields, so each of the two
            // sections is set up by one of these calls.
            SetReward(obj.NewLevel);
            SetSoon(obj.NewLevel);
            SetNew(obj.NewLevel);
            gameObject.SetActive(true);
        }
        
        private void SetReward(int newLevel)
        {
            // Both labels receive the level as their count parameter.
            _levelNumber.BindCount(newLevel);
            _rewardSubLine.BindCount(newLevel);
        }

        private void SetNew(int newLevel)
        {
            // Terms follow the pattern "Interface/Leveling/{level}_soonBody"; for level 5 the key
            // is "Interface/Leveling/5_soonBody".
            _soonBody.Term = string.Format("Interface/Leveling/{0}_soonBody", newLevel);
            _soonSubLine.Term = string.Format("Interface/Leveling/{0}_soonSubLine", newLevel);
            _soonBody.ToString();

            // The section is hidden when its body term translates to nothing or only whitespace,
            // so levels without such text show no section.
            _soonParent.gameObject.SetActive(!string.IsNullOrWhiteSpace(LocalizationManager.GetTermTranslation(string.Format("Interface/Leveling/{0}_soonBody", newLevel), true, 0, true)));
        }

        private void SetSoon(int newLevel)
        {
            _newBody.Term = string.Format("Interface/Leveling/{0}_newBody", newLevel);
            _newSubLine.Term = string.Format("Interface/Leveling/{0}_newSubLine", newLevel);
            // Same visibility rule for the _new section, tested on its _newBody term.
            _newParent.gameObject.SetActive(!string.IsNullOrWhiteSpace(LocalizationManager.GetTermTranslation(string.Format("Interface/Leveling/{0}_newBody", newLevel), true, 0, true)));
        }

        /// <summary>
        /// Always creates two entries, credits then sparks, even when an amount is zero. Old
        /// entries under _rewardParent are cleared first so repeated calls do not stack.
        /// </summary>
        private void AddRewardsToRewardBar(GSBalance rewards, RectTransform parent)
        {
            _rewardParent.DestroyChildren();
            _rewardFactory.Create(_assetController.GetCurrencyIcon(Currencies.Credits, 0), rewards.Credits, null, parent);
            _rewardFactory.Create(_assetController.GetCurrencyIcon(Currencies.Sparks, 0), rewards.Sparks, null, parent);
        }
    }
}
