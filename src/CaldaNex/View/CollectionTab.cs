/*
 * One category tab in the collection screen. A click reports this tab to the CollectionView, and
 * Activate or Deactivate swap between the tab's active and inactive visuals so only one of the two
 * is shown.
 */
using UnityEngine;

namespace CaldaNex.View
{
    public class CollectionTab : MonoBehaviour
    {
        public ItemCategory ItemCategory;

        [SerializeField]
        private CollectionView _collectionView;
        [SerializeField]
        private GameObject _activeGameObject;
        [SerializeField]
        private GameObject _inactiveGameObject;

        public void OnClicked()
        {
            _collectionView.OnItemCategoryTabSelected(this);
        }

        public void Activate()
        {
            _inactiveGameObject.SetActive(false);
            _activeGameObject.SetActive(true);
        }

        public void Deactivate()
        {
            _activeGameObject.SetActive(false);
            _inactiveGameObject.SetActive(true);
        }
    }
}
