/*
 * Loads the effect object for one attack, stops its PlayableDirector, and then plays or pauses it
 * on request. SetActionSequence has to run first. It fills CurrentDirector and the timeline asset
 * that PlayTimeline, TogglePauseTimeline and clipCaps all read. It returns the timeline length
 * plus one second.
 */
using System.Linq;
using CaldaNex.Battle;
using CaldaNex.Data.Battle;
using ActionR = CaldaNex.Data.Battle.ActionId;
using CaldaNex.Data.FTUE;
using CaldaNex.Effects;
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Zenject;


namespace CaldaNex.Battle.TimelinePlayer
{
	public class TimelineController : MonoBehaviour, ITimelineClipAsset
	{
		public GameObject TimelineGameObject;
		public PlayableDirector CurrentDirector;
		public ActionSequenceData ActionSequence { get; set; }
		public IBattleResourceHandler BattleResourceHandler { get; set; }
		public bool isPaused { get; private set; }

		private SignalBus _signalBus;
		private TimelineAsset _currentTimeline;

		[Inject]
		public void Construct(IBattleResourceHandler resourceHandler, SignalBus signalBus)
		{
			// A handler assigned before injection is kept rather than replaced.
			if (BattleResourceHandler == null)
			{
				BattleResourceHandler = resourceHandler;
			}
			_signalBus = signalBus;
		}

		public float SetActionSequence(ActionSequenceData actionSequence)
		{
			ActionSequence = actionSequence;


			// Effects from the previous sequence are cleared before a new one is fetched.
			BattleResourceHandler.DespawnEffects();

			//vars for readability
			if (ActionSequence.ActionId == ActionR.Basic_Attack)
			{
				var shotID = actionSequence.Attacker.standardShotID;
				TimelineGameObject = BattleResourceHandler.GetEffect(EffectType.Basic, shotID, this);
			}
			else
			{
				// First throws if the attacker lists no special shots.
				var shotID = actionSequence.Attacker.specialShotIDs.First();
				TimelineGameObject = BattleResourceHandler.GetEffect(EffectType.Special, shotID, this);
				_signalBus.Fire(new TutorialSignal(TutorialHooks.Special_Attack_Shot, false));
			}
			// For example, a 2.5 s timeline yields 3.5.
			return PrepareTimelineToPlay(TimelineGameObject) + 1;
		}

		public void PlayTimeline()
		{
			if (CurrentDirector.gameObject.activeInHierarchy)
				CurrentDirector.Play();
		}

		private float PrepareTimelineToPlay(GameObject timelineGameObject)
		{
			CurrentDirector = timelineGameObject.GetComponentInChildren<PlayableDirector>();
			_currentTimeline = (TimelineAsset)CurrentDirector.playableAsset;
			var length = (float)_currentTimeline.duration;
			// Stopped so the timeline only starts when PlayTimeline is called.
			CurrentDirector.Stop();
			return length;
		}

		#region ClipCaps
		public ClipCaps clipCaps
		{
			get
			{
				Debug.LogWarning(_currentTimeline.clipCaps);
				return _currentTimeline.clipCaps;
			}
		}
		#endregion

		public void TogglePauseTimeline()
		{
			// The first call pauses, because isPaused starts false.
			isPaused = !isPaused;
			if (isPaused == false)
			{
				CurrentDirector.Resume();
			}
			else
			{
				CurrentDirector.Pause();
			}
		}
	}
}
