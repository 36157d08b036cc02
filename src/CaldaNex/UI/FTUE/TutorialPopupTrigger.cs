/*
 * Lifts one UI canvas above the tutorial dialogue while a tutorial step points at it. On
 * ActivationString, MoveToFront raises the canvas sorting order, adds arrows or a border prefab,
 * and invokes OnActivation(true). On CompletonString or CompletonSecondary, MoveToDefault puts
 * back the saved sorting, hides the arrows, removes the border and invokes OnActivation(false).
 * The border path also fires Background3DHoleSignal, so DialoguePopup hides or restores its
 * background. isInitialized keeps the signal subscription to one, whether Construct or Initialize
 * makes it.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.FTUE;
using CaldaNex.Interfaces;
using JetBrains.Annotations;
using MovementEffects;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Zenject;

namespace CaldaNex.UI.FTUE
{
	public class TutorialPopupTrigger : MonoBehaviour, IInitializable, IDisposable
	{
		public enum TutorialArrowPosition
		{
			None,
			Left,
			Right,
			Top,
			Bottom,
		}
		
		[Serializable]
		public class PopupTriggerAction : UnityEvent<bool> { }

		[FormerlySerializedAs("OnActation")]
		[SerializeField]
		PopupTriggerAction OnActivation;

		[SerializeField]
		Canvas canvas;

		[SerializeField]
		private TutorialHooks ActivationString;

		[SerializeField]
		private TutorialHooks CompletonString;

		[SerializeField]
		private TutorialHooks CompletonSecondary;

		[SerializeField]
		RectTransform HoleInBackground;

		/// <summary>
		/// if a boarder prefab is attached, it will instantiate this boarder prefab, block raycasts, and append the HoleInBackground if set.
		/// </summary>
		[SerializeField] private GameObject _boarderPrefab;

		[SerializeField] private TutorialArrowPosition ArrowPosition;

		private GameObject _boarder;
		DialogueHoleArrowContainer _arrowContainer;
		
		SignalBus               _signalBus;
		ICoroutineController    _coroutine;
		IFTUEController         _ftueController;

		private int oldLayer;
		private bool canvasSortingWasOverride;

		private bool isInitialized;

		private void Awake()
		{
			if (canvas)
			{
				canvasSortingWasOverride = canvas.overrideSorting;
				oldLayer = canvas.sortingOrder;
			}
		}
		
		[Inject]
		public void Construct(SignalBus signalBus, ICoroutineController coroutineController, IFTUEController ftueController)
		{
			_ftueController = ftueController;
			
			_coroutine = coroutineController;
			_signalBus = signalBus;

			// Without the popup canvas there is no sorting reference yet, so subscribing waits for
			// Initialize.
			if (DialoguePopup.Canvas == null)
			{
				return;
			}

			if (isInitialized)
			{
				return;
			}
			
			isInitialized = true;
			
			_signalBus?.Subscribe<TutorialSignal>(OnSignalReceived);
		}

		public void Initialize()
		{
			if (isInitialized)
			{
				return;
			}

			isInitialized = true;
			
			_signalBus?.Subscribe<TutorialSignal>(OnSignalReceived);
		}

		public void Dispose()
		{
			// Unity's overloaded null check is true once this component is destroyed; returning
			// here avoids touching destroyed objects.
			if (this == null)
			{
				return;
			}
			
			if (!isInitialized)
			{
				return;
			}
			
			MoveToDefault();

			if (_arrowContainer)
			{
				Destroy(_arrowContainer.gameObject);
				_arrowContainer = null;
			}
			
			isInitialized = false;

			// TryUnsubscribe tolerates a handler that is no longer registered.
			_signalBus?.TryUnsubscribe<TutorialSignal>(OnSignalReceived);
		}

		public void OnDisable()
		{
			// Outside a tutorial, enabling or disabling the object restores the saved sorting and
			// removes any border.
			if (!_ftueController.TutorialIsInProgress)
			{
				MoveToDefault();
			}
		}

		public void OnEnable()
		{
			if (!_ftueController.TutorialIsInProgress)
			{
				MoveToDefault();
			}
		}

		void OnSignalReceived(TutorialSignal signal)
		{
			// //disable everything and cleanup input blockers
			if (!_ftueController.TutorialIsInProgress)
			{
				// On this path only the arrows are destroyed; sorting and the border are not
				// restored.
				if (_arrowContainer)
				{
					Destroy(_arrowContainer.gameObject);
					_arrowContainer = null;
				}
				return;
			}
			
			if (signal.Trigger == ActivationString)
			{
				_coroutine.RunCoroutine(MoveToFront());
				return;
			}
			// CompletonSecondary counts only for non-Empty signals, so a secondary hook left as
			// Empty does not match every Empty signal.
			if (signal.Trigger == CompletonString || (signal.Trigger != TutorialHooks.Empty && signal.Trigger == CompletonSecondary))
			{
				MoveToDefault();
				return;
			}

		}

		IEnumerator<float> MoveToFront()
		{
			if (!_ftueController.TutorialIsInProgress)
			{
				//No Tutorial remain in default position.
				yield break;
			}
			
			if (canvas != null)
			{
				if (!canvas.gameObject.activeInHierarchy)
				{
					canvas.gameObject.SetActive(true);
				}

				while (!canvas.isActiveAndEnabled)
				{
					yield return Timing.WaitForOneFrame;
					if (this == null)
					{
						yield break;
					}
				}
				
				// The original values are saved so that MoveToDefault can restore them; a second
				// activation before completion finds them lifted and keeps the saved ones.
				if (!canvas.overrideSorting || canvas.sortingOrder != DialoguePopup.Canvas.sortingOrder + 1)
				{
					canvasSortingWasOverride = canvas.overrideSorting;
					oldLayer = canvas.sortingOrder;
				}
				canvas.overrideSorting = true;
				// For example, with the popup canvas at sorting order 10, this canvas is set to 11
				// and draws above the dialogue.
				canvas.sortingOrder = DialoguePopup.Canvas.sortingOrder + 1;

				if (!_boarderPrefab && ArrowPosition != TutorialArrowPosition.None)
				{
					if (_arrowContainer == null)
					{
						var obj = Resources.Load<GameObject>("UI/Common/Arrows");
						if (obj)
						{
							_arrowContainer = Instantiate(obj).GetComponent<DialogueHoleArrowContainer>();
							// The parent is HoleInBackground if set, else the canvas, else this
							// object. Zero offsets make the arrow rect match its anchors in that
							// parent.
							_arrowContainer.transform.SetParent(HoleInBackground ? HoleInBackground : canvas ? canvas.gameObject.transform : transform);
							_arrowContainer.transform.localScale = Vector3.one;
							_arrowContainer.transform.localPosition = Vector3.zero;
							var rect = _arrowContainer.transform as RectTransform;
							rect.offsetMin = rect.offsetMax = Vector2.zero;
						}
					}

					if (_arrowContainer)
					{
						_arrowContainer.SetDirection(ArrowPosition);
					}
				}
			}

			// After one frame the tutorial is checked again, since it may have ended while the
			// canvas was coming up.
			yield return Timing.WaitForOneFrame;
			
			if (this == null)
			{
				yield break;
			}
			
			
			if (!_ftueController.TutorialIsInProgress)
			{
				//no tutorial remain in default position.
				MoveToDefault();
				yield break;
			}
			
			OnActivation?.Invoke(true);

			if (_boarderPrefab)
			{
				// The previous border is destroyed first. If it also served as the arrow
				// container, that reference is dropped so the new border's container is picked up.
				if (_boarder)
				{
					if (_arrowContainer && _arrowContainer.gameObject == _boarder)
					{
						_arrowContainer = null;
					}
					Destroy(_boarder);
				}
				GameObject instance = (GameObject) Instantiate(_boarderPrefab);
				instance.transform.SetParent(HoleInBackground? HoleInBackground : canvas ? canvas.gameObject.transform : transform);

				if (!_arrowContainer)
				{
					_arrowContainer = instance.GetComponent<DialogueHoleArrowContainer>();
				}
				instance.transform.localScale = Vector3.one;
				instance.transform.localPosition = Vector3.zero;
				var rect = instance.transform as RectTransform;
				rect.offsetMin = rect.offsetMax = Vector2.zero;
				instance.gameObject.SetActive(true);
				_boarder = instance;

				// After one frame, every child canvas of the border, including inactive ones, is
				// enabled and set to the same raised order as the lifted canvas.
				yield return Timing.WaitForOneFrame;
				instance.GetComponentsInChildren<Canvas>(true).ForEach(c =>
				{
					c.enabled = true;
					c.overrideSorting = true;
					c.sortingOrder = DialoguePopup.Canvas.sortingOrder + 1;
				});

				// DialoguePopup responds by hiding its active component's background.
				_signalBus.Fire(new DialoguePopup.Background3DHoleSignal(true, ArrowPosition));

				if (_arrowContainer)
				{
					_arrowContainer.SetDirection(ArrowPosition);
				}
			}
			else if (ArrowPosition != TutorialArrowPosition.None)
			{
				// If the container was created before the frame wait, it is reused here and only
				// its direction is set again.
				if (_arrowContainer == null)
				{
					var obj = Resources.Load<GameObject>("UI/Common/Arrows");
					if (obj)
					{
						_arrowContainer = Instantiate(obj).GetComponent<DialogueHoleArrowContainer>();
						_arrowContainer.transform.SetParent(HoleInBackground ? HoleInBackground : canvas ? canvas.gameObject.transform : transform);
						_arrowContainer.transform.localScale = Vector3.one;
						_arrowContainer.transform.localPosition = Vector3.zero;
						var rect = _arrowContainer.transform as RectTransform;
						rect.offsetMin = rect.offsetMax = Vector2.zero;
					}
				}
 
				if (_arrowContainer)
				{
					_arrowContainer.SetDirection(ArrowPosition);
				}
			}
		}
		
		void MoveToDefault()
		{
			if (canvas)
			{
				// These are the values saved in Awake, or in MoveToFront if it ran.
				canvas.overrideSorting = canvasSortingWasOverride;
				canvas.sortingOrder = oldLayer;
			}
			
			if (_arrowContainer)
			{
				_arrowContainer.SetDirection(TutorialArrowPosition.None);
			}

			OnActivation?.Invoke(false);

			// The hole signal is sent only when a border exists, so DialoguePopup restores its
			// background only after a border was shown.
			if (_boarder)
			{
				Destroy(_boarder);
				_signalBus.Fire(new DialoguePopup.Background3DHoleSignal(false, TutorialArrowPosition.None));
			}
		}
	}
}
