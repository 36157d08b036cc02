/*
 * Lists the player's challenges as small cards and mirrors the selected one in a detailed card.
 * OnLoad subscribes to the mission controller's challenge event and requests data; each event
 * destroys and recreates every card, then selects the last card created. A challenge id passed to
 * OnLoad is kept until the next data arrives and then selects that challenge if it is on the
 * current date. Clicks on cards and the accept action route through the detailed card's Challenge.
 */
using System.Collections.Generic;
using CaldaNex.Data.Missions;
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace CaldaNex.View.Challenges
{
    public class ChallengesView : BaseView
    {
        [SerializeField] private RectTransform _cardHolder;
        [SerializeField] private ChallengeCard _detailedCard;
        private IMissionController _missionController;
        private ChallengeCard.Factory _eventFactory;
        private List<ChallengeCard> _cards;
        /// <summary>
        /// Set by OnLoad and consumed by the first data event afterwards, then cleared so later
        /// refreshes keep the default selection.
        /// </summary>
        private int? _cachedChallengeIdToShowDetails;

        [Inject]
        public void Construct(
            IMissionController missionController,
            ChallengeCard.Factory eventFactory
        )
        {
            _cards = new List<ChallengeCard>();
            _eventFactory = eventFactory;
            _missionController = missionController;
        }

        protected override void OnLoad(params object[] parameters)
        {
            base.OnLoad(parameters);
            // Subscribing before requesting means the reply is not missed if the controller raises
            // the event immediately.
            _missionController.OnChallengeReceived += OnChallengesReceived;
            _missionController.GetChallenges();
            
            // Only a single parameter is read, unboxed as a nullable int.
            if (parameters != null && parameters.Length == 1)
            {
                if ((int?)parameters[0] != null)
                {
                    _cachedChallengeIdToShowDetails = (int?) parameters[0];
                }
            }
        }
        
        /// <summary>
        /// Accepts only a challenge that is set, not complete and whose isCurrentDate is true; null
        /// counts as not current.
        /// </summary>
        public void AcceptChallenge()
        {
            if (_detailedCard.Challenge == null)
            {
                return;
            }

            if (_detailedCard.Challenge.isComplete)
                return;
            
            if (_detailedCard.Challenge.isCurrentDate != true)
                return;

            _missionController.InitiateChallenge(_detailedCard.Challenge.challengeId);
        }

        private void OnChallengesReceived(object sender, DailyChallenges[] data)
        {
            // Events from another sender or with null data are ignored, leaving the existing cards
            // in place.
            if (sender != _missionController) return;
            if (data == null) return;
            
            // The whole list is rebuilt on every event, so cards are destroyed before new ones are
            // made.
            _cards.ForEach(x => Destroy(x.gameObject));
            _cards.Clear();

            ChallengeCard last = null;
            _detailedCard.ChangeBorder(true);

            // Days are walked from the last array entry to the first, so with two days the final
            // card created is the last challenge of data[0], and that card becomes the default
            // selection.
            for (var i = data.Length-1; i >= 0; i--)
            {
                for (var j = 0; j < data[i].challenges.Length; j++)
                {
                    var card = _eventFactory.Create(data[i].challenges[j]);
                    card.transform.SetParent(_cardHolder);
                    // SetParent keeps world scale by default, so local scale is reset to match the
                    // holder's layout.
                    card.transform.localScale = Vector3.one;
                    _cards.Add(card);
                    card.OnClick = ChangeSelectedCard;
                    
                    last = card;
                }
            }

            if (last)
            {
                last.ChangeBorder(true);
                _detailedCard.SetTask(last.Challenge);
                _detailedCard.ChangeBorder(true);
            }

            if (_cachedChallengeIdToShowDetails != null)
            {
                Challenge target = null;
                foreach (var dailyChallenge in data)
                {
                    foreach (var challenge in dailyChallenge.challenges)
                    {
                        if (challenge.challengeId == _cachedChallengeIdToShowDetails.Value)
                        {
                            if (challenge.isCurrentDate != null)
                            {
                                if (challenge.isCurrentDate.Value)
                                {
                                    target = challenge;
                                    break;
                                }
                            }
                        }
                    }
                }
                // If no current-date challenge matched the cached id, target stays null and the
                // detailed card switches to its empty state with no card highlighted.
                ChangeSelectedCard(target);
                _cachedChallengeIdToShowDetails = null;
            }
            
        }

        /// <summary>
        /// Highlights by reference equality, which works because cards hold the same Challenge
        /// instances that came from the data arrays.
        /// </summary>
        private void ChangeSelectedCard(Challenge challenge)
        {
            _cards.ForEach(x => x.ChangeBorder(x.Challenge == challenge));
            _detailedCard.SetTask(challenge);
            _detailedCard.ChangeBorder(true);
        }
        
        /// <summary>
        /// Id-based variant: it leaves the selection unchanged when no card holds the id, instead
        /// of clearing it.
        /// </summary>
        private void ChangeSelectedCard(int challengeId)
        {
            Challenge challenge = null;
            foreach (var card in _cards)
            {
                if (card.Challenge.challengeId == challengeId)
                {
                    challenge = card.Challenge;
                    break;
                }
            }

            if (challenge == null)
            {
                return;
            }
            _cards.ForEach(x => x.ChangeBorder(x.Challenge.challengeId == challengeId));
            _detailedCard.SetTask(challenge);
            _detailedCard.ChangeBorder(true);
        }

        protected override void OnDispose()
        {
            // Unsubscribing stops a disposed view from rebuilding cards on later controller
            // events.
            _missionController.OnChallengeReceived -= OnChallengesReceived;
            base.OnDispose();
        }
    }
}
