/*
 * Places a compact dialogue box at the top or bottom of the screen, plays or hides an optional
 * video, fills in the speaker name and the continue hint, then hands the payload to the base
 * dialogue component. Placement copies the anchors, pivot and anchored position from one of two
 * reference RectTransforms, so moving those reference objects in the editor moves the dialogue.
 */
using CaldaNex.Assets.Scripts.Data;
using CaldaNex.Data.UI;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace CaldaNex.UI.FTUE
{
    public sealed class CompactDialogueComponent : DialogueComponent
    {
        #region properties

        [SerializeField] private RectTransform _dialogueTransform;
        [SerializeField] private RectTransform _topDialoguePosition;
        [SerializeField] private RectTransform _bottomDialoguePosition;
        [SerializeField] private FusionVideoPlayer _videoPlayer;
        [SerializeField] private TextMeshProUGUI _nameLabel;
        [SerializeField] private RectTransform _continueLabel;

        #endregion properties

        #region methods
        /// <summary>
        /// Layout, video and labels are set before the base call, so whatever the base does with
        /// the payload happens with the box already placed.
        /// </summary>
        public override void ShowDialogue(DialoguePopup.Signal.Payload payload)
        {
            if(payload.chatPositionTop)
            {
                SetTop();
            }
            else
            {
                SetBottom();
            }

            if(!string.IsNullOrWhiteSpace(payload.videoTerm))
            {
                // The video term is a localization key, and its translation is the path handed to
                // the player, so each language can point at its own clip.
                var path = LocalizationController.GetTranslation(payload.videoTerm, null);
                _videoPlayer.Play(path);
            }
            else
            {
                _videoPlayer.Hide();
            }

            // The name and continue labels are optional references; an unassigned one is skipped
            // through Unity's bool conversion.
            if(_nameLabel)
            {
                _nameLabel.text = GameItemController.GetItemName(payload.speaker);
            }

            if(_continueLabel)
            {
                _continueLabel.gameObject.SetActive(payload.showContinue);
            }

            base.ShowDialogue(payload);
        }

        /// <summary>
        /// Copies all four layout values from the top reference. The anchors are set before
        /// anchoredPosition because that position is measured relative to the anchors.
        /// </summary>
        public void SetTop()
        {
            _dialogueTransform.anchorMax = _topDialoguePosition.anchorMax;
            _dialogueTransform.anchorMin = _topDialoguePosition.anchorMin;
            _dialogueTransform.pivot = _topDialoguePosition.pivot;
            _dialogueTransform.anchoredPosition = _topDialoguePosition.anchoredPosition;
        }
        public void SetBottom()
        {
            _dialogueTransform.anchorMax = _bottomDialoguePosition.anchorMax;
            _dialogueTransform.anchorMin = _bottomDialoguePosition.anchorMin;
            _dialogueTransform.pivot = _bottomDialoguePosition.pivot;
            _dialogueTransform.anchoredPosition = _bottomDialoguePosition.anchoredPosition;
        }
        #endregion methods
    }
}
