/*
 * Builds typed request objects for named server events. Each class fixes one event key in its
 * constructor and exposes only the extra fields that event takes. Most keys appear twice: one
 * class is built on the base named "LogEventRequest" and yields a LogEventResponse; the other is
 * built on "LogChallengeEventRequest", yields a LogChallengeEventResponse and also accepts a
 * challenge instance id. A caller constructs an instance and then chains setters, each writing one
 * named field into the inherited request data and returning the same object. When a reply arrives
 * as a GSObject, the overridden BuildResponse casts it to GSData and wraps it in the matching
 * response type.
 */
namespace GameSparks.Api.Requests {
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	using GameSparks.Api.Messages;
	
	/// <summary>
	/// Challenge-scoped request for the GET_ACC_DATA key. The class passes itself as the first type
	/// argument of GSTypedRequest and LogChallengeEventResponse as the second, and BuildResponse
	/// below returns that same response type.
	/// </summary>
	public class LogChallengeEventRequest_GET_ACC_DATA : GSTypedRequest<LogChallengeEventRequest_GET_ACC_DATA, LogChallengeEventResponse> {
		
		/// <summary>
		/// The base receives the request type name "LogChallengeEventRequest". The event key is
		/// then written straight away, so every instance carries its key before any setter runs. No
		/// member of this class changes the key afterwards.
		/// </summary>
		public LogChallengeEventRequest_GET_ACC_DATA() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_ACC_DATA");
		}
		
		/// <summary>
		/// Stores the id under "challengeInstanceId" and returns this instance so calls can be
		/// chained, for example new
		/// LogChallengeEventRequest_GET_ACC_DATA().SetChallengeInstanceId(id). The string goes to
		/// AddString as given, with no check for null or empty.
		/// </summary>
		public LogChallengeEventRequest_GET_ACC_DATA SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		/// <summary>
		/// Receives the raw reply object, casts it to GSData and wraps it in a
		/// LogChallengeEventResponse. This keeps the built response consistent with the response
		/// type argument declared on the class.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event form of GET_ACTIVE_EVENTS. It has no setters, so the only field it carries is
	/// the event key added by the constructor.
	/// </summary>
	public class LogEventRequest_GET_ACTIVE_EVENTS : GSTypedRequest<LogEventRequest_GET_ACTIVE_EVENTS, LogEventResponse> {
		/// <summary>
		/// The cast to GSData is done here, at the one point where the untyped reply becomes a
		/// LogEventResponse, the second type argument of this class.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		/// <summary>
		/// Uses the base name "LogEventRequest" rather than the challenge name. That choice,
		/// together with the response type, is the only difference from the paired challenge class
		/// below apart from the challenge id setter.
		/// </summary>
		public LogEventRequest_GET_ACTIVE_EVENTS() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_ACTIVE_EVENTS");
		}
	}
	
	/// <summary>
	/// Challenge form of GET_ACTIVE_EVENTS. It carries the same key as the plain form but adds
	/// SetChallengeInstanceId and builds a LogChallengeEventResponse.
	/// </summary>
	public class LogChallengeEventRequest_GET_ACTIVE_EVENTS : GSTypedRequest<LogChallengeEventRequest_GET_ACTIVE_EVENTS, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_ACTIVE_EVENTS() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_ACTIVE_EVENTS");
		}
		
		/// <summary>
		/// Same fluent pattern as the other challenge classes: the id is written under
		/// "challengeInstanceId" and the same object is returned for further chaining.
		/// </summary>
		public LogChallengeEventRequest_GET_ACTIVE_EVENTS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_ALL_ITEMS, which takes no arguments beyond the key.
	/// </summary>
	public class LogEventRequest_GET_ALL_ITEMS : GSTypedRequest<LogEventRequest_GET_ALL_ITEMS, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_ALL_ITEMS() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_ALL_ITEMS");
		}
	}
	
	/// <summary>
	/// Challenge form of GET_ALL_ITEMS. Its only optional field is the challenge instance id.
	/// </summary>
	public class LogChallengeEventRequest_GET_ALL_ITEMS : GSTypedRequest<LogChallengeEventRequest_GET_ALL_ITEMS, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_ALL_ITEMS() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_ALL_ITEMS");
		}
		
		public LogChallengeEventRequest_GET_ALL_ITEMS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_ASSET_VERSIONS_TEST. It has no setters, so a bare instance is
	/// already complete.
	/// </summary>
	public class LogEventRequest_GET_ASSET_VERSIONS_TEST : GSTypedRequest<LogEventRequest_GET_ASSET_VERSIONS_TEST, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_ASSET_VERSIONS_TEST() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_ASSET_VERSIONS_TEST");
		}
	}
	
	/// <summary>
	/// Challenge form of GET_ASSET_VERSIONS_TEST, with the usual challenge id setter and
	/// LogChallengeEventResponse builder.
	/// </summary>
	public class LogChallengeEventRequest_GET_ASSET_VERSIONS_TEST : GSTypedRequest<LogChallengeEventRequest_GET_ASSET_VERSIONS_TEST, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_ASSET_VERSIONS_TEST() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_ASSET_VERSIONS_TEST");
		}
		
		public LogChallengeEventRequest_GET_ASSET_VERSIONS_TEST SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_BALANCE. It adds one string field, currency_type.
	/// </summary>
	public class LogEventRequest_GET_BALANCE : GSTypedRequest<LogEventRequest_GET_BALANCE, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_BALANCE() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_BALANCE");
		}
		
		/// <summary>
		/// Writes the value under the key "currency_type", spelled exactly as the server-side
		/// field; renaming the string would send a field of a different name. Returns this for
		/// chaining.
		/// </summary>
		public LogEventRequest_GET_BALANCE Set_currency_type(string value)
		{
			request.AddString("currency_type", value);
			return this;
		}
	}
	
	/// <summary>
	/// Challenge form of GET_BALANCE. It carries both the challenge id and the same currency_type
	/// field as the plain form.
	/// </summary>
	public class LogChallengeEventRequest_GET_BALANCE : GSTypedRequest<LogChallengeEventRequest_GET_BALANCE, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_BALANCE() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_BALANCE");
		}
		
		public LogChallengeEventRequest_GET_BALANCE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		/// <summary>
		/// Identical to the plain class's setter except that its return type is this class, which
		/// keeps chained calls typed as the challenge request.
		/// </summary>
		public LogChallengeEventRequest_GET_BALANCE Set_currency_type(string value)
		{
			request.AddString("currency_type", value);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_BATTLE, with a numeric options field and a string battle id.
	/// </summary>
	public class LogEventRequest_GET_BATTLE : GSTypedRequest<LogEventRequest_GET_BATTLE, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_BATTLE() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_BATTLE");
		}
		
		/// <summary>
		/// Numeric fields go through AddNumber with a long, unlike the string setters. For example,
		/// new LogEventRequest_GET_BATTLE().Set_BATTLE_ID("b1").Set_BATTLE_OPTIONS(3) carries
		/// eventKey "GET_BATTLE", BATTLE_ID "b1" and BATTLE_OPTIONS 3.
		/// </summary>
		public LogEventRequest_GET_BATTLE Set_BATTLE_OPTIONS(long value)
		{
			request.AddNumber("BATTLE_OPTIONS", value);
			return this;
		}
		
		/// <summary>
		/// Stores the battle id as a string under "BATTLE_ID"; the field name is upper case, unlike
		/// most keys in this file.
		/// </summary>
		public LogEventRequest_GET_BATTLE Set_BATTLE_ID(string value)
		{
			request.AddString("BATTLE_ID", value);
			return this;
		}
	}
	
	/// <summary>
	/// Challenge form of GET_BATTLE. It has the same two battle fields plus the challenge id.
	/// </summary>
	public class LogChallengeEventRequest_GET_BATTLE : GSTypedRequest<LogChallengeEventRequest_GET_BATTLE, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_BATTLE() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_BATTLE");
		}
		
		public LogChallengeEventRequest_GET_BATTLE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		/// <summary>
		/// Sent as a number through AddNumber, the same as in the plain form, so both variants
		/// deliver BATTLE_OPTIONS with the same type.
		/// </summary>
		public LogChallengeEventRequest_GET_BATTLE Set_BATTLE_OPTIONS(long value)
		{
			request.AddNumber("BATTLE_OPTIONS", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_BATTLE Set_BATTLE_ID(string value)
		{
			request.AddString("BATTLE_ID", value);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_BATTLE_ROUND. It takes the same BATTLE_OPTIONS and BATTLE_ID
	/// fields as GET_BATTLE, and only the event key differs.
	/// </summary>
	public class LogEventRequest_GET_BATTLE_ROUND : GSTypedRequest<LogEventRequest_GET_BATTLE_ROUND, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_BATTLE_ROUND() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_BATTLE_ROUND");
		}
		
		public LogEventRequest_GET_BATTLE_ROUND Set_BATTLE_OPTIONS(long value)
		{
			request.AddNumber("BATTLE_OPTIONS", value);
			return this;
		}
		
		public LogEventRequest_GET_BATTLE_ROUND Set_BATTLE_ID(string value)
		{
			request.AddString("BATTLE_ID", value);
			return this;
		}
	}
	
	/// <summary>
	/// Challenge form of GET_BATTLE_ROUND, mirroring the plain form's fields plus the challenge id.
	/// </summary>
	public class LogChallengeEventRequest_GET_BATTLE_ROUND : GSTypedRequest<LogChallengeEventRequest_GET_BATTLE_ROUND, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_BATTLE_ROUND() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_BATTLE_ROUND");
		}
		
		public LogChallengeEventRequest_GET_BATTLE_ROUND SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_GET_BATTLE_ROUND Set_BATTLE_OPTIONS(long value)
		{
			request.AddNumber("BATTLE_OPTIONS", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_BATTLE_ROUND Set_BATTLE_ID(string value)
		{
			request.AddString("BATTLE_ID", value);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_BATTLE_ROUND_TURN. Its setters are declared in the opposite
	/// order to GET_BATTLE, but each writes its own named field, so the order in which a caller
	/// invokes them does not change which field holds which value.
	/// </summary>
	public class LogEventRequest_GET_BATTLE_ROUND_TURN : GSTypedRequest<LogEventRequest_GET_BATTLE_ROUND_TURN, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_BATTLE_ROUND_TURN() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_BATTLE_ROUND_TURN");
		}
		
		public LogEventRequest_GET_BATTLE_ROUND_TURN Set_BATTLE_ID(string value)
		{
			request.AddString("BATTLE_ID", value);
			return this;
		}
		
		public LogEventRequest_GET_BATTLE_ROUND_TURN Set_BATTLE_OPTIONS(long value)
		{
			request.AddNumber("BATTLE_OPTIONS", value);
			return this;
		}
	}
	
	/// <summary>
	/// Challenge form of GET_BATTLE_ROUND_TURN, with the same two battle fields and the challenge
	/// id.
	/// </summary>
	public class LogChallengeEventRequest_GET_BATTLE_ROUND_TURN : GSTypedRequest<LogChallengeEventRequest_GET_BATTLE_ROUND_TURN, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_BATTLE_ROUND_TURN() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_BATTLE_ROUND_TURN");
		}
		
		public LogChallengeEventRequest_GET_BATTLE_ROUND_TURN SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_GET_BATTLE_ROUND_TURN Set_BATTLE_ID(string value)
		{
			request.AddString("BATTLE_ID", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_BATTLE_ROUND_TURN Set_BATTLE_OPTIONS(long value)
		{
			request.AddNumber("BATTLE_OPTIONS", value);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_BATTLE_SUMMARY_LIST, with no arguments beyond the key.
	/// </summary>
	public class LogEventRequest_GET_BATTLE_SUMMARY_LIST : GSTypedRequest<LogEventRequest_GET_BATTLE_SUMMARY_LIST, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_BATTLE_SUMMARY_LIST() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_BATTLE_SUMMARY_LIST");
		}
	}
	
	/// <summary>
	/// Challenge form of GET_BATTLE_SUMMARY_LIST. Its only optional field is the challenge id.
	/// </summary>
	public class LogChallengeEventRequest_GET_BATTLE_SUMMARY_LIST : GSTypedRequest<LogChallengeEventRequest_GET_BATTLE_SUMMARY_LIST, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_BATTLE_SUMMARY_LIST() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_BATTLE_SUMMARY_LIST");
		}
		
		public LogChallengeEventRequest_GET_BATTLE_SUMMARY_LIST SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_CHARACTER_DATA, with one string field, instanceName.
	/// </summary>
	public class LogEventRequest_GET_CHARACTER_DATA : GSTypedRequest<LogEventRequest_GET_CHARACTER_DATA, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_CHARACTER_DATA() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_CHARACTER_DATA");
		}
		
		/// <summary>
		/// Writes the given string under "instanceName" unchanged and returns this instance.
		/// </summary>
		public LogEventRequest_GET_CHARACTER_DATA Set_instanceName(string value)
		{
			request.AddString("instanceName", value);
			return this;
		}
	}
	
	/// <summary>
	/// Challenge form of GET_CHARACTER_DATA, adding the challenge id to the instanceName field.
	/// </summary>
	public class LogChallengeEventRequest_GET_CHARACTER_DATA : GSTypedRequest<LogChallengeEventRequest_GET_CHARACTER_DATA, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_CHARACTER_DATA() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_CHARACTER_DATA");
		}
		
		public LogChallengeEventRequest_GET_CHARACTER_DATA SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_GET_CHARACTER_DATA Set_instanceName(string value)
		{
			request.AddString("instanceName", value);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_CURRENT_VERSION. It carries userName and password as plain
	/// string fields in the request data.
	/// </summary>
	public class LogEventRequest_GET_CURRENT_VERSION : GSTypedRequest<LogEventRequest_GET_CURRENT_VERSION, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_CURRENT_VERSION() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_CURRENT_VERSION");
		}
		
		/// <summary>
		/// Stores the value under "userName" as given.
		/// </summary>
		public LogEventRequest_GET_CURRENT_VERSION Set_userName(string value)
		{
			request.AddString("userName", value);
			return this;
		}
		
		/// <summary>
		/// Writes the value under "password" in the same request data as every other field, using
		/// the same AddString call as the rest of the file. The class applies no separate handling
		/// to it.
		/// </summary>
		public LogEventRequest_GET_CURRENT_VERSION Set_password(string value)
		{
			request.AddString("password", value);
			return this;
		}
	}
	
	/// <summary>
	/// Challenge form of GET_CURRENT_VERSION, with the challenge id plus the same userName and
	/// password fields.
	/// </summary>
	public class LogChallengeEventRequest_GET_CURRENT_VERSION : GSTypedRequest<LogChallengeEventRequest_GET_CURRENT_VERSION, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_CURRENT_VERSION() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_CURRENT_VERSION");
		}
		
		public LogChallengeEventRequest_GET_CURRENT_VERSION SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_GET_CURRENT_VERSION Set_userName(string value)
		{
			request.AddString("userName", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_CURRENT_VERSION Set_password(string value)
		{
			request.AddString("password", value);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_DAILY_CHALLENGES, with one field, renew.
	/// </summary>
	public class LogEventRequest_GET_DAILY_CHALLENGES : GSTypedRequest<LogEventRequest_GET_DAILY_CHALLENGES, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_DAILY_CHALLENGES() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_DAILY_CHALLENGES");
		}
		
		/// <summary>
		/// renew is taken and sent as a string, not a number, so callers must pass its text form;
		/// the class does not convert or validate it.
		/// </summary>
		public LogEventRequest_GET_DAILY_CHALLENGES Set_renew(string value)
		{
			request.AddString("renew", value);
			return this;
		}
	}
	
	/// <summary>
	/// Challenge form of GET_DAILY_CHALLENGES, with the same string renew field and the challenge
	/// id.
	/// </summary>
	public class LogChallengeEventRequest_GET_DAILY_CHALLENGES : GSTypedRequest<LogChallengeEventRequest_GET_DAILY_CHALLENGES, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_DAILY_CHALLENGES() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_DAILY_CHALLENGES");
		}
		
		public LogChallengeEventRequest_GET_DAILY_CHALLENGES SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_GET_DAILY_CHALLENGES Set_renew(string value)
		{
			request.AddString("renew", value);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_DAILY_HIGHLIGHTS, with no arguments beyond the key.
	/// </summary>
	public class LogEventRequest_GET_DAILY_HIGHLIGHTS : GSTypedRequest<LogEventRequest_GET_DAILY_HIGHLIGHTS, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_DAILY_HIGHLIGHTS() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_DAILY_HIGHLIGHTS");
		}
	}
	
	/// <summary>
	/// Challenge form of GET_DAILY_HIGHLIGHTS, with only the challenge id setter.
	/// </summary>
	public class LogChallengeEventRequest_GET_DAILY_HIGHLIGHTS : GSTypedRequest<LogChallengeEventRequest_GET_DAILY_HIGHLIGHTS, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_DAILY_HIGHLIGHTS() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_DAILY_HIGHLIGHTS");
		}
		
		public LogChallengeEventRequest_GET_DAILY_HIGHLIGHTS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_GRID, with a numeric gridID.
	/// </summary>
	public class LogEventRequest_GET_GRID : GSTypedRequest<LogEventRequest_GET_GRID, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_GRID() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_GRID");
		}
		
		/// <summary>
		/// gridID goes through AddNumber as a long, so an id held as text must be parsed by the
		/// caller before this call.
		/// </summary>
		public LogEventRequest_GET_GRID Set_gridID(long value)
		{
			request.AddNumber("gridID", value);
			return this;
		}
	}
	
	/// <summary>
	/// Challenge form of GET_GRID, carrying the challenge id and the same numeric gridID.
	/// </summary>
	public class LogChallengeEventRequest_GET_GRID : GSTypedRequest<LogChallengeEventRequest_GET_GRID, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_GRID() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_GRID");
		}
		
		public LogChallengeEventRequest_GET_GRID SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_GET_GRID Set_gridID(long value)
		{
			request.AddNumber("gridID", value);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_GRID_FOR_PILOT. It takes a single string, pilotLocations.
	/// </summary>
	public class LogEventRequest_GET_GRID_FOR_PILOT : GSTypedRequest<LogEventRequest_GET_GRID_FOR_PILOT, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_GRID_FOR_PILOT() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_GRID_FOR_PILOT");
		}
		
		/// <summary>
		/// pilotLocations is one string field. Any structure inside it is built by the caller,
		/// because this setter passes the text through unchanged.
		/// </summary>
		public LogEventRequest_GET_GRID_FOR_PILOT Set_pilotLocations(string value)
		{
			request.AddString("pilotLocations", value);
			return this;
		}
	}
	
	/// <summary>
	/// Challenge form of GET_GRID_FOR_PILOT, with the challenge id and the pilotLocations string.
	/// </summary>
	public class LogChallengeEventRequest_GET_GRID_FOR_PILOT : GSTypedRequest<LogChallengeEventRequest_GET_GRID_FOR_PILOT, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_GRID_FOR_PILOT() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_GRID_FOR_PILOT");
		}
		
		public LogChallengeEventRequest_GET_GRID_FOR_PILOT SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_GET_GRID_FOR_PILOT Set_pilotLocations(string value)
		{
			request.AddString("pilotLocations", value);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_INSTANCE_CHAT_HISTORY, with a numeric entryCount.
	/// </summary>
	public class LogEventRequest_GET_INSTANCE_CHAT_HISTORY : GSTypedRequest<LogEventRequest_GET_INSTANCE_CHAT_HISTORY, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_INSTANCE_CHAT_HISTORY() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_INSTANCE_CHAT_HISTORY");
		}
		
		/// <summary>
		/// Sends entryCount through AddNumber as a long. The setter applies no range check, so zero
		/// or negative counts are passed on as given.
		/// </summary>
		public LogEventRequest_GET_INSTANCE_CHAT_HISTORY Set_entryCount(long value)
		{
			request.AddNumber("entryCount", value);
			return this;
		}
	}
	
	/// <summary>
	/// Challenge form of GET_INSTANCE_CHAT_HISTORY, with the challenge id and the same numeric
	/// entryCount.
	/// </summary>
	public class LogChallengeEventRequest_GET_INSTANCE_CHAT_HISTORY : GSTypedRequest<LogChallengeEventRequest_GET_INSTANCE_CHAT_HISTORY, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_INSTANCE_CHAT_HISTORY() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_INSTANCE_CHAT_HISTORY");
		}
		
		public LogChallengeEventRequest_GET_INSTANCE_CHAT_HISTORY SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_GET_INSTANCE_CHAT_HISTORY Set_entryCount(long value)
		{
			request.AddNumber("entryCount", value);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_INSTANCE_SEGMENTS, with no arguments beyond the key.
	/// </summary>
	public class LogEventRequest_GET_INSTANCE_SEGMENTS : GSTypedRequest<LogEventRequest_GET_INSTANCE_SEGMENTS, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_INSTANCE_SEGMENTS() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_INSTANCE_SEGMENTS");
		}
	}
	
	/// <summary>
	/// Challenge form of GET_INSTANCE_SEGMENTS, with only the challenge id setter.
	/// </summary>
	public class LogChallengeEventRequest_GET_INSTANCE_SEGMENTS : GSTypedRequest<LogChallengeEventRequest_GET_INSTANCE_SEGMENTS, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_INSTANCE_SEGMENTS() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_INSTANCE_SEGMENTS");
		}
		
		public LogChallengeEventRequest_GET_INSTANCE_SEGMENTS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_INVENTORY, with three independent string fields. Each field is
	/// present only if its setter is called.
	/// </summary>
	public class LogEventRequest_GET_INVENTORY : GSTypedRequest<LogEventRequest_GET_INVENTORY, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_INVENTORY() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_INVENTORY");
		}
		
		/// <summary>
		/// Writes the value under the field name "type"; the Set_ prefix keeps the method name
		/// apart from the field name.
		/// </summary>
		public LogEventRequest_GET_INVENTORY Set_type(string value)
		{
			request.AddString("type", value);
			return this;
		}
		
		/// <summary>
		/// Stores uniqueItemFilter as text, passed through as given.
		/// </summary>
		public LogEventRequest_GET_INVENTORY Set_uniqueItemFilter(string value)
		{
			request.AddString("uniqueItemFilter", value);
			return this;
		}
		
		/// <summary>
		/// returnUnlocked is a string parameter, so any flag-like value must be supplied as text by
		/// the caller.
		/// </summary>
		public LogEventRequest_GET_INVENTORY Set_returnUnlocked(string value)
		{
			request.AddString("returnUnlocked", value);
			return this;
		}
	}
	
	/// <summary>
	/// Challenge form of GET_INVENTORY. It mirrors the three string fields of the plain form and
	/// adds the challenge id.
	/// </summary>
	public class LogChallengeEventRequest_GET_INVENTORY : GSTypedRequest<LogChallengeEventRequest_GET_INVENTORY, LogChallengeEventResponse> {
		
		public LogChallengeEventRequest_GET_INVENTORY() : 
				base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_INVENTORY");
		}
		
		public LogChallengeEventRequest_GET_INVENTORY SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_GET_INVENTORY Set_type(string value)
		{
			request.AddString("type", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_INVENTORY Set_uniqueItemFilter(string value)
		{
			request.AddString("uniqueItemFilter", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_INVENTORY Set_returnUnlocked(string value)
		{
			request.AddString("returnUnlocked", value);
			return this;
		}
		
		/// <summary>
		/// As in every challenge class here, the reply is cast to GSData and wrapped as a
		/// LogChallengeEventResponse.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogChallengeEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// Plain event request for GET_ITEM, built on "LogEventRequest" and yielding a
	/// LogEventResponse.
	/// </summary>
	public class LogEventRequest_GET_ITEM : GSTypedRequest<LogEventRequest_GET_ITEM, LogEventResponse> {
		protected override GSTypedResponse BuildResponse(GSObject response) {
			return new LogEventResponse((GSData)response);
		}
		
		/// <summary>
		/// Fixes the event key to "GET_ITEM" at construction, before any setter is called.
		/// </summary>
		public LogEventRequest_GET_ITEM() : 
				base("LogEventRequest"){
			request.AddString("eventKey", "GET_ITEM");
		}
		
		/// <summary>
		/// itemID is numeric and goes through AddNumber as a long. For example, new
		/// LogEventRequest_GET_ITEM().Set_itemID(42) carries eventKey "GET_ITEM" and itemID 42.
		/// </summary>
		public LogEventRequest_GET_ITEM Set_itemID(long value)
		{
			request.AddNumber("itemID", value);
			return this;
		}
	}
}
