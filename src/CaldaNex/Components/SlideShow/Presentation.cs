using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex.Components.SlideShow
{
    /// <summary>
    /// Cycles through slides on a timer, keeps one selector per slide in sync, and lets a slide's
    /// button switch views through a ChangeViewSignal.
    /// </summary>
    public class Presentation : MonoBehaviour, IInitializable, IDisposable
    {
        [Serializable]
        public class Settings
        {
            public float automaticChangeToNextSlideTimer;
            public bool  instant;

            public static Settings Default
            {   
                get
                {
                    return new Settings()
                    {
                        automaticChangeToNextSlideTimer = 10f,
                        instant = true
                    };                    
                }
            }
        }
        
        public class Data
        {
            public readonly List<Slide.Data> Slides;

            public Data(List<Slide.Data> slides)
            {
                Slides = slides;
            }
        }
        
        private ICoroutineController _coroutineController;
        private SignalBus _signalBus;
         
        private Slide.Factory _slideFactory;
        private SlideSelector.Factory _slideSelectorFactory;
        private FusionTimer _timer;
        
        private List<Slide.Data> _slideData;
        private List<SlideSelector> _slideSelectors;
        private Slide _slide;
        private int _index;

        [SerializeField]
        private Presentation.Settings _settings;

        [SerializeField]
        private RectTransform _slideSelectorParent;
        
        [SerializeField]
        private RectTransform _slideParent;
        
        [SerializeField]
        private TextMeshProUGUI _header;
        
        [SerializeField]
        private TextMeshProUGUI _subLine;
        
        [SerializeField]
        private CanvasGroup _canvasGroup;
        
        [SerializeField]
        private bool _listenForData;
        

        [Inject] 
        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        public void Construct(Slide.Factory factory, FusionTimer timer, SlideSelector.Factory slideSelectorFactory, SignalBus signalBus, ICoroutineController coroutineController)
        {
            _coroutineController = coroutineController;
            _signalBus = signalBus;
            _slideSelectors = new List<SlideSelector>();
            _slideData = new List<Slide.Data>();
            _slideSelectorFactory = slideSelectorFactory;
            _timer = timer;
            _slideFactory = factory;
            // The serialized settings are always replaced with the defaults here (10 seconds per
            // slide).
            _settings = Settings.Default;
        }

        private void TimerOnOnTimerComplete(object sender, TimerCompleteArgs args)
        {
            // Advances to the next slide and wraps to the first after the last. With no slides the
            // index ends at 0 and the presentation closes.
            _index++;
            
            if (_index >= _slideData.Count)
            {
                _index = 0;
            }

            if (_slideData.Count >= 0 && _index < _slideData.Count)
            {
                OnSlideSelectorClicked(_slideData[_index]);
                return;
            }
            
            Close();
        }

        public void StartPresentation(Data data)
        {
            // note: early bail out of the function because the data contains nothing
            if (data?.Slides == null)
            {
                return;
            }

            // note: early bail out of the function if the presentation needs to display something, but contains nothing
            if (data.Slides.Count == 0)
            {
                return;
            }
            
            // note: reset the index, set the slide data, set the current slide data
            _index = 0;
            // The caller's list is kept by reference, so ClearSlides in Close also empties that
            // list.
            _slideData = data.Slides;
            // The single Slide made in Initialize is reused and re-filled for each slide, so
            // Initialize must run before this.
            SetSlideData(_slideData[_index]);

            // note: show the slide
            _slide.Show();
            
            // note: set the timer for the slides
            _timer.SetTimer(_settings.automaticChangeToNextSlideTimer);

            // note: populate the slide selection for the user
            PopulateSlideSelector();
            
            // note; we are done, start the presentation and enable the canvas
            gameObject.SetActive(true);
        }

        private void SetSlideData(Slide.Data activeSlide)
        {
            // note: build the slide
            _slide.Construct(activeSlide, _slideParent);

            // note: set text fields if available
            if (_header)
            {
                _header.text = activeSlide.Title;
            }

            if (_subLine)
            {
                _subLine.text = activeSlide.SubLine;
            }

            if (_slide.Button != null)
            {
                if (activeSlide.State != States.None)
                {
                    var state = activeSlide.State;
                    // The listener captures this slide's state. Slide.Construct removes all
                    // listeners, so each slide has only its own handler.
                    _slide.Button.onClick.AddListener(() =>
                    {
                        _signalBus.Fire(new ChangeViewSignal(state, null, false));
                    });
                    _slide.Button.gameObject.SetActive(true);
                }
                else
                {
                    _slide.Button.gameObject.SetActive(false);
                }
            }

            // A slide's Seconds is added to the current time to get the countdown end. Empty
            // slides use -1, which puts that time in the past.
            _slide.SetTimer(DateTime.Now.AddSeconds(activeSlide.Seconds));
        }

        private void PopulateSlideSelector()
        {
            // note: clear current slide selectors
            _slideSelectorParent.DestroyChildren();
            _slideSelectors.Clear();

            // note: build new slide selectors
            for (var index = 0; index < _slideData.Count; index++)
            {
                // note: instantiate a new selector
                var selector = _slideSelectorFactory.Create(_slideData[index], _slideSelectorParent);
                
                // note: keep track of the new slide selector
                _slideSelectors.Add(selector);
                
                // note: set the initial value
                selector.SetSelected(index == _index);
            }
        }

        private void OnSlideSelectorClicked(Slide.Data data)
        {
            // note: find the index of the current selection. If we can't find it return.
            var index = _slideData.IndexOf(data);
            // Slide data that is not in the current list, including signals meant for another
            // presentation, is ignored.
            if (index < 0)
            {
                return;
            }
            
            // note: update the index, this will allow switching to multiple sections
            _index = index;
            
            // note: update the selection state of the slide selectors
            for (var i = 0; i < _slideSelectors.Count; i++)
            {
                _slideSelectors[i].SetSelected(_index == i);
            }
            // SetSlideData also calls Construct, so the slide is built twice here.
            _slide.Construct(data, _slideParent);
            SetSlideData(data);

            // note: reset the timer for auto activation of the next slide
            _coroutineController.RunNextFrame(() =>
            {
                _timer.SetTimer(_settings.automaticChangeToNextSlideTimer);
            });
        }
        
        public void Close()
        {
            _slide.Hide();
            
            // note: remove data and visual companions
            ClearSlides();
            
            // note: stop timer
            _timer.Terminate = true;
            
            // note: close the canvas
            gameObject.SetActive(false);
        }

        private void ClearSlides()
        {
            _slideData.Clear();
            _slideSelectorParent.DestroyChildren();
        }

        public void Initialize()
        {
            // Creates the one Slide instance that is reused for every slide.
            _slide = _slideFactory.Create(Slide.Data.Empty, _slideParent);
            _signalBus.Subscribe<Slide.Data>(OnSlideSelectorClicked);

            if (_listenForData)
            {
                _signalBus.Subscribe<Data>(StartPresentation);
            }
            
            _timer.OnTimerComplete += TimerOnOnTimerComplete;
            // Hidden until StartPresentation runs; the canvas alpha is set to fully opaque
            // beforehand.
            gameObject.SetActive(false);
            
            
            if (_canvasGroup)
            {
                _canvasGroup.alpha = 1f;
            }
        }

        public void Dispose()
        {
            _signalBus.Unsubscribe<Slide.Data>(OnSlideSelectorClicked);
            if (_listenForData)
            {
                _signalBus.Unsubscribe<Data>(StartPresentation);
            }
            
            _timer.Terminate = true;
        }
    }
}
