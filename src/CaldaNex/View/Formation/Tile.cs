/*
 * Formation grid tile that turns a set of State flags into one Animator trigger and registers
 * itself with an injected drag event manager while enabled. ChangeState picks the trigger for a
 * valid flag combination, clears every known trigger and fires the chosen one. It then records the
 * state so that repeated calls with the same state do nothing unless forced. GetLocation turns a
 * tile's TileInfo row and column into a Location.
 */
using CaldaNex.Data.Battle;
using CaldaNex.Data.Common;
using CaldaNex.Data.Squads;
using System;
using UnityEngine;
using Zenject;
using Sirenix.OdinInspector;

namespace CaldaNex.View.Formation
{
    public class Tile : MonoBehaviour, ICustomDragEventElement
    {
        #region Components

        /// <summary>
        /// Holds the tile's row and column, which GetLocation reads.
        /// </summary>
        [TabGroup("Fields")]
        [SerializeField]
        public TileInfo Info;

        [TabGroup("Fields")]
        [SerializeField]
        public SpriteRenderer SelectedSpriteRenderer;

        [TabGroup("Fields")]
        [SerializeField]
        public Animator myAnimator;

        [TabGroup("Fields")]
        [SerializeField]
        public FormationPanelUnit CurrentUnit { get; set; }

        public bool ShowSelectedSprite { get; set; }

        /// <summary>
        /// Flags are combined; ChangeState accepts only certain combinations, such as Valid with
        /// Highlight or Inactive with Hovering.
        /// </summary>
        [Flags]
        public enum State
        {
            Idle = 0,
            Valid = 1 << 0,
            Invalid = 1 << 1,
            Highlight = 1 << 2,
            Placement = 1 << 3,
            Hovering = 1 << 4,
            Inactive = 1 << 5
        }

        /// <summary>
        /// Last state that was actually applied. Combinations that ChangeState rejects do not
        /// update it.
        /// </summary>
        private State _state;

        #endregion
        #region Fields

        /// <summary>
        /// Each key is an Animator trigger name. ChangeState fires them and ResetTriggers clears
        /// all thirteen, so each trigger added here has to be added in both places.
        /// </summary>
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _idleKey = "Idle";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _inactiveKey = "Inactive";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _validKey = "Valid";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _invalidKey = "Invalid";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _validHighlightKey = "ValidHighlight";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _validPlacementKey = "ValidPlacement";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _validHoveringKey = "ValidHovering";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _invalidHighlightKey = "InvalidHighlight";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _invalidPlacementKey = "InvalidPlacement";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _invalidHoveringKey = "InvalidHovering";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _invactiveHighlightKey = "InactiveHighlight";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _invactivePlacementKey = "InactivePlacement";
        [TabGroup("AnimationKeys")]
        [SerializeField]
        private string _invactiveHoveringKey = "InactiveHovering";

        [TabGroup("Fields")]
        [SerializeField]
        public Sprite defaultSprite;

        [TabGroup("Fields")]
        [SerializeField]
        public Sprite movementSprite;

        [SerializeField]
        private Color _defaultColor;

        [SerializeField]
        private Color _invalidColor;

        #endregion

        [SerializeField]
        private Transform _unitMarkerTarget;

        public Transform UnitMarkerTarget => _unitMarkerTarget;

        /// <summary>
        /// Filled by injection; can be null when the enable and disable hooks run, hence the
        /// null-conditional calls.
        /// </summary>
        [Inject]
        private ICustomDragEventManager Manager { get; set; }

        public static Location GetLocation(Tile guardTile)
        {
            // A null tile gives a null Location instead of throwing.
            if (guardTile == null)
            {
                return null;
            }
            return new Location(guardTile.Info.row, guardTile.Info.col);
        }

        private void Awake()
        {
            // _state starts at Idle so the Inactive request below differs from it and is applied.
            _state = State.Idle;
            ChangeState(State.Inactive, false);
        }

        private void OnEnable()
        {
            // Registers only while enabled, so disabled tiles are left out of the manager's drag
            // handling.
            Manager?.Register(this);
        }

        private void OnDisable()
        {
            Manager?.Unregister(this);
        }

        #region Input

        public void OnBeginDrag(Vector3 hitPosition)
        {
        }

        public void OnDrag(Vector3 hitPosition, Tile tile = null, bool graphic = false)
        {
        }

        public void OnEndDrag(Tile tile = null, FormationPanelUnit unit = null, GuardInteractionHandler guard = null)
        {
        }

        #endregion

        public void OnClicked()
        {
        }

        /// <summary>
        /// Explicit interface member that hands the manager this component's transform.
        /// </summary>
        Transform ICustomDragEventElement.transform => transform;

        #region State

        /// <summary>
        /// force re-fires the trigger even when the state has not changed. Example:
        /// ChangeState(State.Valid | State.Hovering) on a tile in Idle clears all triggers, fires
        /// "ValidHovering" and stores that combination.
        /// </summary>
        public void ChangeState(State state, bool force = false)
        {
            if (_state == state && !force)
            {
                return;
            }

            // Every case below either assigns a key or returns, so this empty default is never
            // used as a trigger.
            string state2 = string.Empty;

            switch (state)
            {
                case State.Idle:
                    state2 = _idleKey;
                    break;
                case State.Valid:
                    state2 = _validKey;
                    break;

                case State.Invalid:
                    state2 = _invalidKey;
                    break;

                // These combinations, including Highlight or Placement alone, return without
                // firing a trigger or changing _state.
                case State.Valid | State.Invalid:
                case State.Highlight:
                case State.Valid | State.Invalid | State.Highlight:
                case State.Placement:
                case State.Valid | State.Invalid | State.Placement:
                    return;
                case State.Valid | State.Highlight:
                    state2 = _validHighlightKey;
                    break;
                case State.Invalid | State.Highlight:
                    state2 = _invalidHighlightKey;
                    break;
                case State.Highlight | State.Inactive:
                    state2 = _invactiveHighlightKey;
                    break;
                case State.Valid | State.Placement:
                    state2 = _validPlacementKey;
                    break;
                case State.Invalid | State.Placement:
                    state2 = _invalidPlacementKey;
                    break;
                case State.Placement | State.Inactive:
                    state2 = _invactivePlacementKey;
                    break;
                case State.Valid | State.Hovering:
                    state2 = _validHoveringKey;
                    break;
                case State.Invalid | State.Hovering:
                    state2 = _invalidHoveringKey;
                    break;
                case State.Hovering | State.Inactive:
                    state2 = _invactiveHoveringKey;
                    break;
                case State.Inactive:
                    state2 = _inactiveKey;
                    break;
                // Any other combination, for example Valid | Inactive, is ignored in the same way.
                default:
                    return;
            }

            if (myAnimator != null)
            {
                // Animator triggers stay set until consumed, so clearing them all first stops an
                // earlier request from firing after this one.
                ResetTriggers();

                myAnimator?.SetTrigger(state2);
            }

            // Stored even when there is no Animator, so later calls with the same state are still
            // skipped.
            _state = state;
        }

        /// <summary>
        /// Public so callers can clear pending triggers without changing the state.
        /// </summary>
        public void ResetTriggers()
        {
            if (myAnimator == null)
                return;

            myAnimator.ResetTrigger(_idleKey);
            myAnimator.ResetTrigger(_inactiveKey);
            myAnimator.ResetTrigger(_validKey);
            myAnimator.ResetTrigger(_invalidKey);
            myAnimator.ResetTrigger(_validHighlightKey);
            myAnimator.ResetTrigger(_validPlacementKey);
            myAnimator.ResetTrigger(_validHoveringKey);
            myAnimator.ResetTrigger(_invalidHighlightKey);
            myAnimator.ResetTrigger(_invalidPlacementKey);
            myAnimator.ResetTrigger(_invalidHoveringKey);
            myAnimator.ResetTrigger(_invactiveHighlightKey);
            myAnimator.ResetTrigger(_invactivePlacementKey);
            myAnimator.ResetTrigger(_invactiveHoveringKey);
        }
        #endregion
    }
}
