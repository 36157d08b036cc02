/*
 * Fills one row of the battle history list from a BattleSummary passed in through the Zenject
 * factory. Construct does all the work in one pass. It re-parents the row under the popup's holder
 * and sets the timer to count up from the battle's creation time, writing its text into the time
 * label. It then shows victory or defeat by comparing the local character's Id to the winner's,
 * and fills both player panels and the rank badge. Replay hands the battle ID back to the owning
 * popup, and OnDestroy releases the timer.
 */
using CaldaNex.Data.Battle;
using CaldaNex.Interfaces;
using I2.Loc;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using TMPro;
using Zenject;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace CaldaNex
{
    public class BattleSummaryEntry : MonoBehaviour
    {
        [SerializeField] [TabGroup("Overview")]
        private RectTransform _victoryLabel;

        [SerializeField] [TabGroup("Overview")]
        private RectTransform _defeatLabel;

        [SerializeField] [TabGroup("Overview")]
        private TextMeshProUGUI _timeAgo;

        [SerializeField] [TabGroup("Rank")]
        private TextMeshProUGUI _rankDifference;

        [SerializeField] [TabGroup("Rank")]
        private TextMeshProUGUI _newRank;

        [SerializeField] [TabGroup("Rank")]
        private RectTransform _rankGain;

        [SerializeField] [TabGroup("Rank")]
        private RectTransform _rankNeutral;

        [SerializeField] [TabGroup("Rank")]
        private RectTransform _rankLoss;

        [SerializeField] [FormerlySerializedAs("_leftName")] [TabGroup("Attacker")]
        private TextMeshProUGUI _attackerName;

        [SerializeField] [FormerlySerializedAs("_leftLevel")] [TabGroup("Attacker")]
        private TextMeshProUGUI _attackerLevel;

        [SerializeField] [FormerlySerializedAs("_leftTeam")] [TabGroup("Attacker")]
        private TextMeshProUGUI _attackerTeam;

        [SerializeField] [FormerlySerializedAs("_leftBackgrounds")] [TabGroup("Attacker")]
        private Image[] _attackerBackgrounds;

        [SerializeField] [FormerlySerializedAs("_rightName")] [TabGroup("Defender")]
        private TextMeshProUGUI _defenderName;

        [SerializeField] [FormerlySerializedAs("_rightLevel")] [TabGroup("Defender")]
        private TextMeshProUGUI _defenderLevel;

        [SerializeField] [FormerlySerializedAs("_rightTeam")] [TabGroup("Defender")]
        private TextMeshProUGUI _defenderTeam;

        [SerializeField] [FormerlySerializedAs("_rightBackgrounds")] [TabGroup("Defender")]
        private Image[] _defenderBackgrounds;

        [SerializeField] [TabGroup("Materials")]
        private Material _medianPlayerMaterial;

        [SerializeField] [TabGroup("Materials")]
        private Material _medianEnemyMaterial;

        /// <summary>
        /// Injected timer that counts up from the battle's creation time; each update reaches
        /// _timeAgo through TimerOnOnTimerUpdated.
        /// </summary>
        private FusionTimer _timer;

        private BattleSummaryPopup _parent;
        private BattleSummary _summary;
        private ICharacterController _characterController;

        [Inject]
        public void Construct(BattleSummaryPopup popup, BattleSummary summary, ICharacterController characterController, FusionTimer fusionTimer)
        {
            _characterController = characterController;
            _parent = popup;
            transform.SetParent(_parent.Holder);
            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is reset to one right after re-parenting.
            transform.localScale = Vector3.one;
            _summary = summary;

            _timer = fusionTimer;
            // Maps each format unit, from weeks down to minutes, to its own localization term, so
            // the elapsed time is worded per unit.
            _timer.OverrideFormat(new FusionTimer.TimerLocaOverride
            {
                formatType = FusionTimer.TimeFormats.Weeks,
                term = "time_ago_weeks",
            }, new FusionTimer.TimerLocaOverride
            {
                formatType = FusionTimer.TimeFormats.Days,
                term = "time_ago_days",
            }, new FusionTimer.TimerLocaOverride
            {
                formatType = FusionTimer.TimeFormats.Hours,
                term = "time_ago_hours",
            }, new FusionTimer.TimerLocaOverride
            {
                formatType = FusionTimer.TimeFormats.Minutes,
                term = "time_ago_minutes",
            });
            // Subscribed before SetTimeData starts counting, so any update raised once counting
            // begins reaches the label.
            _timer.OnTimerUpdated += TimerOnOnTimerUpdated;

            SetTimeData();

            // Both flags compare summary IDs with the local character's Id, so a viewer who is
            // neither player gets the defeat label.
            var playerWon = _characterController.Id == summary.WinningPlayerID;
            var isAttacker = _characterController.Id == summary.Attacker.PlayerID;
            _victoryLabel.gameObject.SetActive(playerWon);
            _defeatLabel.gameObject.SetActive(!playerWon);

            SetLeftData(summary.Attacker);
            SetRightData(summary.Defender);

            // The winner is chosen by testing the first player slot against WinningPlayerID; if
            // that does not match, the Defender entry is passed as winner even if it does not
            // match either.
            SetRankData(summary.Attacker.PlayerID == summary.WinningPlayerID ? summary.Attacker : summary.Defender, 
                 summary.Attacker.PlayerID == summary.WinningPlayerID ? summary.Defender : summary.Attacker,playerWon,  isAttacker);
        }

        private void OnDestroy()
        {
            if (_timer != null)
            {
                // Flags the timer through Terminate when the row is destroyed; clearing the
                // reference keeps this block from running a second time.
                _timer.Terminate = true;
                _timer = null;
            }
        }

        /// <summary>
        /// Turns all three badges off, then each branch turns exactly one back on. A gain is shown
        /// only when the local player holds the first slot, won, and the winner's RankBefore
        /// exceeds the loser's; it shows the difference and the loser's old rank. Example: winner
        /// 12, loser 5, local player first and winning gives a gain, diff 7 and rank text 5. In the
        /// mirror case, the local player in the Defender slot losing to a higher winner, a loss is
        /// shown with diff -7 and rank 12. Every other case shows neutral with diff 0 and the
        /// winner's RankBefore if the local player won, otherwise the loser's.
        /// </summary>
        private void SetRankData(PlayerSummary winner, PlayerSummary loser, bool playerWon, bool playerIsAttacker)
        {
            int oldRank = 0;
            int diff = winner.RankBefore - loser.RankBefore;

            _rankGain.gameObject.SetActive(false);
            _rankNeutral.gameObject.SetActive(false);
            _rankLoss.gameObject.SetActive(false);

            if (playerIsAttacker && playerWon && winner.RankBefore > loser.RankBefore)
            {
                diff = winner.RankBefore - loser.RankBefore;
                oldRank = loser.RankBefore;
                _rankGain.gameObject.SetActive(true);
            }
            else if (!playerIsAttacker && !playerWon && winner.RankBefore > loser.RankBefore)
            {
                diff = loser.RankBefore - winner.RankBefore;
                oldRank = winner.RankBefore;
                _rankLoss.gameObject.SetActive(true);
            }
            else if (playerWon)
            {
                diff = 0;
                oldRank = winner.RankBefore;
                _rankNeutral.gameObject.SetActive(true);
            }
            else
            {
                diff = 0;
                oldRank = loser.RankBefore;
                _rankNeutral.gameObject.SetActive(true);
            }

            _rankDifference.text = diff.ToString();
            _newRank.text = oldRank.ToString();
        }

        private void SetTimeData()
        {
            // CreatedAt is converted to local time before counting up, so the elapsed time is
            // measured against the local clock.
            _timer.SetTimerCountUp(_summary.CreatedAt.ToLocalTime());
        }

        /// <summary>
        /// Only the formatted text is used; the seconds and completed arguments are ignored.
        /// </summary>
        private void TimerOnOnTimerUpdated(string value, int seconds, bool completed)
        {
            _timeAgo.text = value;
        }

        private void SetRightData(PlayerSummary player)
        {
            _defenderName.text = player.NameWithoutNumber;
            _defenderLevel.text = player.Level.ToString();

            // The team label is optional on the prefab, so a missing label is skipped; a player
            // without a team gets an empty string.
            if (_defenderTeam)
            {
                _defenderTeam.text = player.Team == null ? string.Empty : player.Team.Name;
            }
            // The background array may be null. Each background gets the player material when this
            // panel shows the local character, and the enemy material otherwise.
            _defenderBackgrounds?.ForEach(x =>
            {
                x.material = player.PlayerID == _characterController.Id ? _medianPlayerMaterial : _medianEnemyMaterial;
            });
        }

        /// <summary>
        /// Mirrors SetRightData for the left-hand panel fields.
        /// </summary>
        private void SetLeftData(PlayerSummary player)
        {
            _attackerName.text = player.NameWithoutNumber;
            _attackerLevel.text = player.Level.ToString();

            if (_attackerTeam)
            {
                _attackerTeam.text = player.Team == null ? string.Empty : player.Team.Name;
            }
            _attackerBackgrounds?.ForEach(x =>
            {
                x.material = player.PlayerID == _characterController.Id ? _medianPlayerMaterial : _medianEnemyMaterial;
            });
        }

        /// <summary>
        /// The popup looks the ID up in its own stored list and does nothing if it is no longer
        /// there.
        /// </summary>
        public void Replay()
        {
            _parent.Replay(_summary.BattleID);
        }

        public void Share()
        {
        }

        /// <summary>
        /// Zenject factory; the popup and summary given to Create arrive in Construct together with
        /// the injected controller and timer.
        /// </summary>
        public class Factory : PlaceholderFactory<BattleSummaryPopup, BattleSummary, BattleSummaryEntry>
        {
        }
    }
}
