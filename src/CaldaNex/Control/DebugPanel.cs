/*
 * Debug UI panel that adds and removes buttons in a container in response to Signal messages on a
 * Zenject SignalBus, and keeps a debug e-mail address in PlayerPrefs. Construct must run first,
 * since it creates the button dictionary that the signal handler reads. Initialize then subscribes
 * and fills the input field from PlayerPrefs, and Dispose unsubscribes. Buttons are keyed by the
 * request description, so each description maps to at most one live button.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Debug;
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control 
{
    public class DebugPanel : MonoBehaviour, IInitializable, IDisposable 
    {
        private SignalBus _signalBus;
        private DebugButton.Factory _debugButtonFactory;
        /// <summary>
        /// Maps each request description to the button made for it; Add and Remove look requests up
        /// by this key only.
        /// </summary>
        private Dictionary<string, DebugButton> _buttons;

        [SerializeField]
        private RectTransform _container;

        [SerializeField]
        private TMP_InputField _input;
        
        [Inject]
        public void Construct(SignalBus signalBus, DebugButton.Factory debugButtonFactory) 
        {
            _buttons = new Dictionary<string, DebugButton>();
            
            _signalBus = signalBus;
            _debugButtonFactory = debugButtonFactory;
            
            // Calls DestroyChildren on the container before the factory adds any button to it.
            _container.DestroyChildren ();
        }

        public void Initialize() 
        {
            // Subscribes before the input check, so buttons still respond to signals when no input
            // field is assigned.
            _signalBus.Subscribe<Signal> (OnDebugSignalReceived);

            if (!_input) 
            {
                return;
            }

            if (PlayerPrefs.HasKey ("debug_player_email")) 
            {
                _input.text = PlayerPrefs.GetString ("debug_player_email");
            }
        }

        public void Dispose() 
        {
            // TryUnsubscribe rather than Unsubscribe lets Dispose run even if Initialize never
            // subscribed.
            _signalBus.TryUnsubscribe<Signal> (OnDebugSignalReceived);
        }

        /// <summary>
        /// Stores the input field's text as the debug e-mail only when it is non-blank and passes
        /// IsEmail. If a value is already stored and equals the email argument, nothing is written;
        /// otherwise the text replaces it and the stored account number is reset to 0. A first-time
        /// store writes only the address.
        /// </summary>
        public void SetDebugEmail(string email) 
        {
            if (!_input) 
            {
                return;
            }

            if (string.IsNullOrWhiteSpace (_input.text)) 
            {
                return;
            }

            if (!_input.text.IsEmail ()) 
            {
                return;
            }
            
            if (PlayerPrefs.HasKey ("debug_player_email")) 
            {
                //Check if it's  the same, then simply return from method
                if (PlayerPrefs.GetString ("debug_player_email") == email) 
                {
                    return;
                }

                //If there's no match then only, change the email id and set the account number to 0
                PlayerPrefs.SetString ("debug_player_email", _input.text);
                PlayerPrefs.SetInt ("debug_player_account_number", 0);
            } 
            else 
            {
                PlayerPrefs.SetString ("debug_player_email", _input.text);
            }

            // Writes the changed keys to disk; every early return above skips this.
            PlayerPrefs.Save ();
        }

        private void OnDebugSignalReceived(Signal obj) 
        {
            // A Signal built with no arguments carries an empty array, so nothing is processed.
            foreach (DebugRequest i in obj.Request) 
            {
                ProcessActions (i);
            }
        }

        private void ProcessActions(DebugRequest debugRequest) 
        {
            switch (debugRequest.action) 
            {
                case DebugRequest.EAction.Add:

                    // A second Add with the same description is ignored; return ends only this
                    // request, since the caller loops over the rest.
                    if (_buttons.ContainsKey (debugRequest.description)) 
                    {
                        return;
                    }

                    DebugButton button = _debugButtonFactory.Create (debugRequest);
                    // The factory is given only the request, so the button is placed into the
                    // container here.
                    button.transform.SetParent (_container);
                    _buttons.Add (debugRequest.description, button);
                    break;
                
                case DebugRequest.EAction.Remove:

                    if (!_buttons.ContainsKey (debugRequest.description)) 
                    {
                        return;
                    }

                    DebugButton foundButton = _buttons[debugRequest.description];
                    if (foundButton != null) 
                    {
                        Destroy (foundButton.gameObject);
                        _buttons.Remove (debugRequest.description);
                    }

                    break;
            }
        }

        public class Signal 
        {
            public readonly DebugRequest[] Request;

            public Signal(params DebugRequest[] request) 
            {
                Request = request;
            }
        }
    }
}
