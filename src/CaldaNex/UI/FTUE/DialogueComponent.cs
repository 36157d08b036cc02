/*
 * Renders one dialogue payload: DialoguePopup picks a DialogueComponent and passes it each payload
 * in turn. This class then sets the background, the speaker picture, the localized text term and
 * the speaker side, runs the payload callback and shows itself. Subclasses change only where the
 * speaker picture comes from, through SetTalkerImage. Reset clears that picture when the popup
 * closes or switches component.
 */
using CaldaNex.Interfaces;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.UI.FTUE
{
	public class DialogueComponent : MonoBehaviour
	{
		[SerializeField] protected Localize _chatText;
		[SerializeField] protected Image    _talkerImage;
		[SerializeField] protected Image    _backgroundImage;
		
		protected IGameItemController GameItemController;
		protected ILocalizationController LocalizationController;
		protected ICoroutineController CoroutineController;
		protected IAssetController AssetController;
		
		[Inject]
		public void Construct(IGameItemController gameItemController,
			ILocalizationController localizationController,
			ICoroutineController coroutineController,
			IAssetController assetController)
		{
			GameItemController = gameItemController;
			CoroutineController = coroutineController;
			LocalizationController = localizationController;
			AssetController = assetController;
		}

		public virtual void ShowDialogue(DialoguePopup.Signal.Payload payload)
		{
			if (_backgroundImage)
			{
				_backgroundImage.enabled = true;
				// Duration 0 applies the alpha at once, so a transparent-background payload leaves
				// the image enabled but at alpha 0.
				_backgroundImage.CrossFadeAlpha(payload.isTransparentBG ? 0 : 1, 0, true);
			}

			if (_talkerImage)
			{
				SetTalkerImage((int) payload.speaker);
			}

			if (_chatText)
			{
				_chatText.Term = payload.textTerm;
			}

			// Sibling order sets the side: first sibling lays the speaker out on the left, last on
			// the right. It is skipped when _talkerImage is unassigned.
			if (_talkerImage)
			{
				if (payload.speakerPositionLeft)
				{
					_talkerImage.GetComponent<RectTransform>().SetAsFirstSibling();
				}
				else
				{
					_talkerImage.GetComponent<RectTransform>().SetAsLastSibling();
				}
			}

			// The callback runs before this object is activated, so it sees the component in its
			// previous active state.
			payload.callback?.Invoke();
			gameObject.SetActive(true);
		}

		public void UsingBlockerPrefab(bool blockerOn)
		{
			// True disables the background and sets alpha 0; false enables it at full alpha.
			// DialoguePopup forwards Background3DHoleSignal here.
			_backgroundImage.enabled = !blockerOn;
			_backgroundImage.CrossFadeAlpha(blockerOn ? 0 : 1, 0, true);
		}

		protected virtual void SetTalkerImage(int speaker)
		{
			// The speaker id arrives as an int because ShowDialogue casts the payload's long.
			_talkerImage.overrideSprite = AssetController.GetItemIcon(speaker);
		}

		public virtual void Reset()
		{
			// Clearing overrideSprite lets the Image fall back to its own sprite.
			if (_talkerImage) _talkerImage.overrideSprite = null;
		}
	}
}
