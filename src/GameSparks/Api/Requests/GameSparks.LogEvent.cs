/*
 * Wraps each custom event key in its own typed request, so callers never spell the key or its
 * attribute names by hand. The events come in eight pairs. In each pair, a LogEventRequest_ class
 * is built on the LogEventRequest type and a LogChallengeEventRequest_ class on
 * LogChallengeEventRequest, and both write the same fixed eventKey in their constructors. The
 * challenge variant adds SetChallengeInstanceId, and both variants share identical attribute
 * setters, each writing one named number or string into the inherited request object and returning
 * the instance for chaining. Replies become the general LogEventResponse or
 * LogChallengeEventResponse, not event-specific types.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	
	/// <summary>
	/// Takes no attributes: the eventKey is the only field this class adds, so a bare new instance
	/// is complete.
	/// </summary>
	public class LogEventRequest_TEST_SEND_MESSAGE : GSTypedRequest<LogEventRequest_TEST_SEND_MESSAGE, LogEventResponse>
	{
		public LogEventRequest_TEST_SEND_MESSAGE() :
			base("LogEventRequest"){
			// Set in the constructor so the key is in place before any attribute is added; every
			// class in this file keeps this order.
			request.AddString("eventKey", "TEST_SEND_MESSAGE");
		}
		/// <summary>
		/// The reply is cast to GSData and wrapped in the LogEventResponse shared by every plain
		/// event class here.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
	}
	
	/// <summary>
	/// This is the challenge form of the same key and differs only in request type and in accepting
	/// a challenge instance id.
	/// </summary>
	public class LogChallengeEventRequest_TEST_SEND_MESSAGE : GSTypedRequest<LogChallengeEventRequest_TEST_SEND_MESSAGE, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_TEST_SEND_MESSAGE() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "TEST_SEND_MESSAGE");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		/// <summary>
		/// Adds challengeInstanceId as a string field; nothing in this class requires it to be
		/// called before sending.
		/// </summary>
		public LogChallengeEventRequest_TEST_SEND_MESSAGE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
	}
	
	/// <summary>
	/// This key, like TEST_SEND_MESSAGE, carries no attributes in either variant.
	/// </summary>
	public class LogEventRequest_test_updateObjective : GSTypedRequest<LogEventRequest_test_updateObjective, LogEventResponse>
	{
		public LogEventRequest_test_updateObjective() :
			base("LogEventRequest"){
			request.AddString("eventKey", "test_updateObjective");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
	}
	
	public class LogChallengeEventRequest_test_updateObjective : GSTypedRequest<LogChallengeEventRequest_test_updateObjective, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_test_updateObjective() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "test_updateObjective");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_test_updateObjective SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
	}
	
	/// <summary>
	/// This is another key without attributes; the plain and challenge classes differ just as they
	/// do for TEST_SEND_MESSAGE.
	/// </summary>
	public class LogEventRequest_test_updateRedis : GSTypedRequest<LogEventRequest_test_updateRedis, LogEventResponse>
	{
		public LogEventRequest_test_updateRedis() :
			base("LogEventRequest"){
			request.AddString("eventKey", "test_updateRedis");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
	}
	
	public class LogChallengeEventRequest_test_updateRedis : GSTypedRequest<LogChallengeEventRequest_test_updateRedis, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_test_updateRedis() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "test_updateRedis");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_test_updateRedis SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
	}
	
	/// <summary>
	/// This is the last of the attribute-less keys in this file.
	/// </summary>
	public class LogEventRequest_test_updateUpgrades : GSTypedRequest<LogEventRequest_test_updateUpgrades, LogEventResponse>
	{
		public LogEventRequest_test_updateUpgrades() :
			base("LogEventRequest"){
			request.AddString("eventKey", "test_updateUpgrades");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
	}
	
	public class LogChallengeEventRequest_test_updateUpgrades : GSTypedRequest<LogChallengeEventRequest_test_updateUpgrades, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_test_updateUpgrades() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "test_updateUpgrades");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_test_updateUpgrades SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
	}
	
	/// <summary>
	/// This is the first event with attributes: questID and questLineID are both sent as numbers;
	/// for example, new LogEventRequest_UNLOCK_QUEST().Set_questID(3).Set_questLineID(1) adds
	/// eventKey UNLOCK_QUEST, questID 3 and questLineID 1.
	/// </summary>
	public class LogEventRequest_UNLOCK_QUEST : GSTypedRequest<LogEventRequest_UNLOCK_QUEST, LogEventResponse>
	{
		public LogEventRequest_UNLOCK_QUEST() :
			base("LogEventRequest"){
			request.AddString("eventKey", "UNLOCK_QUEST");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		/// <summary>
		/// Writes the field under the exact name shown and returns this; an attribute whose setter
		/// is never called is not added by this class.
		/// </summary>
		public LogEventRequest_UNLOCK_QUEST Set_questID( long value )
		{
			request.AddNumber("questID", value );
			return this;
		}
		public LogEventRequest_UNLOCK_QUEST Set_questLineID( long value )
		{
			request.AddNumber("questLineID", value );
			return this;
		}
	}
	
	/// <summary>
	/// Carries the same two quest attributes plus the optional challenge instance id, and this
	/// class imposes no order on the setter calls.
	/// </summary>
	public class LogChallengeEventRequest_UNLOCK_QUEST : GSTypedRequest<LogChallengeEventRequest_UNLOCK_QUEST, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_UNLOCK_QUEST() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "UNLOCK_QUEST");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_UNLOCK_QUEST SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_UNLOCK_QUEST Set_questID( long value )
		{
			request.AddNumber("questID", value );
			return this;
		}
		public LogChallengeEventRequest_UNLOCK_QUEST Set_questLineID( long value )
		{
			request.AddNumber("questLineID", value );
			return this;
		}
	}
	
	/// <summary>
	/// Takes a single numeric itemID attribute.
	/// </summary>
	public class LogEventRequest_UNLOCK_UNIQUE_ITEM : GSTypedRequest<LogEventRequest_UNLOCK_UNIQUE_ITEM, LogEventResponse>
	{
		public LogEventRequest_UNLOCK_UNIQUE_ITEM() :
			base("LogEventRequest"){
			request.AddString("eventKey", "UNLOCK_UNIQUE_ITEM");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_UNLOCK_UNIQUE_ITEM Set_itemID( long value )
		{
			request.AddNumber("itemID", value );
			return this;
		}
	}
	
	/// <summary>
	/// This is the challenge form, which sends itemID alongside challengeInstanceId.
	/// </summary>
	public class LogChallengeEventRequest_UNLOCK_UNIQUE_ITEM : GSTypedRequest<LogChallengeEventRequest_UNLOCK_UNIQUE_ITEM, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_UNLOCK_UNIQUE_ITEM() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "UNLOCK_UNIQUE_ITEM");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_UNLOCK_UNIQUE_ITEM SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_UNLOCK_UNIQUE_ITEM Set_itemID( long value )
		{
			request.AddNumber("itemID", value );
			return this;
		}
	}
	
	/// <summary>
	/// Mixes types: itemID goes in as a number while equipmentID goes in as a string, so an
	/// equipment id must be passed in text form.
	/// </summary>
	public class LogEventRequest_UPGRADE_ITEM : GSTypedRequest<LogEventRequest_UPGRADE_ITEM, LogEventResponse>
	{
		public LogEventRequest_UPGRADE_ITEM() :
			base("LogEventRequest"){
			request.AddString("eventKey", "UPGRADE_ITEM");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_UPGRADE_ITEM Set_itemID( long value )
		{
			request.AddNumber("itemID", value );
			return this;
		}
		public LogEventRequest_UPGRADE_ITEM Set_equipmentID( string value )
		{
			request.AddString("equipmentID", value );
			return this;
		}
	}
	
	/// <summary>
	/// Has the same two attributes as the plain UPGRADE_ITEM class, plus the challenge instance id.
	/// </summary>
	public class LogChallengeEventRequest_UPGRADE_ITEM : GSTypedRequest<LogChallengeEventRequest_UPGRADE_ITEM, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_UPGRADE_ITEM() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "UPGRADE_ITEM");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_UPGRADE_ITEM SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		public LogChallengeEventRequest_UPGRADE_ITEM Set_itemID( long value )
		{
			request.AddNumber("itemID", value );
			return this;
		}
		public LogChallengeEventRequest_UPGRADE_ITEM Set_equipmentID( string value )
		{
			request.AddString("equipmentID", value );
			return this;
		}
	}
	
	/// <summary>
	/// playerRank is numeric and instance is a string; for example,
	/// Set_playerRank(5).Set_instance("a") adds playerRank 5 and instance "a" next to eventKey
	/// WRITE_SCORE.
	/// </summary>
	public class LogEventRequest_WRITE_SCORE : GSTypedRequest<LogEventRequest_WRITE_SCORE, LogEventResponse>
	{
		public LogEventRequest_WRITE_SCORE() :
			base("LogEventRequest"){
			request.AddString("eventKey", "WRITE_SCORE");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		public LogEventRequest_WRITE_SCORE Set_playerRank( long value )
		{
			request.AddNumber("playerRank", value );
			return this;
		}
		public LogEventRequest_WRITE_SCORE Set_instance( string value )
		{
			request.AddString("instance", value );
			return this;
		}
	}
	
	/// <summary>
	/// This is the challenge form of WRITE_SCORE; its three setters can be chained in any order.
	/// </summary>
	public class LogChallengeEventRequest_WRITE_SCORE : GSTypedRequest<LogChallengeEventRequest_WRITE_SCORE, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_WRITE_SCORE() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "WRITE_SCORE");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_WRITE_SCORE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		
		/// <summary>
		/// Takes a long, so ranks beyond int range fit without narrowing.
		/// </summary>
		public LogChallengeEventRequest_WRITE_SCORE Set_playerRank( long value )
		{
			request.AddNumber("playerRank", value );
			return this;
		}
		/// <summary>
		/// Like every setter in this file, it returns this, so it can end or continue a chain.
		/// </summary>
		public LogChallengeEventRequest_WRITE_SCORE Set_instance( string value )
		{
			request.AddString("instance", value );
			return this;
		}
	}
}
