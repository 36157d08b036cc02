/*
 * Shows one pilot portrait that a controller moves, resizes and tints during a swipe. When clicked
 * outside the tutorial, it fires a pilot category change. Visuals are made through the Factory
 * with a Data bundle. The image is enabled only while it has a sprite, so empty slots draw
 * nothing.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CaldaNex.Interfaces;
using CaldaNex.View.Equipment;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;

namespace CaldaNex.View.Common.Pilot
{
    public class PilotVisual : MonoBehaviour
    {
        #region SerializedFields

        [SerializeField]
        Image _image;
        [SerializeField]
        RectTransform _rectTransform;
        [SerializeField]
        Color _inactiveColor;

        #endregion SerializedFields

        #region ClassAttributes

        IFTUEController _ftueController;
        /// <summary>
        /// The bus on which OnClicked fires ItemCategoryChangeSignal.
        /// </summary>
        SignalBus _itemCategoryChangeSignal;

        bool _isFireItemCategoryChangeSignalEnabled;

        #endregion ClassAttributes
		
		#region Constructor

        [Inject]
        public void Construct(Data data, SignalBus itemCategoryChangeSignal, IFTUEController ftueController)
        {
            _ftueController = ftueController;

            _itemCategoryChangeSignal = itemCategoryChangeSignal;

            // Passing false keeps the prefab's local position, size and scale under the new parent
            // instead of preserving its world placement.
            _rectTransform.SetParent(data.Parent, false);
            ChangeSprite(data.Sprite);
            gameObject.name = $"PilotVisual {data.Index}";

            _isFireItemCategoryChangeSignalEnabled = data.IsFireItemCategoryChangeSignalEnabled;
        }

        #endregion Constructor

        #region PublicMethods

        public void Show()
        {
            gameObject.SetActive(true);
            // Activating the object does not show an empty slot, because the image is enabled only
            // when a sprite is set.
            _image.enabled = _image.sprite != null;
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
            _image.enabled = false;
        }

        public void ChangeSprite(Sprite sprite)
        {
            _image.sprite = sprite;
            _image.enabled = _image.sprite != null;
        }

        public void MoveAndResizeByPercentage(RectTransform startRectTransform, RectTransform targetRectTransform, float percentage)
        {
            var startPosition = startRectTransform.anchoredPosition;
            var startSize = startRectTransform.sizeDelta;

            var endPosition = targetRectTransform.anchoredPosition;
            var endSize = targetRectTransform.sizeDelta;

            // Vector2.Lerp clamps percentage to 0..1. At 0 the visual keeps the start rect, at 1
            // it reaches the target, and at 0.5 it sits at the midpoint of both position and size.
            // Passing the same rect twice snaps to it.
            _rectTransform.anchoredPosition = Vector2.Lerp(startPosition, endPosition, percentage);
            _rectTransform.sizeDelta = Vector2.Lerp(startSize, endSize, percentage);
        }

        public void ChangeColorFromActiveToInactiveByPercentage(float percentage)
        {
            // 0 gives full white (active) and 1 the inactive colour; e.g. 0.25 is a quarter of the
            // way there. Values outside 0..1 are clamped.
            _image.color = Color.Lerp(Color.white, _inactiveColor, percentage);
        }

        public void OnClicked()
        {
            // Clicks do nothing while the tutorial runs, whatever the Data flag says.
            if (_ftueController.TutorialIsInProgress)
            {
                return;
            }

            if (_isFireItemCategoryChangeSignalEnabled)
            {
                _itemCategoryChangeSignal.Fire(new ItemCategoryChangeSignal(ItemCategory.Pilot));
            }
        }

        #endregion PublicMethods

        public class Factory : PlaceholderFactory<Data, PilotVisual>
        {
        }

        /// <summary>
        /// Creation arguments; Index is used only in the object's name.
        /// </summary>
        public class Data
        {
            public readonly RectTransform Parent;
            public readonly Sprite Sprite;
            public readonly int Index;
            public readonly bool IsFireItemCategoryChangeSignalEnabled;

            public Data(
                RectTransform parent,
                Sprite sprite,
                int index,
                bool isFireItemCategoryChangeSignalEnabled
            )
            {
                Parent = parent;
                Sprite = sprite;
                Index = index;
                IsFireItemCategoryChangeSignalEnabled = isFireItemCategoryChangeSignalEnabled;
            }
        }
    }
}
