/*
 * Shows the top 25 leaderboard as ArenaPositionLabel rows. OnLoad and Refresh both ask the
 * leaderboard controller, and ShowTop25 rebuilds all rows on each reply, marks the player's row
 * and plays the entry animation for fresh data. IsLoadingCompleted is set once the rows exist.
 */
namespace CaldaNex.View.Arena
{
    using System.Collections.Generic;
    using System.Linq;
    using Data.Leaderboard;
    using Interfaces;
    using UI.Animation;
    using UnityEngine;
    using View;
    using Zenject;
    using static Sirenix.Utilities.LinqExtensions;

    public class Top25View : BaseView
    {
        private List<ArenaPositionLabel> _arenaPositionLabels = new List<ArenaPositionLabel>();
        /// <summary>
        /// Supplies the list through RefreshTop25, which may answer with cached and then fresh
        /// data.
        /// </summary>
        private ILeaderboardController _leaderboard;

        private ICharacterController _characterController;

        private ArenaPositionLabel.Factory _factory;

        [SerializeField]
        private RectTransform _list;
        [SerializeField]
        private UIAnimationSequencer _uiAnimationSequencer;

        [Inject]
        public void Construct(ILeaderboardController leaderboard, ArenaPositionLabel.Factory factory,
                              ICharacterController characterController)
        {
            this._characterController = characterController;
            this._leaderboard = leaderboard;
            this._factory = factory;
        }

        protected override void OnLoad(params object[] parameters)
        {
            this._leaderboard.RefreshTop25(ShowTop25);
        }

        protected override void OnDispose()
        {
            // Leaves any running row animation in its end state when the view closes.
            CleanupAnimation();
        }

        /// <summary>
        /// Called with cached and with fresh data. An empty list yields no rows, and only non-cache
        /// replies play the entry animation.
        /// </summary>
        private void ShowTop25(List<Position> positions, bool isCache)
        {
            CleanupAnimation();
            _arenaPositionLabels = new List<ArenaPositionLabel>();
            // All rows share one digit count, so the rank columns line up; with a top rank of 25
            // that is 2 digits.
            var digits = positions.Count == 0 ? 1 : positions.Max(x => x.Rank).ToString().Length;
            _list.DestroyChildren();
            foreach (var position in positions)
            {
                var label = _factory.Create();
                label.SetData(position, digits);
                // Only the player's row is changed here; SetData already gave other rows default
                // state.
                if (position.PlayerId.Equals(_characterController.Id))
                {
                    label.SetAsPlayer(true);
                }

                // Parented after SetData, so the label was shown before it joined the list; scale
                // is reset to one after parenting.
                label.transform.SetParent(_list);
                label.transform.localScale = Vector3.one;
                _arenaPositionLabels.Add(label);
            }

            if (!isCache)
            {
                BuildAnimationSequencer();
                _uiAnimationSequencer.SetAllToInitialState();
                _uiAnimationSequencer.Play(() => { });
            }

            this.IsLoadingCompleted = true;
        }

        public void Refresh()
        {
            // Each reply rebuilds the list, so repeated refreshes never duplicate rows.
            this._leaderboard.RefreshTop25(this.ShowTop25);
        }

        private void BuildAnimationSequencer()
        {
            _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();
            foreach (var arenaPositionLabel in _arenaPositionLabels)
            {
                _uiAnimationSequencer.UIAnimationGroups.Add(arenaPositionLabel.ShowAnimationGroup);
            }
        }

        private void CleanupAnimation()
        {
            _uiAnimationSequencer.Stop();
            _uiAnimationSequencer.SetAllToFinalState();
            _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();
        }
    }
}
