/*
 * On click, unless Disabled is set, fires a Tooltip.Signal on the injected SignalBus carrying this
 * object's message, arrow direction and own RectTransform.
 */
using UnityEngine;
using Zenject;

namespace CaldaNex.UI.Tooltip
{
    [RequireComponent(typeof(RectTransform))]
    public class TooltipDisplayer : MonoBehaviour
    {
        [SerializeField]
        [Multiline]
        string _message;

        [SerializeField]
        Tooltip.ArrowDirection _arrowDirection;

        RectTransform _rectTransform;
        SignalBus _tooltipSignal;

        /// <summary>
        /// Replaces the message sent by later clicks; it cannot be read back.
        /// </summary>
        public string Message { set => _message = value; }
        public bool Disabled { get; set; }

        [Inject]
        public void Construct(SignalBus tooltipSignal)
        {
            _tooltipSignal = tooltipSignal;
        }

        void Awake()
        {
            // The RequireComponent attribute ensures this lookup finds a RectTransform.
            _rectTransform = GetComponent<RectTransform>();
        }

        public void OnClicked()
        {
            if(Disabled)
            {
                return;
            }

            _tooltipSignal.Fire(new Tooltip.Signal(_message, _arrowDirection, _rectTransform));
        }
    }
}
