/*
 * Drives a notification badge from an integer Value that subclasses override. CheckValues picks a
 * round or wider badge, shows or hides it, swaps the animator controller, writes the count or "9+"
 * into the labels and raises OnHasNotifications. Initialize runs once until the next Dispose: it
 * calls the OnInitialize hook, then the CheckData hook when _doRequest is set, then the first
 * refresh. CheckValues initializes lazily, so enabling the object is enough to start the badge.
 * Dispose calls OnDispose and lets a later Initialize run the hooks again.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Zenject;

namespace CaldaNex.View.Notices
{
    public class NotificationCounter : MonoBehaviour, IInitializable, IDisposable
    {
        /// <summary>
        /// A concrete subclass of the generic UnityEvent so the bool event can be serialized and
        /// wired up in the inspector.
        /// </summary>
        [Serializable]
        public class HasNotificationEvent : UnityEvent<bool> { }

        [SerializeField, TabGroup("Links")]
        private bool _useText;
        [SerializeField, TabGroup("Links")]
        private TextMeshProUGUI _label;
        /// <summary>
        /// FormerlySerializedAs keeps the values that were saved under the old field names.
        /// </summary>
        [FormerlySerializedAs("_indicatorRectTransform")][SerializeField, TabGroup("Links")]
        private RectTransform _rTRound;
        [FormerlySerializedAs("_indicatorRectTransformGreater")][SerializeField, TabGroup("Links")]
        private RectTransform _rTGreater;
        [SerializeField, TabGroup("Links")]
        private TextMeshProUGUI _labelGreater;
        [SerializeField, TabGroup("Links")]
        private bool _doRequest;
        
        [SerializeField, TabGroup("Animator")]
        private Animator _animator;
        [SerializeField, TabGroup("Animator")]
        private RuntimeAnimatorController _controllerNoNotice;
        [SerializeField, TabGroup("Animator")]
        private RuntimeAnimatorController _controllerNotice;
        
        [OdinSerialize]
        public HasNotificationEvent OnHasNotifications;

        private bool isInitialized;

        /// <summary>
        /// Without text the round badge is used for every value; with text, values up to 9 use the
        /// round badge and 10 or more use the wider one, so for example 12 picks _rTGreater.
        /// </summary>
        private RectTransform _notificationTransform
        {
            get
            {
                if (!_useText)
                {
                    return _rTRound;
                }

                if (Value <= 9)
                {
                    return _rTRound;
                }
                
                return _rTGreater;
            }
        }

        /// <summary>
        /// Defaults to 0 in this base class, so without an override or a set the badge stays
        /// hidden.
        /// </summary>
        public virtual int Value { get; protected set; }

        public void CheckValues()
        {
            // Initialize ends with its own CheckValues, so on a first call the refresh runs twice;
            // the flag that Initialize sets first stops the inner call from recursing.
            if (!isInitialized)
            {
                Initialize();
            }
            
            string text = string.Empty;

            if (Value <= 0)
            {
                if (_notificationTransform)
                {
                    _notificationTransform.gameObject.SetActive(false);

                    // The controller is swapped only when the animator and both controllers are
                    // assigned; otherwise the animator keeps its current controller.
                    if (_animator && _controllerNoNotice && _controllerNotice)
                    {
                        _animator.runtimeAnimatorController = _controllerNoNotice;
                    }
                }
            }
            else if (Value > 9)
            {
                // Example: with text on, a Value of 12 shows "9+" on _rTGreater.
                text = "9+";

                if (_notificationTransform)
                {
                    _notificationTransform.gameObject.SetActive(true);

                    if (_animator && _controllerNoNotice && _controllerNotice)
                    {
                        _animator.runtimeAnimatorController = _controllerNotice;
                    }
                }
            }
            else
            {
                text = Value.ToString();

                if (_notificationTransform)
                {
                    _notificationTransform.gameObject.SetActive(true);

                    if (_animator && _controllerNoNotice && _controllerNotice)
                    {
                        _animator.runtimeAnimatorController = _controllerNotice;
                    }
                }
            }

            // With text on, the badge shape not in use is hidden.
            if (_useText && _rTRound && _rTGreater && _rTGreater != _rTRound)
            {
                (Value > 9 ? _rTRound : _rTGreater).gameObject.SetActive(false);
            }

            // Without text only the badge shape signals a count, so the labels are blanked even
            // after a number was chosen.
            if (!_useText)
            {
                text = string.Empty;
            }

            if (_label)
            {
                _label.text = text;
            }

            // Both labels get the same string, so whichever badge is visible shows the count.
            if (_labelGreater)
            {
                _labelGreater.text = text;
            }

            // Listeners get true for any positive count, and false for zero or a negative count.
            OnHasNotifications?.Invoke(Value > 0);
        }

        /// <summary>
        /// Hook for subclasses to request fresh data; it is called from Initialize only when
        /// _doRequest is set.
        /// </summary>
        protected virtual void CheckData()
        {
        }

        public void Initialize()
        {
            if (isInitialized)
            {
                return;
            }

            // The flag is set before the hooks and the first refresh so that CheckValues, which
            // calls Initialize when the flag is clear, does not re-enter it.
            isInitialized = true;
            OnInitialize();

            if (_doRequest)
            {
                CheckData();
            }

            CheckValues();
        }

        protected virtual void OnInitialize()
        {
        }

        public void Dispose()
        {
            if (!isInitialized)
            {
                return;
            }

            // Clearing the flag lets a later Initialize or CheckValues run OnInitialize again.
            isInitialized = false;
            OnDispose();
        }

        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// Refreshes each time the object is enabled; the first time, this also triggers
        /// Initialize.
        /// </summary>
        void OnEnable()
        {
            CheckValues();
        }
    }
}
