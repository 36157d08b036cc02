/*
 * Sets each formation slot image to the valid or invalid sprite, depending on whether any supplied
 * tile maps to that slot, is marked valid and has no obstacle. A null tile array leaves the
 * current sprites as they are.
 */
using System.Linq;
using CaldaNex.Data.Battle;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.View.Equipment
{
    public class FormationPositionsPanel : MonoBehaviour
    {
        [SerializeField, TabGroup("Formation")] private Image[] _formationContainers;
        [SerializeField, TabGroup("Formation")] private Sprite _validPositionSprite;
        [SerializeField, TabGroup("Formation")] private Sprite _invalidPositionSprite;

        private EquipmentView _equipmentView;

        public void Initialize(EquipmentView equipmentView)
        {
            _equipmentView = equipmentView;
        }

        public void SetPilotPositions(TileInfo[] infos)
        {
            if (infos == null)
            {
                return;
            }

            for (var i = 0; i < _formationContainers.Length; ++i)
            {
                // Tiles map to slots by col * 3 + row, so col 1, row 2 sets slot 5. A slot with no
                // matching tile gets the invalid sprite.
                var valid = infos.Any(p =>
                    (p.col * 3 + p.row) == i && p.isValid == true && p.obstacleID == null);

                _formationContainers[i].sprite = valid ? _validPositionSprite : _invalidPositionSprite;
            }
        }
    }
}
