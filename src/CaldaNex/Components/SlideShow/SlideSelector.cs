/*
 * Builds one selector per slide. Each holds that slide's Data and shows a selected or a default
 * image. A click fires the Data itself on the SignalBus. Presentation subscribes to that signal
 * type and switches to the matching slide, then calls SetSelected on every selector.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.Components.SlideShow
{
    public class SlideSelector : MonoBehaviour
    {
        public class Factory : PlaceholderFactory<Slide.Data, RectTransform, SlideSelector>
        {}
        
        private Slide.Data           _data;
        private SignalBus            _signalBus;
        
        [SerializeField]
        private FusionButton        _button;
        
        [SerializeField]
        private Image               _selectedImage;
        
        [SerializeField]
        private Image               _defaultImage;
        
        [Inject]
        public void Construct(Slide.Data data, SignalBus signalBus, RectTransform parent )
        {
            transform.SetParent(parent, false);
            _signalBus  = signalBus;
            _data       = data;
            
            // The listener is added on each Construct call and nothing here removes it.
            _button.onClick.AddListener(ActivateSlide);
        }

        public void SetSelected(bool isSelected)
        {
            // With no data, both images stay hidden whatever isSelected is.
            if (_data == null)
            {
                _selectedImage.gameObject.SetActive(false);
                _defaultImage.gameObject.SetActive(false);
                return;
            }
            
            _selectedImage.gameObject.SetActive(isSelected);
            _defaultImage.gameObject.SetActive(!isSelected);
        }
        
        private void ActivateSlide()
        {
            if (_data == null)
            {
                return;
            }
            
            // The signal is the same Data instance the selector was created with. Presentation
            // finds it with IndexOf in its list, and Data does not override equality, so that
            // search matches by reference.
            _signalBus.Fire(_data);
        }
    }
}
