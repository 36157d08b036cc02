/*
 * Tag filter button used by QuestLinesView. Initialize stores the tag and gives both the selected
 * and unselected visuals the same icon from the asset controller and the localization term
 * Quests/Tag/{tag}. A click asks the view to unselect every other button and refilter its quest
 * lines, then shows this button's selected visuals. ChangeToSelected and ChangeToUnselected only
 * swap which pair of icon and text objects is active.
 */
using CaldaNex.Interfaces;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.View.QuestLine
{
    public class QuestlineTagButton : MonoBehaviour
    {
        [SerializeField, TabGroup("Selected")] private GameObject _selectedIconGameObject;
        [SerializeField, TabGroup("Selected")] private GameObject _selectedTextGameObject;
        [SerializeField, TabGroup("Selected")] private Localize _selectedLocalize;
        [SerializeField, TabGroup("Selected")] private Image _selectedIcon;

        [SerializeField, TabGroup("Unselected")] private GameObject _unselectedIconGameObject;
        [SerializeField, TabGroup("Unselected")] private GameObject _unselectedTextGameObject;
        [SerializeField, TabGroup("Unselected")] private Localize _unselectedLocalize;
        [SerializeField, TabGroup("Unselected")] private Image _unselectedIcon;

        private IAssetController _assetController;
        private QuestLinesView _questLinesView;

        /// <summary>
        /// QuestLinesView compares this value to decide which buttons to unselect. The same value
        /// is also used as the filter tag.
        /// </summary>
        public string Tag { get; private set; }

        /// <summary>
        /// Must run before any click, because OnButtonClicked calls into the stored view.
        /// </summary>
        public void Initialize(IAssetController assetController, QuestLinesView view, string tagString)
        {
            _assetController = assetController;
            _questLinesView = view;

            Tag = tagString;

            _selectedIcon.sprite = assetController.GetQuestTagIcon(tagString);
            _selectedLocalize.SetTerm($"Quests/Tag/{tagString}");
            
            _unselectedIcon.sprite = assetController.GetQuestTagIcon(tagString);
            _unselectedLocalize.SetTerm($"Quests/Tag/{tagString}");
        }

        /// <summary>
        /// The view runs first and unselects every button whose tag differs; this button then marks
        /// itself selected.
        /// </summary>
        public void OnButtonClicked()
        {
            _questLinesView.OnTagButtonClicked(Tag);
            ChangeToSelected();
        }

        public void ChangeToSelected()
        {
            _selectedIconGameObject.SetActive(true);
            _selectedTextGameObject.SetActive(true);

            _unselectedIconGameObject.SetActive(false);
            _unselectedTextGameObject.SetActive(false);
        }

        public void ChangeToUnselected()
        {
            _unselectedIconGameObject.SetActive(true);
            _unselectedTextGameObject.SetActive(true);

            _selectedIconGameObject.SetActive(false);
            _selectedTextGameObject.SetActive(false);
        }
    }
}
