/*
 * Sets the linked tooltip's message to the translation of an identifier and category, once in
 * Start and again whenever Initialize supplies new values.
 */
namespace CaldaNex.View.Equipment
{
        using CaldaNex.UI.Tooltip;
        using Interfaces;
        using UnityEngine;
        using Zenject;

    public class TooltipDisplayerLocalizer : MonoBehaviour
    {
        [SerializeField]
        private string _identifier;
        [SerializeField]
        private string _category;
        [SerializeField]
        private TooltipDisplayer _tooltipDisplayer;
        private ILocalizationController _localizationController;

        [Inject]
        public void Construct(ILocalizationController localizationController)
        {
            _localizationController = localizationController;
        }

        void Start()
        {
            // Uses the identifier and category set in the Inspector unless Initialize has already
            // replaced them.
            UpdateTooltipDisplayerMessage();
        }

        public void Initialize(string identifier, string category)
        {
            _identifier = identifier;
            _category = category;
            // Updates the message at once, so a tooltip set up after Start shows the new text
            // without waiting.
            UpdateTooltipDisplayerMessage();
        }

        void UpdateTooltipDisplayerMessage()
        {
            _tooltipDisplayer.Message = _localizationController.GetTranslation(_identifier, _category);
        }
    }
}
