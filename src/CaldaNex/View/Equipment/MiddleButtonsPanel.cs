/*
 * Drives the buttons between unit slots on the equipment view. The left and right arrows move
 * between units, a big plus marks the current unit and small plus icons mark its neighbours.
 * Initialize must receive the EquipmentView before PopulateMiddlePanel, since every check reads
 * the current unit from it and the unit list from the squad controller. Arrow clicks are passed
 * back to the view's jump methods. Show and Hide keep IsVisible in step with the GameObject's
 * active state.
 */
using CaldaNex.Interfaces;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Equipment
{
    public class MiddleButtonsPanel : MonoBehaviour
    {
        [SerializeField, TabGroup("Left")] private GameObject _leftSmallPlusIconGameObject;
        [SerializeField, TabGroup("Left")] private GameObject _leftButtonGameObject;
        [SerializeField, TabGroup("Right")] private GameObject _rightSmallPlusIconGameObject;
        [SerializeField, TabGroup("Right")] private GameObject _rightButtonGameObject;
        [SerializeField, TabGroup("Middle")] private GameObject _bigPlusButtonGameObject;

        private ISquadController _squadController;
        private EquipmentView _equipmentView;

        public bool IsVisible { get; private set; }

        /// <summary>
        /// These use the unit's own Index, while the small-plus checks use the view's
        /// CurrentUnitIndex. Example: with 4 units, index 0 hides the left arrow and index 3 hides
        /// the right one.
        /// </summary>
        private bool IsMovableToLeft => _equipmentView.CurrentUnit.Index != 0;
        private bool IsMovableToRight => _equipmentView.CurrentUnit.Index != _squadController.CurrentSquad.Units.Count - 1;

        [Inject]
        public void Construct(ISquadController squadController)
        {
            _squadController = squadController;
        }

        public void Initialize(EquipmentView equipmentView)
        {
            _equipmentView = equipmentView;
        }

        public void Show() 
        {
            gameObject.SetActive(true);
            IsVisible = true;
        }

        public void Hide() 
        {
            gameObject.SetActive(false);
            IsVisible = false;
        }

        /// <summary>
        /// Holds no cached state, so each call reflects the current unit and squad as they are now.
        /// </summary>
        public void PopulateMiddlePanel()
        {
            PopulateLeftArrowButton();
            PopulateRightArrowButton();
            PopulateBigPlusButton();
            PopulateLeftSmallPlus();
            PopulateRightSmallPlus();
        }
        
        public void OnLeftButtonClicked()
        {
            _equipmentView.CheckJumpToPreviousIndex();
        }
        
        public void OnRightButtonClicked()
        {
            _equipmentView.CheckJumpToNextIndex();
        }
        
        private void PopulateLeftArrowButton() 
        {
            _leftButtonGameObject.SetActive(IsMovableToLeft);
        }

        private void PopulateRightArrowButton() 
        {
            _rightButtonGameObject.SetActive(IsMovableToRight);
        }

        private void PopulateBigPlusButton() 
        {
            // The big plus shows only when the current unit is not equipped.
            _bigPlusButtonGameObject.SetActive(_equipmentView.CurrentUnit.IsNotEquipped);
        }

        /// <summary>
        /// The small plus shows when a left neighbour exists and that unit is not equipped; every
        /// other path hides it. Example: at index 2 it checks unit 1, and at index 0 there is no
        /// neighbour, so it is hidden.
        /// </summary>
        private void PopulateLeftSmallPlus() 
        {
            if (_equipmentView.CurrentUnitIndex > 0)
            {
                if (_squadController.CurrentSquad.Units[_equipmentView.CurrentUnitIndex - 1].IsNotEquipped)
                {
                    _leftSmallPlusIconGameObject.SetActive(true);
                    return;
                }
            }

            _leftSmallPlusIconGameObject.SetActive(false);
        }

        /// <summary>
        /// Mirrors the left check. At index 1 in a 3-unit squad it checks unit 2, while the last
        /// index always hides the icon.
        /// </summary>
        private void PopulateRightSmallPlus() 
        {
            if (_equipmentView.CurrentUnitIndex < _squadController.CurrentSquad.Units.Count - 1)
            {
                if (_squadController.CurrentSquad.Units[_equipmentView.CurrentUnitIndex + 1].IsNotEquipped)
                {
                    _rightSmallPlusIconGameObject.SetActive(true);
                    return;
                }
            }
            
            _rightSmallPlusIconGameObject.SetActive(false);
        }
    }
}
