/*
 * Shows the current unit's star rating as text and sets its border material by quality.
 */
using CaldaNex.Data.Equipment;
using CaldaNex.Interfaces;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Equipment
{
    public class StarPanel : MonoBehaviour
    {
        [SerializeField, TabGroup("Star")] private Localize _unitStarRatingLocalize;
        [SerializeField, TabGroup("Star")] private Image _starBackgroundBorderImage;

        private IAssetController _assetController;
        private EquipmentView _equipmentView;

        [Inject]
        private void Construct(IAssetController assetController) 
        {
            _assetController = assetController;
        }

        public void Initialize(EquipmentView equipmentView)
        {
            _equipmentView = equipmentView;
        }

        /// <summary>
        /// The rating is bound to PLAYER_STAR_RATING with two decimals, but the material uses the
        /// rating cast to int, which truncates. Example: 3.75 displays as "3.75" but picks the
        /// quality for 3.
        /// </summary>
        public void PopulateStarRatingPanel()
        {
            var starRating = _equipmentView.CurrentUnit.StarRating;

            _unitStarRatingLocalize.BindString("PLAYER_STAR_RATING", starRating.ToString("F2"));
            _starBackgroundBorderImage.material = _assetController.GetQualityMaterial(ItemQualityConverter.ConvertStarRating((int)starRating));
        }
    }
}
