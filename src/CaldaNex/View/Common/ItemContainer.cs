/*
 * Keeps two parallel layouts of an item list, a list layout and a tiled layout, each with three
 * section containers (unequipped, equipped, not found yet), a content root and a scroll rect.
 * IsTiled shows one layout's panel and hides the other. GetItemContainerRectTransform and
 * GetContentParentRectTransform answer from whichever layout IsTiled selects, so IsTiled should be
 * set before callers ask where to parent items. RestartScrollPosition and DelayedConfigureSize act
 * on both layouts at once, whichever one is showing.
 */
using CaldaNex.Data.Equipment;
using UnityEngine.UI;
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections;
using I2.Loc;
using CaldaNex.Data.Player;
using CaldaNex.Data.Characters;

namespace CaldaNex.View.Common
{
    public class ItemContainer : MonoBehaviour
    {
        [SerializeField, TabGroup("List Content")] private GameObject _listContentPanelGameObject;
        [SerializeField, TabGroup("List Content")] private RectTransform _listContentUnequippedContainer;
        [SerializeField, TabGroup("List Content")] private RectTransform _listContentEquippedContainer;
        [SerializeField, TabGroup("List Content")] private RectTransform _listContentNotFoundYetContainer;
        [SerializeField, TabGroup("List Content")] private RectTransform _listContentParentRectTransform;
        [SerializeField, TabGroup("List Content")] private ScrollRect _listContentScrollRect;
        
        [SerializeField, TabGroup("Tiled Content")] private GameObject _tiledContentPanelGameObject;
        [SerializeField, TabGroup("Tiled Content")] private RectTransform _tiledContentUnequippedContainer;
        [SerializeField, TabGroup("Tiled Content")] private RectTransform _tiledContentEquippedContainer;
        [SerializeField, TabGroup("Tiled Content")] private RectTransform _tiledContentNotFoundYetContainer;
        [SerializeField, TabGroup("Tiled Content")] private RectTransform _tiledContentParentRectTransform;
        [SerializeField, TabGroup("Tiled Content")] private ScrollRect _tiledContentTiledScrollRect;
        
        private const string TiledStatePersistenceKey = "tiled";
        
        /// <summary>
        /// Only the setter touches the panels, so until IsTiled is assigned the panels keep
        /// whatever active state the scene gave them, even though this field reads false.
        /// </summary>
        private bool _isTiled;
        public bool IsTiled
        {
            get { return _isTiled; }
            // Exactly one of the two panels ends up active: assigning true shows the tiled panel
            // and hides the list panel, and false does the reverse.
            set
            {
                _isTiled = value;
                _listContentPanelGameObject.SetActive(!value);
                _tiledContentPanelGameObject.SetActive(value);
            }
        }

        /// <summary>
        /// The unlock check comes before the equipped check, so a locked item lands in the
        /// not-found-yet section even if equipped. For example, with IsTiled true and isUnlocked
        /// false the result is _tiledContentNotFoundYetContainer, and item.IsEquipped is not called
        /// at all. With isUnlocked true and an equipped item in list mode, the result is
        /// _listContentEquippedContainer.
        /// </summary>
        public RectTransform GetItemContainerRectTransform(ItemData item, bool isUnlocked = true)
        {
            if (IsTiled)
            {
                if (!isUnlocked)
                {
                    return _tiledContentNotFoundYetContainer;
                }

                if (!item.IsEquipped())
                {
                    return _tiledContentUnequippedContainer;
                }
                else
                {
                    return _tiledContentEquippedContainer;
                }
            }
            else
            {
                if (!isUnlocked)
                {
                    return _listContentNotFoundYetContainer;
                }

                if (!item.IsEquipped())
                {
                    return _listContentUnequippedContainer;
                }
                else
                {
                    return _listContentEquippedContainer;
                }                
            }
        }

        /// <summary>
        /// Returns the content root of the active layout: the list root unless IsTiled is true.
        /// </summary>
        public RectTransform GetContentParentRectTransform()
        {
            if (!IsTiled)
            {
                return _listContentParentRectTransform;
            }
            return _tiledContentParentRectTransform;
        }

        /// <summary>
        /// Velocity is zeroed first so scroll inertia cannot move the content again after the
        /// reset. Only the vertical anchored position is set to zero and x is kept. Both layouts
        /// are reset so a later switch of IsTiled also starts at the reset position.
        /// </summary>
        public void RestartScrollPosition()
        {
            _listContentScrollRect.velocity = Vector2.zero;
            _tiledContentTiledScrollRect.velocity = Vector2.zero;

            _listContentParentRectTransform.anchoredPosition = new Vector2(_listContentParentRectTransform.anchoredPosition.x, 0);
            _tiledContentParentRectTransform.anchoredPosition = new Vector2(_tiledContentParentRectTransform.anchoredPosition.x, 0);
        }

        /// <summary>
        /// A coroutine, so it only runs when started with StartCoroutine. The null yield waits one
        /// frame, giving newly added children time to register before both scroll rects and both
        /// content roots get their layout rebuilt.
        /// </summary>
        public IEnumerator DelayedConfigureSize()
        {
            yield return null;
            _listContentScrollRect.Rebuild(CanvasUpdate.Layout);
            _tiledContentTiledScrollRect.Rebuild(CanvasUpdate.Layout);

            LayoutRebuilder.ForceRebuildLayoutImmediate(_listContentParentRectTransform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_tiledContentParentRectTransform);
        }
    }
}
