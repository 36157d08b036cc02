/*
 * Shows a text tooltip beside a target RectTransform, with an arrow pointing at it, then fades it
 * out. Construct sets the text at alpha 0 and starts one coroutine chain on the injected
 * controller: reposition after a frame, stay visible until _showDuration passes or the screen is
 * pressed, fade out over _fadeOutDuration, then notify the manager and destroy the object. Update
 * watches input every frame and sets the shared press flag that ends the visible phase.
 */
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex.UI.Tooltip
{
    public class Tooltip : BasePopup
    {
        [SerializeField]
        float _offset = 10;

        [SerializeField]
        TextMeshProUGUI _text;

        [SerializeField]
        RectTransform _rectTransform;

        [SerializeField]
        CanvasGroup _canvasGroup;

        [SerializeField]
        GameObject _upArrowGameObject;

        [SerializeField]
        GameObject _downArrowGameObject;

        [SerializeField]
        GameObject _leftArrowGameObject;

        [SerializeField]
        GameObject _rightArrowGameObject;

        [SerializeField]
        float _showDuration;

        [SerializeField]
        float _fadeOutDuration;

        Manager _manager;
        ICoroutineController _coroutineController;
        bool _isShown = false;

        float _showTimePassed;
        float _fadeOutTimePassed;
        bool _isBackgroundClicked = false;

        [Inject]
        public void Construct(ICoroutineController coroutineController, Manager manager, Signal signal)
        {
            _manager = manager;
            _coroutineController = coroutineController;

            Show(signal);
        }

        void Dispose()
        {
            _manager.HandleDispose();
            Destroy(gameObject);
        }

        void Update()
        {
            if (Application.isEditor)
            {
                HandleEditorInput();
            }
            else
            {
                HandleTouchInput();
            }
        }

        void Show(Signal signal)
        {
            _text.text = signal.Message;
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
            // Alpha 0 keeps the panel invisible during the frame before it is positioned.
            _canvasGroup.alpha = 0;

            _coroutineController.RunCoroutine(RepositionCoroutine(signal.RectTransform, signal.ArrowDirection));
        }

        System.Collections.IEnumerator RepositionCoroutine(RectTransform targetRectTransform, ArrowDirection arrowDirection)
        {
            yield return null; //Wait to have rectTransform values set correctly
            HideAllArrows();

            Vector2 offset = Vector2.zero;
            switch (arrowDirection)
            {
                case ArrowDirection.Up:
                    // Up puts the panel below the target by half its height plus 15 for the arrow,
                    // so a panel 100 high gets an offset y of minus 65. Down, Left and Right
                    // mirror this on their axes.
                    offset = new Vector2(0, (-_rectTransform.sizeDelta.y / 2.0f) - 15f);
                    _upArrowGameObject.SetActive(true);
                    break;
                case ArrowDirection.Down:
                    offset = new Vector2(0, (_rectTransform.sizeDelta.y / 2.0f) + 15f);
                    _downArrowGameObject.SetActive(true);
                    break;
                case ArrowDirection.Left:
                    offset = new Vector2((_rectTransform.sizeDelta.x / 2.0f) + 15f, 0);
                    _leftArrowGameObject.SetActive(true);
                    break;
                case ArrowDirection.Right:
                    offset = new Vector2((-_rectTransform.sizeDelta.x / 2.0f) - 15f, 0);
                    _rightArrowGameObject.SetActive(true);
                    break;
            }

            // This is the tooltip object's own RectTransform, the root the panel returns to.
            var parentRectTransform = GetComponent<RectTransform>();
            // Parenting to the target without keeping world position lets localPosition place the
            // panel relative to the target's pivot; reparenting with world position kept then
            // leaves it there under the root.
            _rectTransform.SetParent(targetRectTransform, false);
            _rectTransform.localPosition = offset;
            _rectTransform.SetParent(parentRectTransform, true);
            // First sibling puts the panel behind the root's other children.
            _rectTransform.SetAsFirstSibling();

            KeepPanelAwayFromTheEdges(parentRectTransform);

            // Each phase yields the next coroutine, so the steps run in order: reposition, show,
            // fade, dispose.
            yield return ShowCoroutine();
        }

        void KeepPanelAwayFromTheEdges(RectTransform parentRectTransform)
        {
        }

        System.Collections.IEnumerator ShowCoroutine()
        {
            _canvasGroup.alpha = 1;
            _isShown = true;
            _showTimePassed = 0;
            // Loops frame by frame; a _showDuration of 0 skips straight to fading, and a press at
            // any point, even during repositioning, ends it early.
            while (_showTimePassed < _showDuration && !_isBackgroundClicked)
            {
                yield return null;
                _showTimePassed += Time.deltaTime;
            }

            yield return FadeOutCoroutine();
        }

        System.Collections.IEnumerator FadeOutCoroutine()
        {
            _fadeOutTimePassed = 0;
            while (_fadeOutTimePassed < _fadeOutDuration)
            {
                yield return null;
                _fadeOutTimePassed += Time.deltaTime;
                // Alpha falls linearly from 1 toward 0: with a 0.5 second fade, it is 0.6 after
                // 0.2 seconds. A _fadeOutDuration of 0 skips the loop, so there is no division by
                // zero and the tooltip is disposed at once.
                _canvasGroup.alpha = (_fadeOutDuration - _fadeOutTimePassed) / _fadeOutDuration;
            }

            Dispose();
        }

        void HideAllArrows()
        {
            _upArrowGameObject.SetActive(false);
            _downArrowGameObject.SetActive(false);
            _leftArrowGameObject.SetActive(false);
            _rightArrowGameObject.SetActive(false);
        }

        void HandleEditorInput()
        {
            // Any left mouse press anywhere counts, including one on the tooltip itself, and the
            // flag is never reset.
            if (Input.GetMouseButtonDown(0))
            {
                _isBackgroundClicked = true;
            }
        }

        void HandleTouchInput()
        {
            // On devices only the first touch is checked, and only in the frame it begins.
            if(Input.touchCount == 0)
            {
                return;
            }

            if(Input.GetTouch(0).phase == TouchPhase.Began)
            {
                _isBackgroundClicked = true;
            }
        }

        public enum ArrowDirection
        {
            Up,
            Down,
            Left,
            Right,
        }

        public class Factory : PlaceholderFactory<Signal, Tooltip> { }


        public class Signal
        {
            public readonly string Message;
            public readonly ArrowDirection ArrowDirection;
            public readonly RectTransform RectTransform;

            public Signal(string message, ArrowDirection arrowDirection, RectTransform rectTransform)
            {
                Message = message;
                ArrowDirection = arrowDirection;
                RectTransform = rectTransform;
            }
        }

        public class Manager : PopupManager<Signal, Tooltip, Factory>
        {
            [Inject]
            public Manager(SignalBus signalBus, Factory factory, Transform parent)
                : base(signalBus, factory, parent)
            {
                
            }
        }
    }
}
