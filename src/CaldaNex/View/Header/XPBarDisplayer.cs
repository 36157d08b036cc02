/*
 * Displays a compact XP slider in the header that refreshes at Start and whenever the character
 * controller raises OnCharacterChanged. Its button fires ToggleXPBarSignal to open XPBar.
 */
using System;
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Header
{
    public class XPBarDisplayer : MonoBehaviour, IInitializable, IDisposable
    {
        [SerializeField] private Slider _progressBarSlider;

        private SignalBus _signalBus;
        /// <summary>
        /// Holds the level recorded at the last refresh that got past the max-level check; it
        /// starts at 0.
        /// </summary>
        private long _level;
        private ICharacterController _characterController;

        [Inject]
        private void Construct(ICharacterController characterController, SignalBus signalBus)
        {
            _characterController = characterController;
            _signalBus = signalBus;
        }

        public void Initialize()
        {
            _characterController.OnCharacterChanged += CharacterController_OnCharacterChanged;            
        }

        public void Dispose()
        {
            _characterController.OnCharacterChanged -= CharacterController_OnCharacterChanged;
        }
		
        private void Start()
        {
            PopulateProgressBar();
        }

        public void OnButtonClicked()
        {
            _signalBus.Fire(new ToggleXPBarSignal());
        }

        private void CharacterController_OnCharacterChanged(object sender, EventArgs args)
        {
            PopulateProgressBar();
        }

        private void PopulateProgressBar()
        {
            // The max-level branch returns before _level is updated. On reaching the max level,
            // one refresh still fills the slider and records that level, and the next refresh sets
            // the slider to zero.
            if (_characterController.MaxLevel == _level)
            {
                _progressBarSlider.value = 0;
                return;
            }

            // A zero requirement leaves the slider unchanged, but the level is still recorded
            // below.
            if (_characterController.NextLevelRequiredXp != 0)
            {
                _progressBarSlider.value = (float)((double)_characterController.Xp / _characterController.NextLevelRequiredXp);
            }

            _level = _characterController.Level;
        }
    }
}
