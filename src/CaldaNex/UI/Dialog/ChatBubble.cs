/*
 * Shows one localized line of text in a bubble that fades in, holds, fades out, then hides itself.
 * Show activates the GameObject, and enabling it starts the Chat coroutine through Timing, so
 * enabling the object is what starts playback. When the sequence ends without being skipped,
 * onComplete fires, which is how callers chain lines. Skip can end playback early, either quietly
 * or while still reporting completion.
 */
namespace CaldaNex.UI.Dialog
{
    using System.Collections.Generic;
    using Interfaces;
    using MovementEffects;
    using UnityEngine;
    using UnityEngine.Events;
    using Zenject;
    using TMPro;

    public class ChatBubble : MonoBehaviour
    {
        [SerializeField] private float fadeSpeedSeconds = 1.25f;
        [SerializeField] private float pauseTimeSeconds = 2.5f;
        [SerializeField] private float pauseAfterTimeSeconds = 1.5f;
        [SerializeField] private CanvasGroup _canvas;
        [SerializeField] private TextMeshProUGUI _bubble;

        private ILocalizationController _localizationController;

        private bool isRunning = false;
        private bool skipped = false;
        private bool destroyed = false;

        /// <summary>
        /// The value is a localization term and is translated before display; a blank term marks
        /// the bubble as skipped, so the coroutine stops at once and onComplete is suppressed.
        /// </summary>
        public string Text
        {
            set
            {
                _bubble.text = _localizationController.GetTranslation(value, null);
                skipped = string.IsNullOrWhiteSpace(value);
            }
        }

        [Inject]
        public void Construct(ILocalizationController localizationController)
        {
            _localizationController = localizationController;
        }

        public UnityEvent onComplete = new UnityEvent();

        /// <summary>
        /// Ignored while a sequence is running; with no new text it reuses the current text, and
        /// with no text at all it hides the bubble.
        /// </summary>
        public void Show(string text = null)
        {
            if (isRunning)
                return;

            if (!string.IsNullOrWhiteSpace(text))
                Text = text;

            if (string.IsNullOrWhiteSpace(_bubble.text))
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
        }

        public void OnEnable() => Timing.RunCoroutine(Chat());

        /// <summary>
        /// With the defaults of 1.25 s fade and 2.5 s pause, alpha rises by deltaTime / 1.25 per
        /// frame from 0 to 1.25 s, holds until 3.75 s, falls until 5.0 s, then a further 1.5 s
        /// passes before alpha is reset and the object is hidden.
        /// </summary>
        public IEnumerator<float> Chat()
        {
            // Guards against a second coroutine when the object is enabled again mid-run.
            if (isRunning)
                yield break;

            isRunning = true;

            var time = 0f;
            var fadingIn = true;
            while (isRunning)
            {
                if (time > fadeSpeedSeconds + pauseTimeSeconds && fadingIn)
                {
                    fadingIn = false;
                }

                if (time < fadeSpeedSeconds || time > (fadeSpeedSeconds + pauseTimeSeconds))
                    _canvas.alpha += Time.deltaTime * (1f / fadeSpeedSeconds) * (fadingIn ? 1 : -1);

                time += Time.deltaTime;

                // The skipped flag ends the loop early as well as the elapsed time.
                if (time >= (fadeSpeedSeconds * 2) + pauseTimeSeconds || skipped)
                {
                    isRunning = false;
                }

                yield return 0f;
            }

            yield return Timing.WaitForSeconds(pauseAfterTimeSeconds);

            // Both checks allow for the object having been destroyed during the final wait.
            if (_canvas)
                _canvas.alpha = 0f;

            if (gameObject)
                gameObject.SetActive(false);

            if (!skipped)
                onComplete?.Invoke();
        }

        /// <summary>
        /// Skip(false) only stops the fade loop, so onComplete still fires after the final wait and
        /// the conversation moves on; Skip(true) also hides the bubble and suppresses onComplete.
        /// </summary>
        public void Skip(bool skipConversation = false)
        {
            if (skipConversation)
                gameObject.SetActive(false);

            skipped = skipConversation;
            isRunning = false;
        }
    }
}
