/*
 * Drives the persistent header from HeaderValues signals on the SignalBus, and opens character
 * selection. Each received set is stored and turned into active states of the header parts; a set
 * marked Reload re-applies the stored set instead. The whole header is hidden when HideHeader is
 * set, or when none of the home, menu and help buttons is shown. ShowCharacterSelection fires a
 * view change only once the character controller has instance info.
 */
using System;
using CaldaNex.Control;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using CaldaNex.View.Arena;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
namespace CaldaNex
{
    public class StaticCanvas : MonoBehaviour
    {
        private ICharacterController _characterController;
        private SignalBus _signalBus;

        private HeaderValues _headerValues;

        [SerializeField]
        private RectTransform _headerTransform;

        [SerializeField]
        private RectTransform _backTransform;

        [SerializeField]
        private RectTransform _homeTransform;

        [SerializeField]
        private RectTransform _helpTransform;

        [SerializeField]
        private RectTransform _currenciesTransform;
        [SerializeField]
        private RectTransform _settingsTransform;
        [SerializeField]
        private ArenaPositionLabel _playerInfo;

        [Inject]
        public void Construct(ICharacterController characterController, SignalBus stateSignal)
        {
            _signalBus = stateSignal;
            // Unsubscribing first keeps a repeated Construct from registering the handler twice.
            _signalBus.TryUnsubscribe<HeaderValues>(OnHeaderChanged);
            _signalBus.Subscribe<HeaderValues>(OnHeaderChanged);
            _characterController = characterController;
        }

        private void OnHeaderChanged(HeaderValues obj)
        {
            if (obj.Reload)
            {
                // A reload re-applies the stored values. If no values have been received yet,
                // there is nothing to re-apply.
                if (_headerValues != null)
                {
                    OnHeaderChanged(_headerValues);
                }
                return;
            }

            _headerValues = obj;

            // Every part may be left unassigned in the inspector, so each activation is skipped
            // for missing parts.
            _headerTransform?.gameObject.SetActive(!obj.HideHeader);
            _backTransform?.gameObject.SetActive(obj.ShowHomeButton);
            _homeTransform?.gameObject.SetActive(obj.ShowMenuBurger);
            _helpTransform?.gameObject.SetActive(obj.ShowHelp);
            _settingsTransform?.gameObject.SetActive(obj.ShowSettings);
            _playerInfo?.gameObject.SetActive(obj.ShowPlayerInfo);
            
            // Player info data is refreshed only when that part is shown.
            if (obj.ShowPlayerInfo && _playerInfo != null)
            {
                _playerInfo.SetData(_characterController);
            }
            _currenciesTransform?.gameObject.SetActive(obj.ShowCurrencies);

            // Runs last so it can override the HideHeader result. For example, ShowHelp alone
            // keeps the header visible, while all three false hides it even when HideHeader is
            // false.
            if (!obj.ShowHomeButton && !obj.ShowHelp && !obj.ShowMenuBurger)
            {
                _headerTransform?.gameObject.SetActive(false);
            }
        }

        public void ShowCharacterSelection()
        {
            if (_characterController.InstanceInfo == null)
            {
                return;
            }
            
            _signalBus.Fire(new ChangeViewSignal(States.Character, "Switch"));
        }
    }
}
