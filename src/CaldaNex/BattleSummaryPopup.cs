/*
 * Holds the player's list of battle summaries and builds the popup's rows from it. Construct
 * requests the list from the GamesparksController right away, and GetSummaries requests it again.
 * Each response enables the button only when the list is non-empty, and keeps the latest non-null
 * list. Show does nothing until a list has arrived; otherwise it clears the holder, adds a header
 * copy and creates one BattleSummaryEntry per summary through the factory, then activates the
 * popup. Replay is called back by entries and loads the matching battle.
 */
using System.Linq;
using CaldaNex.Control;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using I2.Loc;
using Sirenix.Utilities;
using UnityEngine;
using Zenject;
using RectTransform = UnityEngine.RectTransform;
using TMPro;
using CaldaNex.UI.Button;

namespace CaldaNex
{
    public class BattleSummaryPopup : MonoBehaviour
    {
        private IBattleController _battleController;
        private GamesparksController _gamesparksController;
        [SerializeField]
        private RectTransform _holder;

        [SerializeField]
        private RectTransform _headerObject;

        [SerializeField]
        private ButtonMeta _buttonMeta;

        private BattleSummaryEntry.Factory _logFactory;
        private RectTransform _header;
        public RectTransform Holder => _holder;
        private BattleSummary[] _summary;

        [Inject]
        public void Construct(BattleSummaryEntry.Factory logFactory, GamesparksController gamesparksController, IBattleController battleController)
        {
            _battleController = battleController;
            _logFactory = logFactory;
            _gamesparksController = gamesparksController;
            _gamesparksController.GetBattleSummaryList(OnGetSummary);
        }

        /// <summary>
        /// A null list leaves the previous _summary in place, but the button still becomes
        /// non-interactable.
        /// </summary>
        private void OnGetSummary(GetBattleSummaryListResponse summary)
        {
            if (_buttonMeta)
            {
                _buttonMeta.IsInteractable = (summary.BattleSummaryList != null && summary.BattleSummaryList.Length != 0);
            }

            if (summary.BattleSummaryList != null)
            {
                _summary = summary.BattleSummaryList;
            }
        }

        public void GetSummaries()
        {
            _gamesparksController.GetBattleSummaryList(OnGetSummary);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            if (_summary == null)
            {
                return;
            }
            PopulateSummaries();
            gameObject.SetActive(true);
        }

        private void PopulateSummaries()
        {
            // Old rows and the old header are removed first, so repeated Show calls rebuild the
            // list rather than append to it.
            _holder.DestroyChildren();
            InsertHeader();
            foreach (var summary in _summary)
            {
                var instance = _logFactory.Create(this, summary);
            }
        }

        private void InsertHeader()
        {
            if (_headerObject == null)
            {
                return;
            }

            // The header is a fresh copy of the template, because the previous copy was a child of
            // the holder and was just destroyed.
            _header = Instantiate(_headerObject.gameObject).transform as RectTransform;
            if (_header == null)
            {
                return;
            }

            _header.SetParent(_holder);
            _header.transform.localScale = Vector3.one;
            _header.gameObject.SetActive(true);
        }

        public void Replay(string battle)
        {
            // Matching is by BattleID; an unknown ID returns without loading anything.
            var s = _summary.FirstOrDefault(x => x.BattleID == battle);
            if (s == null)
            {
                return;
            }
            _battleController.LoadBattle(s);
        }
    }
}
