/*
 * Adds typed playerRank and instance fields to a leaderboard entry, read from its underlying data
 * on each access.
 */
using GameSparks.Core;

namespace GameSparks.Api.Responses{
	
	public class _LeaderboardEntry_arenaLeaderboard : LeaderboardDataResponse._LeaderboardData{
		public _LeaderboardEntry_arenaLeaderboard(GSData data) : base(data){}
		public long? playerRank{
			get{return response.GetNumber("playerRank");}
		}

		public string instance{
			get{return response.GetString("instance");}
		}

	}
}
