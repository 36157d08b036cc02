/*
 * Holds the client-side state of one player character and merges it from several server payloads
 * through Update overloads, one per source type. Every property except Rank has a private setter,
 * so changes go through these overloads. The CharacterData merge always overwrites Level,
 * NextLevelRequiredXp and Balances, and other fields only when the payload carries them. The
 * CharacterOverview merge overwrites everything it maps. The Position merge also appends a rank
 * history entry when the rank changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Leaderboard;
using CaldaNex.Data.Player;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Servers;
using CaldaNex.Data.Squads;
using CaldaNex.Extensions.Foriero;

namespace CaldaNex.Data.Characters
{
    public sealed class Character
    {
        public Leaderboard.Position LeaderboardPostion { get; private set; }
        public LeaderboardHistory LeaderboardHistory { get; private set; }
        public GSBalance Balances { get; private set; }

        public ServerInfo InstanceInfo { get; private set; }
        public Team Team { get; private set; }

        /// <summary>
        /// Derived from Balances, so it reads 0 until a balance is set, and any overload that
        /// replaces Balances changes Xp too.
        /// </summary>
        public long Xp => Balances?.Experience ?? 0;
        public long NextLevelRequiredXp { get; private set; }
        public int MaxLevel { get; private set; }

        public int Rank { get; set; }
        public string ActiveInstance { get; private set; }
        public string Name { get; private set; }
        public float AvgStarRating { get; private set; }
        public int PilotId { get; private set; }
        public int GuardId { get; private set; }
        public long CreatedDate { get; private set; }
        public long LastPlayDate { get; private set; }
        public long Level { get; private set; }
        public int ClipsTotal { get; private set; }
        public int MaxUnitPerSquad { get; private set; }
        public int AvailableSquadsCount { get; private set; }

        public void Update(SetPlayerNameResponse playerNameResponse)
        {
            if (playerNameResponse.Updated)
            {
                this.Name = playerNameResponse.CharacterName;
            }
        }

        /// <summary>
        /// Null data is ignored. Level, NextLevelRequiredXp and Balances are copied as-is, so a
        /// payload with null balances resets Xp to 0, while the remaining fields keep their current
        /// values when the payload's value is null or empty.
        /// </summary>
        public void Update(CharacterData data)
        {
            if (data == null) return;

            Level = data.Level;
            NextLevelRequiredXp = data.XpToNextLevel;
            Balances = data.Balances;

            if (data.LeaderboardHistory != null)
            {
                // ArenaLeaderboard and its RankChanges are read without checks, so they must be
                // non-null whenever LeaderboardHistory is present.
                LeaderboardHistory = data.LeaderboardHistory;
                // Rank comes from the newest history entry; an empty RankChanges keeps the current
                // Rank, and a null rank in that entry sets Rank to 0.
                if (data.LeaderboardHistory.ArenaLeaderboard.RankChanges.Any())
                {
                    Rank = data.LeaderboardHistory.ArenaLeaderboard.RankChanges.Last().Rank ?? 0;
                }
            }

            if (!string.IsNullOrEmpty(data.Name))
            {
                Name = data.Name;
            }

            if (data.Team != null)
            {
                Team = data.Team;
            }

            if (data.LastPlayDate.HasValue)
            {
                LastPlayDate = data.LastPlayDate.Value;
            }

            if (data.ClipsTotal.HasValue)
            {
                ClipsTotal = data.ClipsTotal.Value;
            }

            if (data.MaxUnitPerSquad.HasValue)
            {
                MaxUnitPerSquad = data.MaxUnitPerSquad.Value;
            }

            if (data.AvailableSquadsCount.HasValue)
            {
                AvailableSquadsCount = data.AvailableSquadsCount.Value;
            }
        }



        /// <summary>
        /// Overwrites every mapped field, including Name and Team, even when the overview's values
        /// are null. overview.InstanceInfo must be non-null. Rank is not taken from the overview.
        /// </summary>
        public void Update(CharacterOverview overview)
        {
            if (overview == null) return;

            ActiveInstance = overview.InstanceInfo.InstanceId;
            NextLevelRequiredXp = overview.NextLevelRequiredXp;
            MaxLevel = overview.MaxLevel;
            Name = overview.DisplayName;
            AvgStarRating = overview.AvgStarRating;
            PilotId = overview.PilotId;
            GuardId = overview.GuardId;
            Team = overview.Team;
            Level = overview.PlayerLevel;
            Balances = overview.Balances;
        }

        public void Update(ServerInfo serverInfo)
        {
            if (serverInfo == null) return;
            InstanceInfo = serverInfo;
        }

        /// <summary>
        /// position must be non-null. The comparison runs before Rank is overwritten, so changed
        /// reflects the previous rank: a stored 12 and an incoming 9 give changed true and a
        /// history entry with Rank 9.
        /// </summary>
        public void Update(Leaderboard.Position position)
        {
            bool changed = position.Rank != Rank;

            LeaderboardPostion = position;
            Rank = position.Rank;
            AvgStarRating = position.Average;
            PilotId = position.Pilot;
            GuardId = position.Guard;

            if (!changed) return;

            // History is appended only when the position carries a When timestamp, and LogDate
            // stores that time's Ticks.
            if (position.When != null)
            {
                RankChange historyEntry = new RankChange 
                    {LogDate = position.When.GetValueOrDefault(DateTime.UtcNow).Ticks, Rank = position.Rank};

                if (LeaderboardHistory == null)
                {
                    // A fresh history is created on the first recorded change, and the append
                    // below then reads ArenaLeaderboard.RankChanges from it directly.
                    LeaderboardHistory = new LeaderboardHistory();
                }

                // The result of AddLast is assigned back, so the new entry becomes the Last one
                // that the CharacterData merge reads Rank from.
                LeaderboardHistory.ArenaLeaderboard.RankChanges =
                    LeaderboardHistory.ArenaLeaderboard.RankChanges.AddLast(historyEntry);
            }
        }

        /// <summary>
        /// A null unit, pilot, guard or id leaves the matching id unchanged, so a unit with only a
        /// pilot updates PilotId alone.
        /// </summary>
        public void Update(Unit signatureUnit)
        {
            var pilotId = signatureUnit?.Pilot?.Id;
            if (pilotId != null)
            {
                this.PilotId = pilotId.Value;
            }

            var guardId = signatureUnit?.Guard?.Id;
            if (guardId != null)
            {
                this.GuardId = guardId.Value;
            }
        }

        /// <summary>
        /// Replacing Balances also changes Xp, and a null balance makes Xp read 0.
        /// </summary>
        public void Update(GSBalance balance)
        {
            this.Balances = balance;
        }

        /// <summary>
        /// levelingMessage must be non-null, and its Rewards are not applied here.
        /// </summary>
        public void Update(CharacterLevelingMessagePayload levelingMessage)
        {
            this.NextLevelRequiredXp = levelingMessage.NextLevelRequiredXP;
            this.Level = levelingMessage.NewLevel;
        }

        /// <summary>
        /// Overload resolution picks this for a float argument; an int argument such as Update(5)
        /// goes to Update(int) and sets Rank instead.
        /// </summary>
        public void Update(float starRating)
        {
            this.AvgStarRating = starRating;
        }

        public void Update(int rank)
        {
            this.Rank = rank;
        }
    }
}
