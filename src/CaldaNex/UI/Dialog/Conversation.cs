/*
 * Plays a dialog between two speakers across two chat bubbles. Set picks a dialog for the pilot
 * and guard names, and Update waits _bubbleInterval seconds before showing the first line. After
 * that, each bubble's onComplete advances the shared enumerator, so every finished line triggers
 * the next until the dialog runs out. Hide clears the speakers and skips both bubbles, which stops
 * the chain because skipped bubbles do not report completion.
 */
namespace CaldaNex.UI.Dialog
{
    using System.Collections.Generic;
    using System.Linq;
    using Data.Equipment;
    using UnityEngine;
    using Zenject;

    public class Conversation : MonoBehaviour
    {
        [SerializeField] private ChatBubble _bubbleComment;
        [SerializeField] private ChatBubble _bubbleResponse;
        [SerializeField] private float _bubbleInterval = 10f;

        private DialogManager _dialogManager;
        private Dialog _currentDialog;
        private IEnumerator<KeyValuePair<string, string>> _convo;
        private bool _textSet = false;
        private bool _showText = false;
        private float _time;

        private string speakerA;
        private string speakerB;

        [Inject]
        public void Construct(DialogManager dialogManager)
        {
            _dialogManager = dialogManager;

            // Both bubbles feed the same MoveNext, so the lines alternate or repeat strictly in
            // dialog order, whichever bubble is speaking.
            _bubbleComment.onComplete.AddListener(MoveNext);
            _bubbleResponse.onComplete.AddListener(MoveNext);
        }

        private void MoveNext()
        {
            if (!_convo.MoveNext())
                return;

            // Lines whose speaker matches the pilot go to the comment bubble; every other speaker
            // uses the response bubble.
            var b = _convo.Current.Key.Equals(speakerA) ? _bubbleComment : _bubbleResponse;
            b.Text = _convo.Current.Value;
            b.Show();
        }

        public void Hide()
        {
            _textSet = false;
            _showText = false;
            _time = 0;
            speakerA = null;
            speakerB = null;

            _bubbleComment.Skip(true);
            _bubbleResponse.Skip(true);
        }

        public void Set(GSItem pilot, GSItem guard)
        {
            // Setting the same pilot and guard again keeps the current dialog and timer instead of
            // picking a new one.
            if (speakerA != null &&
                speakerB != null &&
                speakerA.Equals(pilot.NameID?.ToString()) &&
                speakerB.Equals(guard.NameID?.ToString()))
                return;

            speakerA = pilot.NameID.ToString();
            speakerB = guard.NameID.ToString();

            // A null dialog means no dialog lists both speakers; the speakers are cleared so a
            // later Set with the same pair retries.
            _currentDialog = _dialogManager.GetDialog(speakerA, speakerB);
            if (_currentDialog == null)
            {
                speakerA = null;
                speakerB = null;
                
                return;
            }

            // Each access to Conversation creates a fresh enumerator positioned before the first
            // line.
            _convo = _currentDialog.Conversation;
            _time = 0f;
            _textSet = true;
        }

        void Update()
        {
            if (!_textSet)
                return;

            if (_showText)
            {
                ShowText();
                return;
            }

            if (_showText)
                return;

            // With the default interval of 10 s, the first line appears on the first frame after
            // 10 s have accumulated.
            _time += Time.deltaTime;

            if (_time > _bubbleInterval)
                _showText = true;
        }

        /// <summary>
        /// Clearing _textSet stops the timer; from here on, lines advance only through bubble
        /// completion.
        /// </summary>
        private void ShowText()
        {
            _textSet = false;
            _showText = false;
            _time = 0f;

            MoveNext();
        }
    }
}
