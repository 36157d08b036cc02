/*
 * Shows a timed notification popup. Zenject creates each Toaster from a Signal through the
 * factory, and Construct at once starts a coroutine that shows the message, waits DisplayTime
 * seconds, then notifies the manager and destroys the object. Signal builds the text either from a
 * raw string with localization parameters applied or from a translated error code.
 */
using System.Collections.Generic;
using CaldaNex.Data;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using I2.Loc;
using MovementEffects;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Color = UnityEngine.Color;
using Image = UnityEngine.UI.Image;
using Vector2 = UnityEngine.Vector2;

namespace CaldaNex.UI.Toaster
{
    public class Toaster : BasePopup
    {
        #region Variables

        ICoroutineController _coroutineHelper;

        [TabGroup("Values")]
        public int MaxCharactersOnLine = 20;

        [TabGroup("Values")]
        public float DisplayTime;

        [TabGroup("Values")]
        public float HeighOfPanels = 80;

        [SerializeField]
        TextMeshProUGUI _messageBox;

        [SerializeField]
        RectTransform _boarderRectTransform;

        [SerializeField]
        RectTransform _longMessage;

        [SerializeField]
        RectTransform _shortMessage;

        [TabGroup("Images")]
        public Image BoarderPanel;

        [TabGroup("Images")]
        public Image LongPanel;

        [TabGroup("Images")]
        public Image  ShortPanel;

        [TabGroup("Error Sprites")]
        public Sprite ErrorBoarderPanel;

        [TabGroup("Error Sprites")]
        public Sprite ErrorLongPanel;

        [TabGroup("Error Sprites")]
        public Sprite ErrorShortPanel;

        [TabGroup("Normal Sprites")]
        public Sprite NormalBoarderPanel;

        [TabGroup("Normal Sprites")]
        public Sprite NormalLongPanel;

        [TabGroup("Normal Sprites")]
        public Sprite NormalShortPanel;

        Manager _manager;
        #endregion

        [Inject]
        public void Construct(ICoroutineController coroutineHelper, Manager manager, Signal signal)
        {
            _coroutineHelper = coroutineHelper;
            _manager = manager;

            _coroutineHelper.RunCoroutine(ShowToaster(signal));
        }

        void Dispose()
        {
            _manager.HandleDispose();
            Destroy(gameObject);
        }

        IEnumerator<float> ShowToaster(Signal signal)
        {
            Show(signal);
            // DisplayTime is in seconds and has no default in code, so an unset value disposes as
            // early as the runner allows.
            yield return Timing.WaitForSeconds(DisplayTime);
            Dispose();
        }

        void Show(Signal signal)
        {
            // Last sibling draws above the other children of the same parent.
            gameObject.transform.SetAsLastSibling();
            _messageBox.text = signal.Message;

            // The text is assigned before this check; a null, empty or whitespace message
            // deactivates the toaster and skips styling, though ShowToaster still goes on to its
            // wait and Dispose.
            if (string.IsNullOrWhiteSpace(signal.Message))
            {
                gameObject.SetActive(false);
                return;
            }

            // overrideSprite replaces the displayed sprite without touching each Image's own
            // sprite, so switching between error and normal needs only these assignments.
            if (signal.IsError)
            {
                BoarderPanel.overrideSprite = ErrorBoarderPanel;

                LongPanel.overrideSprite = ErrorLongPanel;

                ShortPanel.overrideSprite = ErrorShortPanel;
            }
            else
            {
                BoarderPanel.overrideSprite = NormalBoarderPanel;

                LongPanel.overrideSprite = NormalLongPanel;

                ShortPanel.overrideSprite = NormalShortPanel;
            }

            // The long layout is shown and the short one hidden here, whatever the message length.
            _longMessage.gameObject.SetActive(true);
            _shortMessage.gameObject.SetActive(false);

            // Setting offsetMax.y to minus HeighOfPanels puts the border's top edge that far below
            // its top anchor; with 80 it sits 80 units down.
            Vector2 currentOffset = _boarderRectTransform.offsetMax;
            currentOffset.y = -HeighOfPanels;
            _boarderRectTransform.offsetMax = currentOffset;
        }

        public class Factory : PlaceholderFactory<Signal, Toaster> { }

        public class Signal
        {
            public string Message { get; }

            public bool IsError { get; }

            public Signal(string message, bool isError = false)
            {
                // Plain messages go through I2 parameter substitution before being stored.
                Message = ApplyParams(message);
                IsError = isError;
            }

            public Signal(GSError error)
            {
                // Error messages are looked up by the term built from the error's Code and are
                // always flagged as errors.
                Message = LocalizationManager.GetTranslation($"Errors/{error.Code}", true, 0, true, true);
                IsError = true;
            }

            static string ApplyParams(string input)
            {
                LocalizationManager.ApplyLocalizationParams(ref input, true);
                return input;
            }
        }

        /// <summary>
        /// Binds the signal, toaster and factory to the shared PopupManager base, with the bus,
        /// factory and parent supplied by injection.
        /// </summary>
        public class Manager : PopupManager<Signal, Toaster, Factory>
        {
            [Inject]
            public Manager(SignalBus signalBus, Factory factory, Transform parent)
                : base(signalBus, factory, parent)
            {
                
            }
        }
    }
}
