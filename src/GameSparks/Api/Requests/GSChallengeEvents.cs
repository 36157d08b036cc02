/*
 * Builds typed client requests that log a named event against a challenge instance, one class per
 * event key, all sent under the same "LogChallengeEventRequest" request type. Each constructor
 * hands that type name to the GSTypedRequest base and then writes the fixed "eventKey" string into
 * the inherited request object, which is the only thing telling the sibling classes apart on the
 * wire. Chained setters add further attributes to the same request object and return the instance,
 * so a request is built in one expression after construction. When a reply arrives, BuildResponse
 * wraps it in a LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests{
	/// <summary>
	/// The class passes itself as the first generic argument, so the base type and every setter
	/// stay typed as this concrete class while chaining; the second argument fixes the response
	/// type to LogChallengeEventResponse.
	/// </summary>
	public class LogChallengeEventRequest_CLIENT_DONE_WITH_BATTLE : GSTypedRequest<LogChallengeEventRequest_CLIENT_DONE_WITH_BATTLE, LogChallengeEventResponse>{
		/// <summary>
		/// The base receives the shared request type name, and the eventKey added here is what
		/// selects the server-side event; without it the payload would carry no key to distinguish
		/// this event from the other classes in this file.
		/// </summary>
		public LogChallengeEventRequest_CLIENT_DONE_WITH_BATTLE() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "CLIENT_DONE_WITH_BATTLE");
		}
		/// <summary>
		/// Converts the raw reply object into the typed response; the explicit cast throws
		/// InvalidCastException if the object passed in is a GSObject that is not also a GSData.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			/// <summary>
			/// Adds the target challenge instance as a string attribute and returns this, so for
			/// example new
			/// LogChallengeEventRequest_CLIENT_DONE_WITH_BATTLE().SetChallengeInstanceId("c1").Set_BATTLE_ID("b7")
			/// yields eventKey, challengeInstanceId and BATTLE_ID in one expression.
			/// </summary>
			public LogChallengeEventRequest_CLIENT_DONE_WITH_BATTLE SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			/// <summary>
			/// The battle identifier is sent as text under the upper-case key "BATTLE_ID"; the key
			/// string must match what the server script reads, character for character.
			/// </summary>
			public LogChallengeEventRequest_CLIENT_DONE_WITH_BATTLE Set_BATTLE_ID( string value ){
				request.AddString("BATTLE_ID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Same request type as the other classes, distinguished only by the "CLOSE_QUEST" event key
	/// written in its constructor.
	/// </summary>
	public class LogChallengeEventRequest_CLOSE_QUEST : GSTypedRequest<LogChallengeEventRequest_CLOSE_QUEST, LogChallengeEventResponse>{
		public LogChallengeEventRequest_CLOSE_QUEST() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "CLOSE_QUEST");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_CLOSE_QUEST SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			/// <summary>
			/// Both quest identifiers go through AddNumber as long values, so they are sent as
			/// numbers rather than strings; changing the parameter type here changes the attribute
			/// type the server receives.
			/// </summary>
			public LogChallengeEventRequest_CLOSE_QUEST Set_questLineID( long value ){
				request.AddNumber("questLineID", value);
				return this;
			}
			public LogChallengeEventRequest_CLOSE_QUEST Set_questID( long value ){
				request.AddNumber("questID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Logs the daily-challenge reward collection; it carries one numeric attribute in addition to
	/// the challenge instance.
	/// </summary>
	public class LogChallengeEventRequest_COLLECT_DAILY_CHALLENGE_REWARD : GSTypedRequest<LogChallengeEventRequest_COLLECT_DAILY_CHALLENGE_REWARD, LogChallengeEventResponse>{
		public LogChallengeEventRequest_COLLECT_DAILY_CHALLENGE_REWARD() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "COLLECT_DAILY_CHALLENGE_REWARD");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_COLLECT_DAILY_CHALLENGE_REWARD SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			/// <summary>
			/// The challenge identifier is numeric here, separate from the string
			/// challengeInstanceId set by the method above; the two are different attributes under
			/// different keys.
			/// </summary>
			public LogChallengeEventRequest_COLLECT_DAILY_CHALLENGE_REWARD Set_challengeID( long value ){
				request.AddNumber("challengeID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Request for the daily reward event, selected by its "COLLECT_DAILY_REWARD" key.
	/// </summary>
	public class LogChallengeEventRequest_COLLECT_DAILY_REWARD : GSTypedRequest<LogChallengeEventRequest_COLLECT_DAILY_REWARD, LogChallengeEventResponse>{
		public LogChallengeEventRequest_COLLECT_DAILY_REWARD() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "COLLECT_DAILY_REWARD");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_COLLECT_DAILY_REWARD SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			/// <summary>
			/// The index is passed through as a long without range checking, so a negative or
			/// out-of-range value reaches the server unchanged.
			/// </summary>
			public LogChallengeEventRequest_COLLECT_DAILY_REWARD Set_rewardIndex( long value ){
				request.AddNumber("rewardIndex", value);
				return this;
			}
	}
	
	/// <summary>
	/// Request for collecting a task reward, identified by one numeric task id.
	/// </summary>
	public class LogChallengeEventRequest_COLLECT_TASK_REWARD : GSTypedRequest<LogChallengeEventRequest_COLLECT_TASK_REWARD, LogChallengeEventResponse>{
		public LogChallengeEventRequest_COLLECT_TASK_REWARD() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "COLLECT_TASK_REWARD");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_COLLECT_TASK_REWARD SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			/// <summary>
			/// Adds the task id as a number under "taskID"; nothing here validates it.
			/// </summary>
			public LogChallengeEventRequest_COLLECT_TASK_REWARD Set_taskID( long value ){
				request.AddNumber("taskID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Carries the most attributes in this file: a reservation id, a nested squad layout object and
	/// a returnJSON string, besides the event key and challenge instance.
	/// </summary>
	public class LogChallengeEventRequest_CONFIRM_BATTLE_START : GSTypedRequest<LogChallengeEventRequest_CONFIRM_BATTLE_START, LogChallengeEventResponse>{
		public LogChallengeEventRequest_CONFIRM_BATTLE_START() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "CONFIRM_BATTLE_START");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_CONFIRM_BATTLE_START SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			/// <summary>
			/// The reservation id is text under the upper-case key "BATTLE_RESERVATION_ID".
			/// </summary>
			public LogChallengeEventRequest_CONFIRM_BATTLE_START Set_BATTLE_RESERVATION_ID( string value ){
				request.AddString("BATTLE_RESERVATION_ID", value);
				return this;
			}
			/// <summary>
			/// Uses AddObject rather than AddString, so the layout is sent as a nested structured
			/// object built by the caller as GSData, not as a serialized string.
			/// </summary>
			public LogChallengeEventRequest_CONFIRM_BATTLE_START Set_squadLayout( GSData value ){
				request.AddObject("squadLayout", value);
				return this;
			}
			/// <summary>
			/// Although named for JSON, the value is added as a plain string; this method does no
			/// parsing or formatting of it.
			/// </summary>
			public LogChallengeEventRequest_CONFIRM_BATTLE_START Set_returnJSON( string value ){
				request.AddString("returnJSON", value);
				return this;
			}
	}
	
	/// <summary>
	/// Account creation event with three string attributes: instanceSeg, isTemplate and
	/// templateUserName.
	/// </summary>
	public class LogChallengeEventRequest_CREATE_ACCOUNT : GSTypedRequest<LogChallengeEventRequest_CREATE_ACCOUNT, LogChallengeEventResponse>{
		public LogChallengeEventRequest_CREATE_ACCOUNT() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "CREATE_ACCOUNT");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_CREATE_ACCOUNT SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			public LogChallengeEventRequest_CREATE_ACCOUNT Set_instanceSeg( string value ){
				request.AddString("instanceSeg", value);
				return this;
			}
			/// <summary>
			/// The template flag is added with AddString, so whatever text the caller supplies is
			/// sent as-is; no boolean conversion or check happens here.
			/// </summary>
			public LogChallengeEventRequest_CREATE_ACCOUNT Set_isTemplate( string value ){
				request.AddString("isTemplate", value);
				return this;
			}
			public LogChallengeEventRequest_CREATE_ACCOUNT Set_templateUserName( string value ){
				request.AddString("templateUserName", value);
				return this;
			}
	}
	
	/// <summary>
	/// Shares the characterName and instanceID attribute pair with the delete-character class; only
	/// the event key differs between the two.
	/// </summary>
	public class LogChallengeEventRequest_CREATE_CHARACTER : GSTypedRequest<LogChallengeEventRequest_CREATE_CHARACTER, LogChallengeEventResponse>{
		public LogChallengeEventRequest_CREATE_CHARACTER() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "CREATE_CHARACTER");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_CREATE_CHARACTER SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			public LogChallengeEventRequest_CREATE_CHARACTER Set_characterName( string value ){
				request.AddString("characterName", value);
				return this;
			}
			public LogChallengeEventRequest_CREATE_CHARACTER Set_instanceID( string value ){
				request.AddString("instanceID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Example: SetChallengeInstanceId("c1").Set_currency_type("gold").Set_amount(50) produces
	/// eventKey "CREDIT_CURRENCY", challengeInstanceId "c1", currency_type "gold" and amount 50.
	/// </summary>
	public class LogChallengeEventRequest_CREDIT_CURRENCY : GSTypedRequest<LogChallengeEventRequest_CREDIT_CURRENCY, LogChallengeEventResponse>{
		public LogChallengeEventRequest_CREDIT_CURRENCY() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "CREDIT_CURRENCY");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_CREDIT_CURRENCY SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			public LogChallengeEventRequest_CREDIT_CURRENCY Set_currency_type( string value ){
				request.AddString("currency_type", value);
				return this;
			}
			/// <summary>
			/// The amount is a long sent through AddNumber; this class applies no sign or range
			/// check, so zero or negative amounts pass through to the server.
			/// </summary>
			public LogChallengeEventRequest_CREDIT_CURRENCY Set_amount( long value ){
				request.AddNumber("amount", value);
				return this;
			}
	}
	
	/// <summary>
	/// Uses the same two string attributes as character creation, keyed to the "DELETE_CHARACTER"
	/// event.
	/// </summary>
	public class LogChallengeEventRequest_DELETE_CHARACTER : GSTypedRequest<LogChallengeEventRequest_DELETE_CHARACTER, LogChallengeEventResponse>{
		public LogChallengeEventRequest_DELETE_CHARACTER() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "DELETE_CHARACTER");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_DELETE_CHARACTER SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			public LogChallengeEventRequest_DELETE_CHARACTER Set_characterName( string value ){
				request.AddString("characterName", value);
				return this;
			}
			public LogChallengeEventRequest_DELETE_CHARACTER Set_instanceID( string value ){
				request.AddString("instanceID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Item dismantling event carrying three numeric attributes: item id, level and item count.
	/// </summary>
	public class LogChallengeEventRequest_DISMANTLE_ITEM : GSTypedRequest<LogChallengeEventRequest_DISMANTLE_ITEM, LogChallengeEventResponse>{
		public LogChallengeEventRequest_DISMANTLE_ITEM() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "DISMANTLE_ITEM");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_DISMANTLE_ITEM SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			public LogChallengeEventRequest_DISMANTLE_ITEM Set_itemID( long value ){
				request.AddNumber("itemID", value);
				return this;
			}
			public LogChallengeEventRequest_DISMANTLE_ITEM Set_level( long value ){
				request.AddNumber("level", value);
				return this;
			}
			/// <summary>
			/// Count is sent as a long exactly as given, with no check that it is positive.
			/// </summary>
			public LogChallengeEventRequest_DISMANTLE_ITEM Set_itemCount( long value ){
				request.AddNumber("itemCount", value);
				return this;
			}
	}
	
	/// <summary>
	/// Salary freeze event, with a leaderboard short code as text and a numeric duration.
	/// </summary>
	public class LogChallengeEventRequest_FREEZE_SALARY : GSTypedRequest<LogChallengeEventRequest_FREEZE_SALARY, LogChallengeEventResponse>{
		public LogChallengeEventRequest_FREEZE_SALARY() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "FREEZE_SALARY");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_FREEZE_SALARY SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			public LogChallengeEventRequest_FREEZE_SALARY Set_lbShortCode( string value ){
				request.AddString("lbShortCode", value);
				return this;
			}
			/// <summary>
			/// The duration is forwarded as a raw long with no unit conversion; its unit is
			/// whatever the server script expects.
			/// </summary>
			public LogChallengeEventRequest_FREEZE_SALARY Set_freezeDuration( long value ){
				request.AddNumber("freezeDuration", value);
				return this;
			}
	}
	
	/// <summary>
	/// Base stats lookup, selected by one numeric stats id.
	/// </summary>
	public class LogChallengeEventRequest_GET_BASE_STATS : GSTypedRequest<LogChallengeEventRequest_GET_BASE_STATS, LogChallengeEventResponse>{
		public LogChallengeEventRequest_GET_BASE_STATS() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_BASE_STATS");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_GET_BASE_STATS SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			public LogChallengeEventRequest_GET_BASE_STATS Set_statsID( long value ){
				request.AddNumber("statsID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Has no event-specific setter, so the payload is just the event key plus an optional
	/// challenge instance id.
	/// </summary>
	public class LogChallengeEventRequest_GET_GAME_ITEMS : GSTypedRequest<LogChallengeEventRequest_GET_GAME_ITEMS, LogChallengeEventResponse>{
		public LogChallengeEventRequest_GET_GAME_ITEMS() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_GAME_ITEMS");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_GET_GAME_ITEMS SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
	}
	
	/// <summary>
	/// Alliance lookup, taking a team type and a player id, both as strings.
	/// </summary>
	public class LogChallengeEventRequest_GET_PLAYER_ALLIANCE : GSTypedRequest<LogChallengeEventRequest_GET_PLAYER_ALLIANCE, LogChallengeEventResponse>{
		public LogChallengeEventRequest_GET_PLAYER_ALLIANCE() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_PLAYER_ALLIANCE");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_GET_PLAYER_ALLIANCE SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			public LogChallengeEventRequest_GET_PLAYER_ALLIANCE Set_typeOfTeam( string value ){
				request.AddString("typeOfTeam", value);
				return this;
			}
			/// <summary>
			/// The player id is text here, unlike the numeric ids used by most other setters in
			/// this file.
			/// </summary>
			public LogChallengeEventRequest_GET_PLAYER_ALLIANCE Set_playerID( string value ){
				request.AddString("playerID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Stat modifier lookup, selected by one numeric modifier id.
	/// </summary>
	public class LogChallengeEventRequest_GET_STAT_MODIFIER : GSTypedRequest<LogChallengeEventRequest_GET_STAT_MODIFIER, LogChallengeEventResponse>{
		public LogChallengeEventRequest_GET_STAT_MODIFIER() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_STAT_MODIFIER");
		}
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogChallengeEventResponse((GSData)response);
		}
			public LogChallengeEventRequest_GET_STAT_MODIFIER SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			/// <summary>
			/// Adds the modifier id as a number under "modifierID" and returns this for chaining.
			/// </summary>
			public LogChallengeEventRequest_GET_STAT_MODIFIER Set_modifierID( long value ){
				request.AddNumber("modifierID", value);
				return this;
			}
	}
}
