/*
 * Runs the tutorial dialogue queue. A Signal on the SignalBus carries a list of payloads, and the
 * popup shows the first through either the partial or the full DialogueComponent.
 * TryShowNextDialogue then steps through the rest until Close hides the popup and fires
 * TutorialHooks.Continue. Background3DHoleSignal, fired by TutorialPopupTrigger, toggles the
 * active component's background. Construct must run before Initialize, because Initialize
 * subscribes through the injected bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.FTUE;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace CaldaNex.UI.FTUE
{
	public class DialoguePopup : MonoBehaviour, IInitializable, IDisposable
	{
		public class Background3DHoleSignal
		{
			public readonly bool hole;
			public readonly TutorialPopupTrigger.TutorialArrowPosition ArrowPosition;

			public Background3DHoleSignal(bool hole, TutorialPopupTrigger.TutorialArrowPosition arrowPosition)
			{
				this.hole = hole;
				ArrowPosition = arrowPosition;
			}
		}

		public class Signal
		{
			public readonly List<Payload> Messages;
			public readonly bool UseFull;

			public Signal(List<Payload> messages, bool useFull = false)
			{
				Messages = messages;
				UseFull = useFull;
			}
			public Signal(Payload message, bool useFull = false)
			{
				Messages = new List<Payload> {message};
				UseFull = useFull;
			}

			/// <summary>
			/// Used by Close(): its empty message list makes OnDialoguePopupTriggered close the
			/// popup.
			/// </summary>
			Signal()
			{
				Messages = new List<Payload>();
				UseFull = false;
			}

			[Serializable]
			public class Payload
			{
				public string textTerm;
				public string videoTerm;
				public long speaker;
				public bool chatPositionTop;
				public bool speakerPositionLeft;
				[FormerlySerializedAs("useFull")] public bool usePortrait;
				public bool close;
				public Action callback;
				public bool isBlock;
				public string trigger;
				public bool isTransparentBG;
				public bool keepOpenOnClick;
				public bool hideHeader;
				public bool showContinue;
			}

			public static Signal Close()
			{
				return new Signal();
			}
		}

		/// <summary>
		/// The first constructed popup sets this, and later ones leave it alone.
		/// TutorialPopupTrigger raises its canvases one sorting step above it.
		/// </summary>
		public static Canvas Canvas { get; private set; }

		[SerializeField] private Canvas _myCanvas;
		[SerializeField] private DialogueComponent _partialComponent;
		[SerializeField] private DialogueComponent _fullComponent;
		[SerializeField] private bool useFullComponent;
		SignalBus _signalBus;
		DialogueComponent ActiveComponent => useFullComponent ? _fullComponent : _partialComponent;

		[Inject]
		public void Construct(SignalBus signalBus)
		{
			if (Canvas == null)
				Canvas = _myCanvas;
			
			_signalBus = signalBus;
		}

		private List<Signal.Payload> _payloads;
		private int _payloadIndex;

		public void Initialize()
		{
			this.gameObject.SetActive(false);
			_signalBus.Subscribe<Signal>(OnDialoguePopupTriggered);
			_signalBus.Subscribe<Background3DHoleSignal>(OnHoleSignal);
		}

		public void Dispose()
		{
			_signalBus.Unsubscribe<Signal>(OnDialoguePopupTriggered);
			_signalBus.Unsubscribe<Background3DHoleSignal>(OnHoleSignal);
		}
		private void OnHoleSignal(Background3DHoleSignal obj)
		{
			ActiveComponent?.UsingBlockerPrefab(obj.hole);
		}

		private void OnDialoguePopupTriggered(Signal signal)
		{
			this._payloads = signal.Messages;
			_payloadIndex = 0;
			var first = this._payloads?.FirstOrDefault();

			// A null list, an empty list or a null first entry all close the popup instead of
			// showing anything.
			if (first == null || signal.Messages == null || signal.Messages.Count == 0)
			{
				Close();
				return;
			}

			// The old component is hidden and reset before the flag changes, because
			// ActiveComponent reads that flag.
			if (signal.UseFull != useFullComponent)
			{
				ActiveComponent?.gameObject.SetActive(false);
				ActiveComponent?.Reset();
			}

			useFullComponent = signal.UseFull;

			ShowDialogue(first);
		}
		
		void ShowDialogue(Signal.Payload payload)
		{
			ActiveComponent?.ShowDialogue(payload);
			gameObject.SetActive(true);
		}

		public void TryShowNextDialogue()
		{
			// A payload with keepOpenOnClick ignores the advance. Otherwise, with three payloads,
			// clicks move the index 0 to 1 to 2, and the click on index 2 reaches 3 and closes.
			if (_payloadIndex < _payloads.Count && _payloads[_payloadIndex].keepOpenOnClick)
			{
				return;
			}
			
			_payloadIndex++;

			if (_payloadIndex >= _payloads.Count)
			{
				Close();
				return;
			}

			ShowDialogue(_payloads[_payloadIndex]);
		}

		public void Close()
		{
			bool wasActive = gameObject.activeInHierarchy;
			ActiveComponent?.Reset();
			// _payloads is the list object the signal carried, so this also empties the sender's
			// list.
			_payloads?.Clear();
			_payloadIndex = 0;
			gameObject.SetActive(false);

			// Continue fires only if the popup was showing, so closing an already hidden popup
			// sends nothing.
			if (wasActive)
			{
				_signalBus.Fire(new TutorialSignal(TutorialHooks.Continue));
			}
		}
	}
}
