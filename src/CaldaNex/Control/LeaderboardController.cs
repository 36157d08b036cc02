/*
 * Fetches the top-25 leaderboard and the opponent positions through GamesparksController and
 * caches both. Each request is answered first from the cache, when it holds data, and again when
 * the server responds. Both server responses update CurrentPosition and fire RankChangeSignal when
 * the player's own id appears. PopulateSpotList separately gathers the ArenaSpot components under
 * a UI container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Leaderboard;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;
#pragma warning disable 0649

namespace CaldaNex.Control
{
    public class LeaderboardController : ILeaderboardController
    {
        private readonly SignalBus _signalBus;
        private readonly GamesparksController _gamesparksController;
        private readonly ICharacterController _characterController;

        public List<ArenaSpot> Spots { get; set; }

        // region Leaderboard
        private readonly List<Position> _positionsTop25;
        public Position CurrentPosition { get; private set; }
        // endregion

        // region Vs Screen
        private Position[] _positionsChallenges;
        /// <summary>
        /// Number of opponents requested from the server by GetOpponents.
        /// </summary>
        public int NumOfSpots { get; set; } = 6;
        // endregion
        
        
        [Inject]
        public LeaderboardController(SignalBus signalBus, GamesparksController aGamesparksController, ICharacterController aCharacterController)
        {
            _signalBus = signalBus;
            _positionsTop25 = new List<Position>();
            _gamesparksController = aGamesparksController;
            _characterController = aCharacterController;

            Spots = new List<ArenaSpot>();
        }

        /// <summary>
        /// Because index is reset to 0 on every pass, each spot is inserted at the front, and the
        /// final Reverse restores child order. Children without an ArenaSpot are skipped.
        /// </summary>
        public void PopulateSpotList(RectTransform container)
        {
            Spots.Clear();

            GameObject aContent = container.gameObject;
            int count = aContent.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                ArenaSpot spot = aContent.transform.GetChild(i).GetComponent<ArenaSpot>();

                int index = 0;
                if (spot != null)
                {
                    Spots.Insert(index, spot);
                    index++;
                }
            }
            Spots.Reverse();
        }

        /// <summary>
        /// onSuccess may run twice. It runs at once with a rank-sorted copy of the cache and true,
        /// then from the server callback with false, so the flag tells cached data from fresh data.
        /// </summary>
        public void RefreshTop25(Action<List<Position>, bool> onSuccess)
        {
            if (_positionsTop25.Count > 0)
            {
                onSuccess?.Invoke(_positionsTop25.OrderBy(x => x.Rank).ToList(), true);
            }
            _gamesparksController.GetLeaderboardTop25(x => SetTop25Callback(x, onSuccess), _characterController.InstanceInfo.InstanceId);
        }

        public void GetOpponents(Action<Position[], bool> onSuccess)
        {
            if (_positionsChallenges != null)
            {
                onSuccess?.Invoke(_positionsChallenges, true);
            }
            _gamesparksController.GetOpponents(x => SetOpponentsCallback(x, onSuccess), NumOfSpots);
        }

        //region Leaderboard
        private void SetTop25Callback(GetTopXResponse aResponse, Action<List<Position>, bool> onSuccess)
        {
            // The cache is replaced as a whole. The list passed to onSuccess is this cache itself,
            // which the next refresh clears and refills.
            _positionsTop25.Clear();
            _positionsTop25.AddRange(aResponse.data.OrderBy(x => x.Rank));
            var currentPosition = _positionsTop25.FirstOrDefault(x => x.PlayerId.Equals(_characterController.Id));
            // CurrentPosition keeps its previous value when the player is outside the top 25.
            if (currentPosition != null)
            {
                CurrentPosition = currentPosition;
                _signalBus.Fire(new RankChangeSignal(CurrentPosition));
            }
            onSuccess?.Invoke(_positionsTop25, false);
        }
        //endregion

        //region Challenges
        private void SetOpponentsCallback(GetOpponentsResponse aResponse, Action<Position[], bool> onSuccess)
        {
            // Same rule as the top-25 callback: when the player's entry is among the opponents, it
            // becomes CurrentPosition.
            var currentPosition = aResponse.data.FirstOrDefault(e => e.PlayerId.Equals(_characterController.Id));
            if (currentPosition != null)
            {
                CurrentPosition = currentPosition;
                _signalBus.Fire(new RankChangeSignal(CurrentPosition));
            }
            
            // Replaces the opponent cache with a new rank-sorted array, which later GetOpponents
            // calls return at once before the server answers.
            _positionsChallenges = aResponse.data.OrderBy(x => x.Rank).ToArray();
            
            onSuccess?.Invoke(_positionsChallenges, false);
        }
        //endregion
    }
}
