/*
 * Extends LeaderboardDataResponse with typed accessors for its data, first and last lists, each
 * element exposed as _LeaderboardEntry_arenaLeaderboard.
 */
using GameSparks.Core;

namespace GameSparks.Api.Responses{
	public class LeaderboardDataResponse_arenaLeaderboard : LeaderboardDataResponse{
		public LeaderboardDataResponse_arenaLeaderboard (GSData data) : base(data){
		}

		/// <summary>
		/// Every access creates a fresh GSEnumerable from the object list under data; the lambda
		/// wraps each GSData element in an entry.
		/// </summary>
		public GSEnumerable<_LeaderboardEntry_arenaLeaderboard> Data_arenaLeaderboard{
			get{return new GSEnumerable<_LeaderboardEntry_arenaLeaderboard>(response.GetObjectList("data"), (data) => { return new _LeaderboardEntry_arenaLeaderboard(data);});}
		}
		public GSEnumerable<_LeaderboardEntry_arenaLeaderboard> First_arenaLeaderboard{
			get{return new GSEnumerable<_LeaderboardEntry_arenaLeaderboard>(response.GetObjectList("first"), (data) => { return new _LeaderboardEntry_arenaLeaderboard(data);});}
		}
		/// <summary>
		/// Reads the list under last the same way.
		/// </summary>
		public GSEnumerable<_LeaderboardEntry_arenaLeaderboard> Last_arenaLeaderboard{
			get{return new GSEnumerable<_LeaderboardEntry_arenaLeaderboard>(response.GetObjectList("last"), (data) => { return new _LeaderboardEntry_arenaLeaderboard(data);});}
		}

	}
}
