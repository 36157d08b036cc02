/*
 * Builds typed client requests that log a named event not tied to any challenge, one class per
 * event key, all sent under the "LogEventRequest" request type. Each constructor passes that type
 * name to the GSTypedRequest base and writes the fixed "eventKey" into the inherited request
 * object. Chained setters add event attributes and return the instance. BuildResponse wraps the
 * server reply in a LogEventResponse. No class here has a challengeInstanceId setter.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests{
	/// <summary>
	/// Unlike the challenge variant, this class has no challenge instance setter, and replies are
	/// built as LogEventResponse rather than LogChallengeEventResponse.
	/// </summary>
	public class LogEventRequest_CLOSE_QUEST : GSTypedRequest<LogEventRequest_CLOSE_QUEST, LogEventResponse>{
		/// <summary>
		/// The explicit cast to GSData throws InvalidCastException if the reply is a GSObject that
		/// is not also a GSData; declaring this method before the constructor has no effect on
		/// behaviour.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		/// <summary>
		/// Passes "LogEventRequest" as the request type name, then adds the event key that selects
		/// the server-side handler.
		/// </summary>
		public LogEventRequest_CLOSE_QUEST() : base("LogEventRequest"){
			request.AddString("eventKey", "CLOSE_QUEST");
		}
			public LogEventRequest_CLOSE_QUEST Set_questLineID( long value ){
				request.AddNumber("questLineID", value);
				return this;
			}
			/// <summary>
			/// Quest ids are sent as numbers via AddNumber; supplying them as strings would need a
			/// different Add call and would change the attribute type.
			/// </summary>
			public LogEventRequest_CLOSE_QUEST Set_questID( long value ){
				request.AddNumber("questID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Daily-challenge reward event; its numeric challengeID is an ordinary attribute, not a link
	/// to a challenge instance.
	/// </summary>
	public class LogEventRequest_COLLECT_DAILY_CHALLENGE_REWARD : GSTypedRequest<LogEventRequest_COLLECT_DAILY_CHALLENGE_REWARD, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_COLLECT_DAILY_CHALLENGE_REWARD() : base("LogEventRequest"){
			request.AddString("eventKey", "COLLECT_DAILY_CHALLENGE_REWARD");
		}
			public LogEventRequest_COLLECT_DAILY_CHALLENGE_REWARD Set_challengeID( long value ){
				request.AddNumber("challengeID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Daily reward event keyed by a numeric reward index that is forwarded without range checks.
	/// </summary>
	public class LogEventRequest_COLLECT_DAILY_REWARD : GSTypedRequest<LogEventRequest_COLLECT_DAILY_REWARD, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_COLLECT_DAILY_REWARD() : base("LogEventRequest"){
			request.AddString("eventKey", "COLLECT_DAILY_REWARD");
		}
			public LogEventRequest_COLLECT_DAILY_REWARD Set_rewardIndex( long value ){
				request.AddNumber("rewardIndex", value);
				return this;
			}
	}
	
	/// <summary>
	/// Task reward event with one numeric task id.
	/// </summary>
	public class LogEventRequest_COLLECT_TASK_REWARD : GSTypedRequest<LogEventRequest_COLLECT_TASK_REWARD, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_COLLECT_TASK_REWARD() : base("LogEventRequest"){
			request.AddString("eventKey", "COLLECT_TASK_REWARD");
		}
			public LogEventRequest_COLLECT_TASK_REWARD Set_taskID( long value ){
				request.AddNumber("taskID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Battle start confirmation carrying a reservation id, a nested squad layout and a returnJSON
	/// string.
	/// </summary>
	public class LogEventRequest_CONFIRM_BATTLE_START : GSTypedRequest<LogEventRequest_CONFIRM_BATTLE_START, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_CONFIRM_BATTLE_START() : base("LogEventRequest"){
			request.AddString("eventKey", "CONFIRM_BATTLE_START");
		}
			public LogEventRequest_CONFIRM_BATTLE_START Set_BATTLE_RESERVATION_ID( string value ){
				request.AddString("BATTLE_RESERVATION_ID", value);
				return this;
			}
			/// <summary>
			/// AddObject sends the caller's GSData as a nested object rather than text.
			/// </summary>
			public LogEventRequest_CONFIRM_BATTLE_START Set_squadLayout( GSData value ){
				request.AddObject("squadLayout", value);
				return this;
			}
			public LogEventRequest_CONFIRM_BATTLE_START Set_returnJSON( string value ){
				request.AddString("returnJSON", value);
				return this;
			}
	}
	
	/// <summary>
	/// Account creation with three string attributes; isTemplate is sent as text exactly as given.
	/// </summary>
	public class LogEventRequest_CREATE_ACCOUNT : GSTypedRequest<LogEventRequest_CREATE_ACCOUNT, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_CREATE_ACCOUNT() : base("LogEventRequest"){
			request.AddString("eventKey", "CREATE_ACCOUNT");
		}
			public LogEventRequest_CREATE_ACCOUNT Set_instanceSeg( string value ){
				request.AddString("instanceSeg", value);
				return this;
			}
			public LogEventRequest_CREATE_ACCOUNT Set_isTemplate( string value ){
				request.AddString("isTemplate", value);
				return this;
			}
			public LogEventRequest_CREATE_ACCOUNT Set_templateUserName( string value ){
				request.AddString("templateUserName", value);
				return this;
			}
	}
	
	/// <summary>
	/// Shares its characterName and instanceID attributes with the delete-character request below;
	/// only the event key differs.
	/// </summary>
	public class LogEventRequest_CREATE_CHARACTER : GSTypedRequest<LogEventRequest_CREATE_CHARACTER, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_CREATE_CHARACTER() : base("LogEventRequest"){
			request.AddString("eventKey", "CREATE_CHARACTER");
		}
			public LogEventRequest_CREATE_CHARACTER Set_characterName( string value ){
				request.AddString("characterName", value);
				return this;
			}
			public LogEventRequest_CREATE_CHARACTER Set_instanceID( string value ){
				request.AddString("instanceID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Example: Set_currency_type("gold").Set_amount(50) yields eventKey "CREDIT_CURRENCY",
	/// currency_type "gold" and amount 50 under the LogEventRequest type.
	/// </summary>
	public class LogEventRequest_CREDIT_CURRENCY : GSTypedRequest<LogEventRequest_CREDIT_CURRENCY, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_CREDIT_CURRENCY() : base("LogEventRequest"){
			request.AddString("eventKey", "CREDIT_CURRENCY");
		}
			public LogEventRequest_CREDIT_CURRENCY Set_currency_type( string value ){
				request.AddString("currency_type", value);
				return this;
			}
			public LogEventRequest_CREDIT_CURRENCY Set_amount( long value ){
				request.AddNumber("amount", value);
				return this;
			}
	}
	
	/// <summary>
	/// Character deletion keyed by name and instance id, both strings.
	/// </summary>
	public class LogEventRequest_DELETE_CHARACTER : GSTypedRequest<LogEventRequest_DELETE_CHARACTER, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_DELETE_CHARACTER() : base("LogEventRequest"){
			request.AddString("eventKey", "DELETE_CHARACTER");
		}
			public LogEventRequest_DELETE_CHARACTER Set_characterName( string value ){
				request.AddString("characterName", value);
				return this;
			}
			public LogEventRequest_DELETE_CHARACTER Set_instanceID( string value ){
				request.AddString("instanceID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Item dismantling with three numeric attributes, none validated here.
	/// </summary>
	public class LogEventRequest_DISMANTLE_ITEM : GSTypedRequest<LogEventRequest_DISMANTLE_ITEM, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_DISMANTLE_ITEM() : base("LogEventRequest"){
			request.AddString("eventKey", "DISMANTLE_ITEM");
		}
			public LogEventRequest_DISMANTLE_ITEM Set_itemID( long value ){
				request.AddNumber("itemID", value);
				return this;
			}
			public LogEventRequest_DISMANTLE_ITEM Set_level( long value ){
				request.AddNumber("level", value);
				return this;
			}
			public LogEventRequest_DISMANTLE_ITEM Set_itemCount( long value ){
				request.AddNumber("itemCount", value);
				return this;
			}
	}
	
	/// <summary>
	/// Salary freeze with a leaderboard short code and a raw long duration.
	/// </summary>
	public class LogEventRequest_FREEZE_SALARY : GSTypedRequest<LogEventRequest_FREEZE_SALARY, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_FREEZE_SALARY() : base("LogEventRequest"){
			request.AddString("eventKey", "FREEZE_SALARY");
		}
			public LogEventRequest_FREEZE_SALARY Set_lbShortCode( string value ){
				request.AddString("lbShortCode", value);
				return this;
			}
			public LogEventRequest_FREEZE_SALARY Set_freezeDuration( long value ){
				request.AddNumber("freezeDuration", value);
				return this;
			}
	}
	
	/// <summary>
	/// Base stats lookup by numeric stats id.
	/// </summary>
	public class LogEventRequest_GET_BASE_STATS : GSTypedRequest<LogEventRequest_GET_BASE_STATS, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_GET_BASE_STATS() : base("LogEventRequest"){
			request.AddString("eventKey", "GET_BASE_STATS");
		}
			public LogEventRequest_GET_BASE_STATS Set_statsID( long value ){
				request.AddNumber("statsID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Has no setters, so the event key is the only attribute this class adds.
	/// </summary>
	public class LogEventRequest_GET_GAME_ITEMS : GSTypedRequest<LogEventRequest_GET_GAME_ITEMS, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_GET_GAME_ITEMS() : base("LogEventRequest"){
			request.AddString("eventKey", "GET_GAME_ITEMS");
		}
	}
	
	/// <summary>
	/// Alliance lookup by team type and player id, both sent as strings.
	/// </summary>
	public class LogEventRequest_GET_PLAYER_ALLIANCE : GSTypedRequest<LogEventRequest_GET_PLAYER_ALLIANCE, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_GET_PLAYER_ALLIANCE() : base("LogEventRequest"){
			request.AddString("eventKey", "GET_PLAYER_ALLIANCE");
		}
			public LogEventRequest_GET_PLAYER_ALLIANCE Set_typeOfTeam( string value ){
				request.AddString("typeOfTeam", value);
				return this;
			}
			public LogEventRequest_GET_PLAYER_ALLIANCE Set_playerID( string value ){
				request.AddString("playerID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Stat modifier lookup by numeric modifier id.
	/// </summary>
	public class LogEventRequest_GET_STAT_MODIFIER : GSTypedRequest<LogEventRequest_GET_STAT_MODIFIER, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_GET_STAT_MODIFIER() : base("LogEventRequest"){
			request.AddString("eventKey", "GET_STAT_MODIFIER");
		}
			public LogEventRequest_GET_STAT_MODIFIER Set_modifierID( long value ){
				request.AddNumber("modifierID", value);
				return this;
			}
	}
	
	/// <summary>
	/// Like the game items request, it has no setters; construction alone produces a complete
	/// payload with just the event key.
	/// </summary>
	public class LogEventRequest_GET_ACC_DATA : GSTypedRequest<LogEventRequest_GET_ACC_DATA, LogEventResponse>{
		protected override GSTypedResponse BuildResponse(GSObject response) { 
			return new LogEventResponse((GSData)response);
		}
		/// <summary>
		/// The "GET_ACC_DATA" key is the whole request content added by this class.
		/// </summary>
		public LogEventRequest_GET_ACC_DATA() : base("LogEventRequest"){
			request.AddString("eventKey", "GET_ACC_DATA");
		}
	}
}
