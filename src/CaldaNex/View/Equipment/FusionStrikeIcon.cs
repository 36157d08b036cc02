/*
 * Shows or hides a fusion strike icon and binds its tooltip to the strike's id under a fixed
 * tooltip category. Hiding also disables the button along with the icon object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.View.Equipment
{
    public class FusionStrikeIcon : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private TooltipDisplayerLocalizer _tooltipDisplayerLocalizer;

        [SerializeField] private GameObject _iconGameObject;

        private const string Category = "Tooltips/SpecialAttacks";

        public void Initialize(int fusionStrikeId)
        {
            // The tooltip key is the id in decimal, so 12 becomes "12".
            var id = fusionStrikeId.ToString();
            _tooltipDisplayerLocalizer.Initialize(id, Category);
        }

        public void Show()
        {
            _button.enabled = true;
            _iconGameObject.SetActive(true);
        }

        public void Hide()
        {
            _button.enabled = false;
            _iconGameObject.SetActive(false);
        }
    }
}
