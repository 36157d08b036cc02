/*
 * Lets the player mark the current unit as the squad's signature unit and shows a tick when it is
 * one. The view given to Initialize supplies the current unit and index. The squad controller's
 * current squad holds SignatureUnitIndex as a nullable index.
 */
using CaldaNex.Interfaces;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Equipment
{
    public class SignatureUnitPanel : MonoBehaviour
    {
        [SerializeField, TabGroup("Signature Unit")] private GameObject _signatureUnitTickGameObject;
        [SerializeField, TabGroup("Signature Unit")] private FusionButton _signatureUnitButton;

        private ISquadController _squadController;
        private EquipmentView _equipmentView;

        [Inject]
        private void Construct(ISquadController squadController)
        {
            _squadController = squadController;
        }

        public void Initialize(EquipmentView equipmentView)
        {
            _equipmentView = equipmentView;
        }

        /// <summary>
        /// Only a unit with both a Pilot and a Guard can be toggled; otherwise the button is
        /// disabled and the tick hidden. The tick shows only when SignatureUnitIndex has a value
        /// equal to the current index.
        /// </summary>
        public void PopulateSignatureUnitTick() 
        {
            if (_equipmentView.CurrentUnit.Pilot != null && _equipmentView.CurrentUnit.Guard != null)
            {
                _signatureUnitButton.interactable = true;
                _signatureUnitTickGameObject.SetActive(_squadController.CurrentSquad.SignatureUnitIndex.HasValue
                                                       && _squadController.CurrentSquad.SignatureUnitIndex.Value == _equipmentView.CurrentUnitIndex);
            }
            else
            {
                _signatureUnitButton.interactable = false;
                _signatureUnitTickGameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Clicking the current signature unit clears the index to null, and clicking any other
        /// unit moves the index to it. Either way the squad is flagged as modified and the tick is
        /// redrawn.
        /// </summary>
        public void SetSignatureUnitButtonClick() 
        {
            if (_squadController.CurrentSquad.SignatureUnitIndex == _equipmentView.CurrentUnitIndex)
            {
                _squadController.CurrentSquad.SignatureUnitIndex = null;
            }
            else
            {
                _squadController.CurrentSquad.SignatureUnitIndex = _equipmentView.CurrentUnitIndex;
            }
            
            _squadController.IsSquadModified = true;
            
            PopulateSignatureUnitTick();
        }
    }
}
