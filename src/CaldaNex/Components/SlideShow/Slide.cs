/*
 * Shows one slide built from a Data record: an image, optional title, description and sub-line
 * texts, an optional countdown and an optional button. The Zenject Factory passes the Data and a
 * parent to Construct. Construct can be called again on the same instance to show other data, as
 * Presentation does when slides change. Show and Hide switch the CanvasGroup alpha and the
 * GameObject's active state together. SetTimer decides from a target time whether the countdown is
 * visible.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.Components.SlideShow
{
    /// <summary>
    /// Construct fetches this CanvasGroup, and Show and Hide change its alpha, so the component has
    /// to be present.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class Slide : MonoBehaviour
    {
        public class Data
        {
            public States   State;
            public Sprite   Sprite;
            public string   Title;
            public string   Description;
            public string   SubLine;
            public int      Index;
            public long     Seconds;

            /// <summary>
            /// Each read returns a new instance. Seconds of -1 makes a target time that is already
            /// past when Presentation adds it to DateTime.Now, so SetTimer hides the countdown.
            /// State None makes Presentation hide the button.
            /// </summary>
            public static Data Empty
            {
                get
                {
                    return new Data()
                    {
                        Sprite = null,
                        Title = string.Empty,
                        Description = string.Empty,
                        SubLine = string.Empty,
                        Index = 0,
                        Seconds = -1,
                        State = States.None
                    };
                }
            }
        }
        /// <summary>
        /// The factory's type arguments line up with Construct's parameters (Data, then
        /// RectTransform), which is how Zenject passes them in.
        /// </summary>
        public class Factory : PlaceholderFactory<Data, RectTransform,Slide>{}
        
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private Image                           _image;
        
        [SerializeField]
        private TextMeshProUGUI                 _title;
        
        [SerializeField]
        private TextMeshProUGUI                 _description;
        
        [SerializeField]
        private TextMeshProUGUI                 _subLine;
        
        [SerializeField]
        private TextMeshProTimer                _timer;
        
        [SerializeField]
        private Button                          _button;
        public Button                           Button { get { return _button; } }
        public Data                             SlideData { get; private set; }
        public int                              Index { get; set; } 
        public RectTransform                    RectTransform { get { return transform as RectTransform; } }
        
        [Inject]
        public void Construct(Data data, RectTransform parent)
        {
            // Passing false keeps the slide's local layout values under the new parent instead of
            // keeping its world position.
            transform.SetParent(parent, false);
            // Unlike the text fields and the button, _image has no null check, so the prefab must
            // assign it before Construct runs.
            _image.overrideSprite               = data.Sprite;
            
            if (_title)
            {
                _title.text                     = data.Title;
            }

            if (_description)
            {
                _description.text               = data.Description;
            }

            if (_subLine)
            {
                _subLine.text                   = data.SubLine;
            }

            if (_timer)
            {
                _timer.gameObject.SetActive(false);
            }
            
            if (_button)
            {
                // Clearing listeners on every Construct stops a handler added for an earlier slide
                // from firing along with the one Presentation adds for the new slide.
                _button.onClick.RemoveAllListeners();
            }
            
            Index                               = data.Index;
            SlideData                           = data;
            // _canvasGroup is only set here, so Show and Hide depend on Construct having run
            // first.
            _canvasGroup                        = GetComponent<CanvasGroup>();
        }

        public void Show()
        {
            _canvasGroup.alpha = 1;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            _canvasGroup.alpha = 0;
            gameObject.SetActive(false);
        }

        public void SetTimer(DateTime refresh)
        {
            // note: if there is no timer attached to this slide , exit the function
            if(_timer == null)
            {
                return;
            }

            // note: if we are allowed to immediately skip to the next section
            if (DateTime.Now >= refresh)
            {
                // Once the target time has passed, no countdown is shown. For example, Seconds -1
                // gives a target one second ago.
                _timer.gameObject.SetActive(false);
                return;
            }

            // note: set the timer of the current slide
            _timer.gameObject.SetActive(true);
            // The timer gets the current time as its start and the target as its end. For example,
            // Seconds 30 shows a countdown over the next 30 seconds.
            _timer.SetTimer(DateTime.Now, refresh);
        }
    }
}
