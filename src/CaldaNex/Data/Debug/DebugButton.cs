/*
 * Unity button whose label, description and click action Zenject fills in from a DebugRequest
 * through Construct when the nested Factory creates it. OnClick invokes the stored action, so
 * Construct must have run first; otherwise the unset action throws a NullReferenceException.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace CaldaNex.Data.Debug
{
    public class DebugButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private UnityAction _onClick;
    
        public void OnClick()
        {
            _onClick.Invoke();
        }

        [Inject]
        public void Construct(DebugRequest request)
        {
            _label.text = request.text;
            _description.text = request.description;
            _onClick = request.onClick;
        }
    
        public class Factory : PlaceholderFactory<DebugRequest, DebugButton>
        {
        }
    }
}
