/*
 * Extends the around-me leaderboard response with typed views of its data, first and last lists,
 * each element wrapped as _LeaderboardEntry_arenaLeaderboard.
 */
using GameSparks.Core;

namespace GameSparks.Api.Responses{
	public class AroundMeLeaderboardResponse_arenaLeaderboard : AroundMeLeaderboardResponse{
		public AroundMeLeaderboardResponse_arenaLeaderboard (GSData data) : base(data){
		}

		/// <summary>
		/// Each read builds a new GSEnumerable over the list stored under data, converting elements
		/// through the lambda; the property caches nothing.
		/// </summary>
		public GSEnumerable<_LeaderboardEntry_arenaLeaderboard> Data_arenaLeaderboard{
			get{return new GSEnumerable<_LeaderboardEntry_arenaLeaderboard>(response.GetObjectList("data"), (data) => { return new _LeaderboardEntry_arenaLeaderboard(data);});}
		}
		/// <summary>
		/// Same pattern for the list under first.
		/// </summary>
		public GSEnumerable<_LeaderboardEntry_arenaLeaderboard> First_arenaLeaderboard{
			get{return new GSEnumerable<_LeaderboardEntry_arenaLeaderboard>(response.GetObjectList("first"), (data) => { return new _LeaderboardEntry_arenaLeaderboard(data);});}
		}
		public GSEnumerable<_LeaderboardEntry_arenaLeaderboard> Last_arenaLeaderboard{
			get{return new GSEnumerable<_LeaderboardEntry_arenaLeaderboard>(response.GetObjectList("last"), (data) => { return new _LeaderboardEntry_arenaLeaderboard(data);});}
		}

	}
}
