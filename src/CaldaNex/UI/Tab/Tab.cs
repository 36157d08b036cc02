/*
 * One tab of a TabContainer: clicks are forwarded to the container, which swaps the active and
 * inactive visuals and the optional content.
 */
using UnityEngine;

namespace CaldaNex.UI.Tab
{
    public class Tab : MonoBehaviour
    {
        public GameObject ActiveGameObject;
        public GameObject InactiveGameObject;
        public GameObject ContentGameObject;

        TabContainer _tabContainer;

        public void Initialize(TabContainer tabContainer)
        {
            _tabContainer = tabContainer;
        }

        /// <summary>
        /// Throws until the container's Start has called Initialize, since the container reference
        /// is unset before that.
        /// </summary>
        public void OnClicked()
        {
            _tabContainer.HandleTabClick(this);
        }

        public void Activate()
        {
            InactiveGameObject.SetActive(false);
            ActiveGameObject.SetActive(true);
            // Content is optional; a null ContentGameObject only skips this step.
            if (ContentGameObject != null) ContentGameObject.SetActive(true);
        }

        public void Deactivate()
        {
            ActiveGameObject.SetActive(false);
            InactiveGameObject.SetActive(true);
            if (ContentGameObject != null) ContentGameObject.SetActive(false);
        }
    }
}
