/*
 * Builds typed leaderboard queries fixed to the arenaLeaderboard short code. Each of the two
 * request classes passes a request type name to its GSTypedRequest base and writes
 * leaderboardShortCode into the inherited request object in its constructor. Callers then add
 * optional fields through setters that return the same instance, so calls can be chained. When a
 * reply arrives, the overridden BuildResponse wraps the raw GSObject in the matching
 * arena-specific response type named by the second generic argument.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	
	/// <summary>
	/// Requests a page of arenaLeaderboard entries; unlike the around-me class below, it also
	/// offers SetOffset and SetChallengeInstanceId.
	/// </summary>
	public class LeaderboardDataRequest_arenaLeaderboard : GSTypedRequest<LeaderboardDataRequest_arenaLeaderboard,LeaderboardDataResponse_arenaLeaderboard>
	{
		public LeaderboardDataRequest_arenaLeaderboard() : 
				base("LeaderboardDataRequest")
		{
			// Written here, before any setter can run, so every instance carries the short code
			// even if the caller sets nothing else.
			request.AddString("leaderboardShortCode", "arenaLeaderboard");
		}
		/// <summary>
		/// Passes the reply object unchanged into the arena-specific response constructor, with no
		/// cast, unlike the event requests in the other file.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LeaderboardDataResponse_arenaLeaderboard(response);
		}
	
		/// <summary>
		/// Each setter writes one named field into the shared request object and returns this; for
		/// example, new LeaderboardDataRequest_arenaLeaderboard().SetEntryCount(10).SetOffset(20)
		/// builds one request carrying entryCount 10 and offset 20.
		/// </summary>
		public LeaderboardDataRequest_arenaLeaderboard SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LeaderboardDataRequest_arenaLeaderboard SetEntryCount(long entryCount)
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}
		/// <summary>
		/// The list is handed to AddStringList as given, with no filtering in this class.
		/// </summary>
		public LeaderboardDataRequest_arenaLeaderboard SetFriendIds(System.Collections.Generic.List<string> friendIds)
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}
		/// <summary>
		/// Takes a long, so values beyond int range pass through without narrowing.
		/// </summary>
		public LeaderboardDataRequest_arenaLeaderboard SetIncludeFirst(long includeFirst)
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}
		public LeaderboardDataRequest_arenaLeaderboard SetIncludeLast(long includeLast)
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}
		public LeaderboardDataRequest_arenaLeaderboard SetOffset(long offset)
		{
			request.AddNumber("offset", offset);
			return this;
		}
		public LeaderboardDataRequest_arenaLeaderboard SetSocial(bool social)
		{
			request.AddBoolean("social", social);
			return this;
		}
		public LeaderboardDataRequest_arenaLeaderboard SetTeamIds(System.Collections.Generic.List<string> teamIds)
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}
		public LeaderboardDataRequest_arenaLeaderboard SetTeamTypes(System.Collections.Generic.List<string> teamTypes)
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}
	
		
	/// <summary>
	/// Follows the same pattern with request type AroundMeLeaderboardRequest, but offers no
	/// SetOffset or SetChallengeInstanceId.
	/// </summary>
	public class AroundMeLeaderboardRequest_arenaLeaderboard : GSTypedRequest<AroundMeLeaderboardRequest_arenaLeaderboard,AroundMeLeaderboardResponse_arenaLeaderboard>
	{	
		public AroundMeLeaderboardRequest_arenaLeaderboard() : 
				base("AroundMeLeaderboardRequest")
		{
            // Sets the same fixed short code before any setter runs, as in the class above.
            request.AddString("leaderboardShortCode", "arenaLeaderboard");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new AroundMeLeaderboardResponse_arenaLeaderboard(response);
		}
		
		public AroundMeLeaderboardRequest_arenaLeaderboard SetEntryCount(long entryCount)
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}
		public AroundMeLeaderboardRequest_arenaLeaderboard SetFriendIds(System.Collections.Generic.List<string> friendIds)
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}
		public AroundMeLeaderboardRequest_arenaLeaderboard SetIncludeFirst(long includeFirst)
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}
		public AroundMeLeaderboardRequest_arenaLeaderboard SetIncludeLast(long includeLast)
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}
		public AroundMeLeaderboardRequest_arenaLeaderboard SetSocial(bool social)
		{
			request.AddBoolean("social", social);
			return this;
		}
		public AroundMeLeaderboardRequest_arenaLeaderboard SetTeamIds(System.Collections.Generic.List<string> teamIds)
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}
		/// <summary>
		/// This is the last of the setters; each appends its field and returns this, so the chain
		/// can end or continue here.
		/// </summary>
		public AroundMeLeaderboardRequest_arenaLeaderboard SetTeamTypes(System.Collections.Generic.List<string> teamTypes)
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}
}
