/*
 * Maps fixed translation-term keys to static read-only string properties, so calling code can ask
 * for localized text by member name instead of by raw key. Each getter passes a constant key to
 * LocalizationManager.GetTranslation and returns whatever that call gives back, without storing
 * it. Terms are grouped into nested static classes by key prefix: the class name is the key's path
 * with slashes turned into underscores, and the property name is the last segment. No fields are
 * kept here, so there is no shared state and no required call order inside this file.
 */
namespace I2.Loc
{
	/// <summary>
	/// A static holder with no fields; every member is a getter that does a fresh lookup on each
	/// read. A caller that saves a returned string keeps the text as it was at that moment. Reading
	/// the property again asks LocalizationManager once more, so the result follows whatever
	/// language it is set to then. The C# compiler checks each property name at its call sites, but
	/// not the key literal inside it. A mistyped key still builds and is only noticed when the
	/// lookup runs.
	/// </summary>
	public static class ScriptLocalization
    {
		/// <summary>
		/// These four timer terms sit directly on the outer class, so their keys have no path
		/// prefix. For example, timer_day looks up the bare key "timer_day", while every nested
		/// class adds its group path in front of the key.
		/// </summary>
		public static string timer_day { get { return LocalizationManager.GetTranslation ("timer_day"); } }
		public static string timer_hours { get { return LocalizationManager.GetTranslation ("timer_hours"); } }
		public static string timer_minutes { get { return LocalizationManager.GetTranslation ("timer_minutes"); } }
		public static string timer_week { get { return LocalizationManager.GetTranslation ("timer_week"); } }
		/// <summary>
		/// The time_ago terms follow the same bare-key pattern as the timer terms above them. Both
		/// their names and their keys are separate from the timer_ entries, so each ago-style label
		/// is its own term and does not reuse a timer entry.
		/// </summary>
		public static string time_ago_weeks { get { return LocalizationManager.GetTranslation ("time_ago_weeks"); } }
		public static string time_ago_minutes { get { return LocalizationManager.GetTranslation ("time_ago_minutes"); } }
		public static string time_ago_hours { get { return LocalizationManager.GetTranslation ("time_ago_hours"); } }
		public static string time_ago_days { get { return LocalizationManager.GetTranslation ("time_ago_days"); } }
			/// <summary>
			/// Groups the terms under the "Assets/Color/" prefix. C# identifiers cannot hold '/',
			/// so the path segments are joined with underscores to form the class name. For
			/// example, Assets_Color.Black reads the key "Assets/Color/Black". This class only
			/// returns translated text and holds no color values of its own.
			/// </summary>
			public static class Assets_Color
		    {
				/// <summary>
				/// Each color term name in this group matches the final key segment exactly.
				/// Renaming a property here does not change which term it reads, because only the
				/// string literal decides the lookup.
				/// </summary>
				public static string Black { get { return LocalizationManager.GetTranslation ("Assets/Color/Black"); } }
				public static string Blue1 { get { return LocalizationManager.GetTranslation ("Assets/Color/Blue1"); } }
				public static string Blue2 { get { return LocalizationManager.GetTranslation ("Assets/Color/Blue2"); } }
				public static string Blue3 { get { return LocalizationManager.GetTranslation ("Assets/Color/Blue3"); } }
				public static string Blue4 { get { return LocalizationManager.GetTranslation ("Assets/Color/Blue4"); } }
				/// <summary>
				/// Blue4i is a separate key from Blue4, not a variant of it inside the lookup. Each
				/// of the two reads its own term, "Assets/Color/Blue4i" and "Assets/Color/Blue4".
				/// </summary>
				public static string Blue4i { get { return LocalizationManager.GetTranslation ("Assets/Color/Blue4i"); } }
				public static string Blue5 { get { return LocalizationManager.GetTranslation ("Assets/Color/Blue5"); } }
				public static string Blue6 { get { return LocalizationManager.GetTranslation ("Assets/Color/Blue6"); } }
				public static string Blue7 { get { return LocalizationManager.GetTranslation ("Assets/Color/Blue7"); } }
				public static string Gray1 { get { return LocalizationManager.GetTranslation ("Assets/Color/Gray1"); } }
				public static string Gray2 { get { return LocalizationManager.GetTranslation ("Assets/Color/Gray2"); } }
				public static string Gray3 { get { return LocalizationManager.GetTranslation ("Assets/Color/Gray3"); } }
				public static string Gray4 { get { return LocalizationManager.GetTranslation ("Assets/Color/Gray4"); } }
				public static string Green1 { get { return LocalizationManager.GetTranslation ("Assets/Color/Green1"); } }
				public static string Green2 { get { return LocalizationManager.GetTranslation ("Assets/Color/Green2"); } }
				public static string Green3 { get { return LocalizationManager.GetTranslation ("Assets/Color/Green3"); } }
				public static string Green4 { get { return LocalizationManager.GetTranslation ("Assets/Color/Green4"); } }
				public static string Orange1 { get { return LocalizationManager.GetTranslation ("Assets/Color/Orange1"); } }
				public static string Orange2 { get { return LocalizationManager.GetTranslation ("Assets/Color/Orange2"); } }
				public static string Orange3 { get { return LocalizationManager.GetTranslation ("Assets/Color/Orange3"); } }
				public static string Pink1 { get { return LocalizationManager.GetTranslation ("Assets/Color/Pink1"); } }
				public static string Pink2 { get { return LocalizationManager.GetTranslation ("Assets/Color/Pink2"); } }
				/// <summary>
				/// The numbered members here are not in numeric order (Pink4 comes before Pink3,
				/// and Red2 before Red1). Their order in the class has no effect, because each
				/// getter is independent and only its key literal matters.
				/// </summary>
				public static string Pink4 { get { return LocalizationManager.GetTranslation ("Assets/Color/Pink4"); } }
				public static string Pink3 { get { return LocalizationManager.GetTranslation ("Assets/Color/Pink3"); } }
				public static string Red2 { get { return LocalizationManager.GetTranslation ("Assets/Color/Red2"); } }
				public static string Red1 { get { return LocalizationManager.GetTranslation ("Assets/Color/Red1"); } }
				public static string Pink5 { get { return LocalizationManager.GetTranslation ("Assets/Color/Pink5"); } }
				public static string Red4 { get { return LocalizationManager.GetTranslation ("Assets/Color/Red4"); } }
				public static string Red3 { get { return LocalizationManager.GetTranslation ("Assets/Color/Red3"); } }
				public static string White { get { return LocalizationManager.GetTranslation ("Assets/Color/White"); } }
				public static string Red5 { get { return LocalizationManager.GetTranslation ("Assets/Color/Red5"); } }
				public static string Yellow1 { get { return LocalizationManager.GetTranslation ("Assets/Color/Yellow1"); } }
				public static string Yellow2 { get { return LocalizationManager.GetTranslation ("Assets/Color/Yellow2"); } }
				public static string Yellow3 { get { return LocalizationManager.GetTranslation ("Assets/Color/Yellow3"); } }
				public static string Yellow4 { get { return LocalizationManager.GetTranslation ("Assets/Color/Yellow4"); } }
				/// <summary>
				/// These item terms have keys that contain spaces, which identifiers cannot hold,
				/// so each space becomes an underscore in the property name. For example,
				/// Item_1_Basic reads "Assets/Color/Item 1 Basic". Changing the literal to the
				/// underscored form would point at a different, likely absent, key.
				/// </summary>
				public static string Item_1_Basic { get { return LocalizationManager.GetTranslation ("Assets/Color/Item 1 Basic"); } }
				public static string Item_2_Common { get { return LocalizationManager.GetTranslation ("Assets/Color/Item 2 Common"); } }
				public static string Item_3_Unusual { get { return LocalizationManager.GetTranslation ("Assets/Color/Item 3 Unusual"); } }
				public static string Item_4_Rare { get { return LocalizationManager.GetTranslation ("Assets/Color/Item 4 Rare"); } }
				public static string Item_5_Epic { get { return LocalizationManager.GetTranslation ("Assets/Color/Item 5 Epic"); } }
				public static string Item_6_Legendary { get { return LocalizationManager.GetTranslation ("Assets/Color/Item 6 Legendary"); } }
			}
			/// <summary>
			/// Groups the damage-related terms under "Battle/Damage/". The property names keep the
			/// lower-camel form of the key segments as they stand, for example standardHit reads
			/// "Battle/Damage/standardHit".
			/// </summary>
			public static class Battle_Damage
		    {
				public static string standardHit { get { return LocalizationManager.GetTranslation ("Battle/Damage/standardHit"); } }
				public static string miss { get { return LocalizationManager.GetTranslation ("Battle/Damage/miss"); } }
				public static string dodge { get { return LocalizationManager.GetTranslation ("Battle/Damage/dodge"); } }
				/// <summary>
				/// clusterLastHit and clusterFractionHit are two separate terms. Callers that show
				/// either one must pick the matching property, because the two keys are different
				/// and the wrong one returns the other term's text.
				/// </summary>
				public static string clusterLastHit { get { return LocalizationManager.GetTranslation ("Battle/Damage/clusterLastHit"); } }
				public static string clusterFractionHit { get { return LocalizationManager.GetTranslation ("Battle/Damage/clusterFractionHit"); } }
			}
			/// <summary>
			/// Groups general terms whose keys start with "Common/" directly, without a further
			/// sub-path. Sub-paths such as "Common/Button/" live in their own nested classes below,
			/// so this class holds only the single-segment entries.
			/// </summary>
			public static class Common
		    {
				public static string Arena { get { return LocalizationManager.GetTranslation ("Common/Arena"); } }
				public static string Attacker { get { return LocalizationManager.GetTranslation ("Common/Attacker"); } }
				public static string Battle { get { return LocalizationManager.GetTranslation ("Common/Battle"); } }
				public static string Collection { get { return LocalizationManager.GetTranslation ("Common/Collection"); } }
				public static string Credits { get { return LocalizationManager.GetTranslation ("Common/Credits"); } }
				public static string Dailies { get { return LocalizationManager.GetTranslation ("Common/Dailies"); } }
				public static string Defender { get { return LocalizationManager.GetTranslation ("Common/Defender"); } }
				public static string Email { get { return LocalizationManager.GetTranslation ("Common/Email"); } }
				public static string Equipment { get { return LocalizationManager.GetTranslation ("Common/Equipment"); } }
				public static string Events { get { return LocalizationManager.GetTranslation ("Common/Events"); } }
				public static string Formation { get { return LocalizationManager.GetTranslation ("Common/Formation"); } }
				/// <summary>
				/// CaldaNex is used exactly as the term name stands in its key, "Common/CaldaNex".
				/// </summary>
				public static string CaldaNex { get { return LocalizationManager.GetTranslation ("Common/CaldaNex"); } }
				public static string Menu { get { return LocalizationManager.GetTranslation ("Common/Menu"); } }
				public static string News { get { return LocalizationManager.GetTranslation ("Common/News"); } }
				public static string Password { get { return LocalizationManager.GetTranslation ("Common/Password"); } }
				public static string PremiumCurrency { get { return LocalizationManager.GetTranslation ("Common/PremiumCurrency"); } }
				public static string Reward { get { return LocalizationManager.GetTranslation ("Common/Reward"); } }
				public static string Shop { get { return LocalizationManager.GetTranslation ("Common/Shop"); } }
				public static string Source { get { return LocalizationManager.GetTranslation ("Common/Source"); } }
				public static string StandardCurrency { get { return LocalizationManager.GetTranslation ("Common/StandardCurrency"); } }
				public static string UserId { get { return LocalizationManager.GetTranslation ("Common/UserId"); } }
				public static string Workshop { get { return LocalizationManager.GetTranslation ("Common/Workshop"); } }
				/// <summary>
				/// The spelling of decending matches its key "Common/decending". Correcting the
				/// spelling in only one of the two places would either break callers at compile
				/// time or point the getter at a different key.
				/// </summary>
				public static string decending { get { return LocalizationManager.GetTranslation ("Common/decending"); } }
				/// <summary>
				/// The placeholder terms are separate keys from the matching field-label terms in
				/// this same class. For example, passwordPlaceholder reads
				/// "Common/passwordPlaceholder" and Password reads "Common/Password", so each can
				/// carry different text.
				/// </summary>
				public static string characterNamePlaceholder { get { return LocalizationManager.GetTranslation ("Common/characterNamePlaceholder"); } }
				public static string emailPlaceholder { get { return LocalizationManager.GetTranslation ("Common/emailPlaceholder"); } }
				public static string passwordConfirmPlaceholder { get { return LocalizationManager.GetTranslation ("Common/passwordConfirmPlaceholder"); } }
				public static string passwordPlaceholder { get { return LocalizationManager.GetTranslation ("Common/passwordPlaceholder"); } }
				/// <summary>
				/// These three getters are written without spaces inside the braces, but they
				/// behave exactly like the rest. Each one is a single GetTranslation call on a
				/// "Common/" key.
				/// </summary>
				public static string toggleEnabled {get {return LocalizationManager.GetTranslation ("Common/toggleEnabled");}}
				public static string toggleDisabled {get {return LocalizationManager.GetTranslation ("Common/toggleDisabled");}}
				public static string sortBy {get {return LocalizationManager.GetTranslation ("Common/sortBy");}}
			}
			/// <summary>
			/// Groups the terms under "Common/Button/", so for example Common_Button.Ok reads
			/// "Common/Button/Ok". Collect and Collected are distinct terms, as are Equip and
			/// Unequip. Swapping one of these pairs in a caller shows the other state's text.
			/// </summary>
			public static class Common_Button
		    {
				public static string Accept { get { return LocalizationManager.GetTranslation ("Common/Button/Accept"); } }
				public static string Cancel { get { return LocalizationManager.GetTranslation ("Common/Button/Cancel"); } }
				public static string Close { get { return LocalizationManager.GetTranslation ("Common/Button/Close"); } }
				public static string Collected { get { return LocalizationManager.GetTranslation ("Common/Button/Collected"); } }
				public static string Continue { get { return LocalizationManager.GetTranslation ("Common/Button/Continue"); } }
				public static string Collect { get { return LocalizationManager.GetTranslation ("Common/Button/Collect"); } }
				public static string Done { get { return LocalizationManager.GetTranslation ("Common/Button/Done"); } }
				public static string Enhance { get { return LocalizationManager.GetTranslation ("Common/Button/Enhance"); } }
				public static string Equip { get { return LocalizationManager.GetTranslation ("Common/Button/Equip"); } }
				public static string Info { get { return LocalizationManager.GetTranslation ("Common/Button/Info"); } }
				public static string Login { get { return LocalizationManager.GetTranslation ("Common/Button/Login"); } }
				public static string Logout { get { return LocalizationManager.GetTranslation ("Common/Button/Logout"); } }
				public static string No { get { return LocalizationManager.GetTranslation ("Common/Button/No"); } }
				public static string Off { get { return LocalizationManager.GetTranslation ("Common/Button/Off"); } }
				public static string Ok { get { return LocalizationManager.GetTranslation ("Common/Button/Ok"); } }
				public static string On { get { return LocalizationManager.GetTranslation ("Common/Button/On"); } }
				public static string Register { get { return LocalizationManager.GetTranslation ("Common/Button/Register"); } }
				public static string Reset { get { return LocalizationManager.GetTranslation ("Common/Button/Reset"); } }
				public static string Save { get { return LocalizationManager.GetTranslation ("Common/Button/Save"); } }
				public static string Skip { get { return LocalizationManager.GetTranslation ("Common/Button/Skip"); } }
				public static string Start { get { return LocalizationManager.GetTranslation ("Common/Button/Start"); } }
				public static string Submit { get { return LocalizationManager.GetTranslation ("Common/Button/Submit"); } }
				public static string TryAgain { get { return LocalizationManager.GetTranslation ("Common/Button/TryAgain"); } }
				public static string Unequip { get { return LocalizationManager.GetTranslation ("Common/Button/Unequip"); } }
				public static string Upgrade { get { return LocalizationManager.GetTranslation ("Common/Button/Upgrade"); } }
				public static string Yes { get { return LocalizationManager.GetTranslation ("Common/Button/Yes"); } }
			}
			/// <summary>
			/// Groups the terms under "Common/Links/". Like every other getter here, these return
			/// the translated entry for their key, so any link text or address comes from the
			/// translation data and not from this code.
			/// </summary>
			public static class Common_Links
		    {
				public static string Discord { get { return LocalizationManager.GetTranslation ("Common/Links/Discord"); } }
				public static string Facebook { get { return LocalizationManager.GetTranslation ("Common/Links/Facebook"); } }
				public static string Instagram { get { return LocalizationManager.GetTranslation ("Common/Links/Instagram"); } }
				/// <summary>
				/// Valriren is used here exactly as the term name stands in the key.
				/// </summary>
				public static string Valriren { get { return LocalizationManager.GetTranslation ("Common/Links/Valriren"); } }
				public static string ToS { get { return LocalizationManager.GetTranslation ("Common/Links/ToS"); } }
				public static string Youtube { get { return LocalizationManager.GetTranslation ("Common/Links/Youtube"); } }
				/// <summary>
				/// The three GooglePlay entries are separate terms with their own keys ending in
				/// Develop, Showcase and Master. A caller chooses among them only by which property
				/// it reads. Nothing in this class selects one of them by itself.
				/// </summary>
				public static string GooglePlayDevelop { get { return LocalizationManager.GetTranslation ("Common/Links/GooglePlayDevelop"); } }
				public static string GooglePlayShowcase { get { return LocalizationManager.GetTranslation ("Common/Links/GooglePlayShowcase"); } }
				public static string GooglePlayMaster { get { return LocalizationManager.GetTranslation ("Common/Links/GooglePlayMaster"); } }
			}
			/// <summary>
			/// Groups the stat description terms under "Common/Stat/Desc/". Its property names are
			/// the same as those in Common_Stat_Name, but the keys differ in the middle segment.
			/// For example, Common_Stat_Desc.health reads "Common/Stat/Desc/health", and
			/// Common_Stat_Name.health reads "Common/Stat/Name/health".
			/// </summary>
			public static class Common_Stat_Desc
		    {
				public static string counterChance { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/counterChance"); } }
				public static string counterModifier { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/counterModifier"); } }
				public static string counterShield { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/counterShield"); } }
				public static string critChance { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/critChance"); } }
				public static string critModifier { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/critModifier"); } }
				public static string critShield { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/critShield"); } }
				public static string defense { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/defense"); } }
				public static string energy { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/energy"); } }
				public static string defuserGuardDrain { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/defuserGuardDrain"); } }
				public static string evadeChance { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/evadeChance"); } }
				/// <summary>
				/// fcharge is used exactly as the term name stands in its key.
				/// </summary>
				public static string fcharge { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/fcharge"); } }
				public static string fuserGuardCharge { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/fuserGuardCharge"); } }
				public static string fusion { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/fusion"); } }
				public static string health { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/health"); } }
				public static string hitChance { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/hitChance"); } }
				public static string kinetic { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/kinetic"); } }
				public static string speed { get { return LocalizationManager.GetTranslation ("Common/Stat/Desc/speed"); } }
			}
				/// <summary>
				/// Holds the stat name counterparts of Common_Stat_Desc, with the same set of
				/// property names under the "Common/Stat/Name/" prefix. When a stat is added, it
				/// needs an entry in both classes if both a name and a description are to be shown.
				/// Each class only reads its own keys, so adding one does not fill in the other.
				/// </summary>
				public static class Common_Stat_Name
		        {
				public static string counterChance { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/counterChance"); } }
				public static string counterModifier { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/counterModifier"); } }
				public static string counterShield { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/counterShield"); } }
				public static string critModifier { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/critModifier"); } }
				public static string critChance { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/critChance"); } }
				public static string critShield { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/critShield"); } }
				public static string defense { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/defense"); } }
				public static string defuserGuardDrain { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/defuserGuardDrain"); } }
				public static string energy { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/energy"); } }
				public static string evadeChance { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/evadeChance"); } }
				public static string fcharge { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/fcharge"); } }
				public static string fuserGuardCharge { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/fuserGuardCharge"); } }
				public static string fusion { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/fusion"); } }
				public static string health { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/health"); } }
				public static string hitChance { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/hitChance"); } }
				public static string kinetic { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/kinetic"); } }
				public static string speed { get { return LocalizationManager.GetTranslation ("Common/Stat/Name/speed"); } }
			}
			/// <summary>
			/// The key path here contains the segment "0". Because a class name can hold a digit
			/// when it is not the first character, the path becomes Common_TaskType_0, and its
			/// single Desc property reads "Common/TaskType/0/Desc".
			/// </summary>
			public static class Common_TaskType_0
		    {
				public static string Desc { get { return LocalizationManager.GetTranslation ("Common/TaskType/0/Desc"); } }
			}
			/// <summary>
			/// Groups the error message terms under "Errors/". Most keys use hyphens, which cannot
			/// appear in identifiers, so each hyphen becomes an underscore in the property name.
			/// For example, account_exists reads "Errors/account-exists" and
			/// createCharacter_noInstance reads "Errors/createCharacter-noInstance".
			/// </summary>
			public static class Errors
		    {
				public static string account_exists { get { return LocalizationManager.GetTranslation ("Errors/account-exists"); } }
				public static string battleJsonDeserialize { get { return LocalizationManager.GetTranslation ("Errors/battleJsonDeserialize"); } }
				public static string cannot_claim_reward { get { return LocalizationManager.GetTranslation ("Errors/cannot-claim-reward"); } }
				public static string cannot_complete_task { get { return LocalizationManager.GetTranslation ("Errors/cannot-complete-task"); } }
				public static string cannot_delete_character { get { return LocalizationManager.GetTranslation ("Errors/cannot-delete-character"); } }
				public static string challengeSelf { get { return LocalizationManager.GetTranslation ("Errors/challengeSelf"); } }
				public static string challengeError { get { return LocalizationManager.GetTranslation ("Errors/challengeError"); } }
				/// <summary>
				/// clip_segement_error keeps the spelling of its key "Errors/clip-segement-error".
				/// The property name and the literal have to be changed together for the lookup to
				/// keep working.
				/// </summary>
				public static string clip_segement_error { get { return LocalizationManager.GetTranslation ("Errors/clip-segement-error"); } }
				public static string createCharacter { get { return LocalizationManager.GetTranslation ("Errors/createCharacter"); } }
				public static string createCharacter_noInstance { get { return LocalizationManager.GetTranslation ("Errors/createCharacter-noInstance"); } }
				public static string email_already_registered { get { return LocalizationManager.GetTranslation ("Errors/email-already-registered"); } }
				public static string email_empty { get { return LocalizationManager.GetTranslation ("Errors/email-empty"); } }
				/// <summary>
				/// Some keys already contain underscores instead of hyphens, as in
				/// "Errors/empty_password" and "Errors/error_timeout_desc". Their property names
				/// therefore match the key segment character for character. Converting such a
				/// literal to hyphens would point the getter at a different key.
				/// </summary>
				public static string empty_password { get { return LocalizationManager.GetTranslation ("Errors/empty_password"); } }
				public static string error_debiting_player { get { return LocalizationManager.GetTranslation ("Errors/error-debiting-player"); } }
				public static string error_fetching_daily_tasks { get { return LocalizationManager.GetTranslation ("Errors/error-fetching-daily-tasks"); } }
				public static string error_finding_valid_attack_row { get { return LocalizationManager.GetTranslation ("Errors/error-finding-valid-attack-row"); } }
				/// <summary>
				/// The timeout error is split into two terms, a description and a title. A caller
				/// that builds a message from both must read error_timeout_desc and
				/// error_timeout_title separately.
				/// </summary>
				public static string error_timeout_desc { get { return LocalizationManager.GetTranslation ("Errors/error_timeout_desc"); } }
				public static string error_timeout_title { get { return LocalizationManager.GetTranslation ("Errors/error_timeout_title"); } }
				public static string formationSaveFailed { get { return LocalizationManager.GetTranslation ("Errors/formationSaveFailed"); } }
				public static string game_item_has_no_special_attacks { get { return LocalizationManager.GetTranslation ("Errors/game-item-has-no-special-attacks"); } }
				public static string instance_Not_Found { get { return LocalizationManager.GetTranslation ("Errors/instance-Not-Found"); } }
				/// <summary>
				/// insufficent_player_balance and insufficient_balance read two different keys. The
				/// spelling of each property matches its own key literal, and neither falls back to
				/// the other.
				/// </summary>
				public static string insufficent_player_balance { get { return LocalizationManager.GetTranslation ("Errors/insufficent-player-balance"); } }
				public static string insufficient_balance { get { return LocalizationManager.GetTranslation ("Errors/insufficient-balance"); } }
				/// <summary>
				/// invalid_PlayerAccount and invalid_player_account, further down in this class,
				/// are separate properties with separate keys: "Errors/invalid-PlayerAccount" and
				/// "Errors/invalid-player-account". Key lookup treats them as distinct strings, so
				/// each returns its own term.
				/// </summary>
				public static string invalid_PlayerAccount { get { return LocalizationManager.GetTranslation ("Errors/invalid-PlayerAccount"); } }
				public static string invalid_account { get { return LocalizationManager.GetTranslation ("Errors/invalid-account"); } }
				public static string invalid_action { get { return LocalizationManager.GetTranslation ("Errors/invalid-action"); } }
				public static string invalid_attack_sequence { get { return LocalizationManager.GetTranslation ("Errors/invalid-attack-sequence"); } }
				public static string invalid_battle_event { get { return LocalizationManager.GetTranslation ("Errors/invalid-battle-event"); } }
				public static string invalid_battle_state { get { return LocalizationManager.GetTranslation ("Errors/invalid-battle-state"); } }
				public static string invalid_battleEvent_shortCode { get { return LocalizationManager.GetTranslation ("Errors/invalid-battleEvent-shortCode"); } }
				public static string invalid_battleId { get { return LocalizationManager.GetTranslation ("Errors/invalid-battleId"); } }
				public static string invalid_characterName { get { return LocalizationManager.GetTranslation ("Errors/invalid-characterName"); } }
				public static string invalid_currency_type { get { return LocalizationManager.GetTranslation ("Errors/invalid-currency-type"); } }
				public static string invalid_email { get { return LocalizationManager.GetTranslation ("Errors/invalid-email"); } }
				public static string invalid_equipmentID { get { return LocalizationManager.GetTranslation ("Errors/invalid-equipmentID"); } }
				public static string invalid_grid_layout { get { return LocalizationManager.GetTranslation ("Errors/invalid-grid-layout"); } }
				public static string invalid_grid_restriction { get { return LocalizationManager.GetTranslation ("Errors/invalid-grid-restriction"); } }
				public static string invalid_gridID { get { return LocalizationManager.GetTranslation ("Errors/invalid-gridID"); } }
				public static string invalid_guardID { get { return LocalizationManager.GetTranslation ("Errors/invalid-guardID"); } }
				public static string invalid_instance { get { return LocalizationManager.GetTranslation ("Errors/invalid-instance"); } }
				public static string invalid_instanceID { get { return LocalizationManager.GetTranslation ("Errors/invalid-instanceID"); } }
				/// <summary>
				/// Likewise invalid_item_id reads "Errors/invalid-item-id", while invalid_itemID
				/// reads "Errors/invalid-itemID". A caller must use whichever one matches the key
				/// it means to show.
				/// </summary>
				public static string invalid_item_id { get { return LocalizationManager.GetTranslation ("Errors/invalid-item-id"); } }
				public static string invalid_itemID { get { return LocalizationManager.GetTranslation ("Errors/invalid-itemID"); } }
				/// <summary>
				/// The lb entries (invalid_lb_entry, invalid_lb_id and lb_already_frozen) are used
				/// exactly as their key segments stand.
				/// </summary>
				public static string invalid_lb_entry { get { return LocalizationManager.GetTranslation ("Errors/invalid-lb-entry"); } }
				public static string invalid_level { get { return LocalizationManager.GetTranslation ("Errors/invalid-level"); } }
				public static string invalid_lb_id { get { return LocalizationManager.GetTranslation ("Errors/invalid-lb-id"); } }
				public static string invalid_password { get { return LocalizationManager.GetTranslation ("Errors/invalid-password"); } }
				public static string invalid_mapID { get { return LocalizationManager.GetTranslation ("Errors/invalid-mapID"); } }
				public static string invalid_null_playerId { get { return LocalizationManager.GetTranslation ("Errors/invalid-null-playerId"); } }
				public static string invalid_pilotID { get { return LocalizationManager.GetTranslation ("Errors/invalid-pilotID"); } }
				public static string invalid_player_account { get { return LocalizationManager.GetTranslation ("Errors/invalid-player-account"); } }
				public static string invalid_playerID { get { return LocalizationManager.GetTranslation ("Errors/invalid-playerID"); } }
				public static string invalid_rank { get { return LocalizationManager.GetTranslation ("Errors/invalid-rank"); } }
				public static string invalid_reservation { get { return LocalizationManager.GetTranslation ("Errors/invalid-reservation"); } }
				public static string invalid_reservationID { get { return LocalizationManager.GetTranslation ("Errors/invalid-reservationID"); } }
				public static string invalid_reward_index { get { return LocalizationManager.GetTranslation ("Errors/invalid-reward-index"); } }
				public static string invalid_source_type { get { return LocalizationManager.GetTranslation ("Errors/invalid-source-type"); } }
				public static string invalid_sourceID { get { return LocalizationManager.GetTranslation ("Errors/invalid-sourceID"); } }
				public static string invalid_special_attack_id { get { return LocalizationManager.GetTranslation ("Errors/invalid-special-attack-id"); } }
				public static string invalid_squad_layout { get { return LocalizationManager.GetTranslation ("Errors/invalid-squad-layout"); } }
				public static string invalid_squad_index { get { return LocalizationManager.GetTranslation ("Errors/invalid-squad-index"); } }
				public static string invalid_squad_setup { get { return LocalizationManager.GetTranslation ("Errors/invalid-squad-setup"); } }
				public static string invalid_squadID { get { return LocalizationManager.GetTranslation ("Errors/invalid-squadID"); } }
				public static string invalid_state_frequency { get { return LocalizationManager.GetTranslation ("Errors/invalid-state-frequency"); } }
				public static string invalid_team_id { get { return LocalizationManager.GetTranslation ("Errors/invalid-team-id"); } }
				public static string invalid_upgrade_level { get { return LocalizationManager.GetTranslation ("Errors/invalid-upgrade-level"); } }
				public static string invalid_userName { get { return LocalizationManager.GetTranslation ("Errors/invalid-userName"); } }
				public static string invalid_value { get { return LocalizationManager.GetTranslation ("Errors/invalid-value"); } }
				public static string invalidTileForUnit { get { return LocalizationManager.GetTranslation ("Errors/invalidTileForUnit"); } }
				public static string invalidUnitBattleSquad { get { return LocalizationManager.GetTranslation ("Errors/invalidUnitBattleSquad"); } }
				public static string lb_already_frozen { get { return LocalizationManager.GetTranslation ("Errors/lb-already-frozen"); } }
				public static string location_overlap_check { get { return LocalizationManager.GetTranslation ("Errors/location-overlap-check"); } }
				public static string login_locked { get { return LocalizationManager.GetTranslation ("Errors/login-locked"); } }
				public static string login_unrecognized { get { return LocalizationManager.GetTranslation ("Errors/login-unrecognized"); } }
				public static string missing_account_settings { get { return LocalizationManager.GetTranslation ("Errors/missing-account-settings"); } }
				public static string no_active_units { get { return LocalizationManager.GetTranslation ("Errors/no-active-units"); } }
				public static string no_grid_restrictions { get { return LocalizationManager.GetTranslation ("Errors/no-grid-restrictions"); } }
				public static string no_script_data { get { return LocalizationManager.GetTranslation ("Errors/no-script-data"); } }
				public static string password_rules { get { return LocalizationManager.GetTranslation ("Errors/password-rules"); } }
				public static string opponent_squad_not_found { get { return LocalizationManager.GetTranslation ("Errors/opponent-squad-not-found"); } }
				public static string operation_error { get { return LocalizationManager.GetTranslation ("Errors/operation-error"); } }
				public static string passwords_not_matching { get { return LocalizationManager.GetTranslation ("Errors/passwords-not-matching"); } }
				public static string player_already_registered { get { return LocalizationManager.GetTranslation ("Errors/player-already-registered"); } }
				public static string player_squad_not_found { get { return LocalizationManager.GetTranslation ("Errors/player-squad-not-found"); } }
				/// <summary>
				/// The purchase_validation_error_N properties each read the key with the same
				/// number at its end. For example, purchase_validation_error_3 reads
				/// "Errors/purchase-validation-error-3". Their order in the class is not numeric,
				/// and purchase_validation_failed is a separate term among them.
				/// </summary>
				public static string purchase_validation_error_1 { get { return LocalizationManager.GetTranslation ("Errors/purchase-validation-error-1"); } }
				public static string positive_number_required { get { return LocalizationManager.GetTranslation ("Errors/positive-number-required"); } }
				public static string purchase_validation_error_2 { get { return LocalizationManager.GetTranslation ("Errors/purchase-validation-error-2"); } }
				public static string purchase_validation_error_3 { get { return LocalizationManager.GetTranslation ("Errors/purchase-validation-error-3"); } }
				public static string purchase_validation_failed { get { return LocalizationManager.GetTranslation ("Errors/purchase-validation-failed"); } }
				public static string purchase_validation_error_5 { get { return LocalizationManager.GetTranslation ("Errors/purchase-validation-error-5"); } }
				public static string purchase_validation_error_4 { get { return LocalizationManager.GetTranslation ("Errors/purchase-validation-error-4"); } }
				/// <summary>
				/// regex_invalid_email and invalid_email are different keys,
				/// "Errors/regex_invalid_email" and "Errors/invalid-email". Each returns its own
				/// term.
				/// </summary>
				public static string regex_invalid_email { get { return LocalizationManager.GetTranslation ("Errors/regex_invalid_email"); } }
				public static string reward_already_collected { get { return LocalizationManager.GetTranslation ("Errors/reward-already-collected"); } }
				/// <summary>
				/// The four source_no_use terms are separate keys, one plain and three ending in
				/// -hours, -minutes and -seconds. Which one a caller shows is decided outside this
				/// class; each getter only looks up its own key.
				/// </summary>
				public static string source_no_use_hours { get { return LocalizationManager.GetTranslation ("Errors/source-no-use-hours"); } }
				public static string source_no_use { get { return LocalizationManager.GetTranslation ("Errors/source-no-use"); } }
				public static string source_no_use_minutes { get { return LocalizationManager.GetTranslation ("Errors/source-no-use-minutes"); } }
				public static string source_no_use_seconds { get { return LocalizationManager.GetTranslation ("Errors/source-no-use-seconds"); } }
				public static string squad_details_invalid { get { return LocalizationManager.GetTranslation ("Errors/squad-details-invalid"); } }
				public static string squadSavedWithInvalidUnits { get { return LocalizationManager.GetTranslation ("Errors/squadSavedWithInvalidUnits"); } }
				public static string unitIndex_check { get { return LocalizationManager.GetTranslation ("Errors/unitIndex-check"); } }
				/// <summary>
				/// The userName_ terms split the name checks into separate messages for empty,
				/// exists, long and short, each with its own key under "Errors/userName-".
				/// invalid_userName, above in this class, is one more separate term.
				/// </summary>
				public static string userName_empty { get { return LocalizationManager.GetTranslation ("Errors/userName-empty"); } }
				public static string userName_exists { get { return LocalizationManager.GetTranslation ("Errors/userName-exists"); } }
				public static string userName_long { get { return LocalizationManager.GetTranslation ("Errors/userName-long"); } }
				public static string userName_short { get { return LocalizationManager.GetTranslation ("Errors/userName-short"); } }
				public static string view_missing { get { return LocalizationManager.GetTranslation ("Errors/view-missing"); } }
				/// <summary>
				/// These six terms share one prefix in their key segment and cover a create step
				/// and a submit step, plus four empty-field cases. The keys use camel case with no
				/// hyphens, so the property names match the segments exactly.
				/// </summary>
				public static string zendeskCreateFailed { get { return LocalizationManager.GetTranslation ("Errors/zendeskCreateFailed"); } }
				public static string zendeskDescriptionEmpty { get { return LocalizationManager.GetTranslation ("Errors/zendeskDescriptionEmpty"); } }
				public static string zendeskEmailEmpty { get { return LocalizationManager.GetTranslation ("Errors/zendeskEmailEmpty"); } }
				public static string zendeskNameEmpty { get { return LocalizationManager.GetTranslation ("Errors/zendeskNameEmpty"); } }
				public static string zendeskSubjectEmpty { get { return LocalizationManager.GetTranslation ("Errors/zendeskSubjectEmpty"); } }
				public static string zendeskSubmitFailed { get { return LocalizationManager.GetTranslation ("Errors/zendeskSubmitFailed"); } }
				/// <summary>
				/// The last entries in this class are not in alphabetical order. That has no
				/// effect, since each getter stands alone. reservation_expired reads a hyphenated
				/// key, "Errors/reservation-expired", while squadEmpty and maintenance read
				/// single-word segments.
				/// </summary>
				public static string initializeDataRequestCapReached { get { return LocalizationManager.GetTranslation ("Errors/initializeDataRequestCapReached"); } }
				public static string maintenance { get { return LocalizationManager.GetTranslation ("Errors/maintenance"); } }
				public static string reservation_expired { get { return LocalizationManager.GetTranslation ("Errors/reservation-expired"); } }
				public static string squadEmpty { get { return LocalizationManager.GetTranslation ("Errors/squadEmpty"); } }
				public static string session_terminated { get { return LocalizationManager.GetTranslation ("Errors/session-terminated"); } }
			}
			/// <summary>
			/// Holds the one term whose key has a deeper path under Errors,
			/// "Errors/invalid-Character/instance". The hyphen becomes an underscore in the class
			/// name, so this is Errors_invalid_Character.instance and not a member of Errors.
			/// </summary>
			public static class Errors_invalid_Character
		    {
				public static string instance { get { return LocalizationManager.GetTranslation ("Errors/invalid-Character/instance"); } }
			}
			/// <summary>
			/// Groups the two result terms under "Interface/Lounge/". Victory and Defeat are
			/// separate keys, and a caller picks between them.
			/// </summary>
			public static class Interface_Lounge
		    {
				public static string Victory { get { return LocalizationManager.GetTranslation ("Interface/Lounge/Victory"); } }
				public static string Defeat { get { return LocalizationManager.GetTranslation ("Interface/Lounge/Defeat"); } }
			}
			/// <summary>
			/// Groups short time-unit labels and clipDuration under "Interface/Salary/". These are
			/// different keys from the top-level timer_ terms, even where the units are alike, so
			/// changing one set of texts does not change the other.
			/// </summary>
			public static class Interface_Salary
		    {
				public static string seconds_short { get { return LocalizationManager.GetTranslation ("Interface/Salary/seconds_short"); } }
				public static string minutes_short { get { return LocalizationManager.GetTranslation ("Interface/Salary/minutes_short"); } }
				public static string hours_short { get { return LocalizationManager.GetTranslation ("Interface/Salary/hours_short"); } }
				public static string clipDuration { get { return LocalizationManager.GetTranslation ("Interface/Salary/clipDuration"); } }
			}
			/// <summary>
			/// resetData and resetDataPopup are two separate terms under "Interface/Settings/", so
			/// the popup text and the other text are looked up independently.
			/// </summary>
			public static class Interface_Settings
		    {
				public static string resetDataPopup { get { return LocalizationManager.GetTranslation ("Interface/Settings/resetDataPopup"); } }
				public static string resetData { get { return LocalizationManager.GetTranslation ("Interface/Settings/resetData"); } }
			}
			/// <summary>
			/// Groups the notice terms under "Notices/". Their key segments mix upper and lower
			/// camel case, and the property names copy each one exactly. For example, LogoutConfirm
			/// reads "Notices/LogoutConfirm" and characterSwapConfirm reads
			/// "Notices/characterSwapConfirm".
			/// </summary>
			public static class Notices
		    {
				public static string DefaultHeadlineText { get { return LocalizationManager.GetTranslation ("Notices/DefaultHeadlineText"); } }
				public static string DefaultSublineText { get { return LocalizationManager.GetTranslation ("Notices/DefaultSublineText"); } }
				public static string LogoutConfirm { get { return LocalizationManager.GetTranslation ("Notices/LogoutConfirm"); } }
				public static string characterSwapConfirm { get { return LocalizationManager.GetTranslation ("Notices/characterSwapConfirm"); } }
				public static string compensationDescription { get { return LocalizationManager.GetTranslation ("Notices/compensationDescription"); } }
				public static string RegisterHeadlineText { get { return LocalizationManager.GetTranslation ("Notices/RegisterHeadlineText"); } }
				public static string compensationSubline { get { return LocalizationManager.GetTranslation ("Notices/compensationSubline"); } }
				public static string createAccountSuccess { get { return LocalizationManager.GetTranslation ("Notices/createAccountSuccess"); } }
				public static string compensationTitle { get { return LocalizationManager.GetTranslation ("Notices/compensationTitle"); } }
				public static string defensiveSquadSaved { get { return LocalizationManager.GetTranslation ("Notices/defensiveSquadSaved"); } }
				public static string createdCharacter { get { return LocalizationManager.GetTranslation ("Notices/createdCharacter"); } }
				public static string email_sent { get { return LocalizationManager.GetTranslation ("Notices/email-sent"); } }
				public static string equipFromOtherUnitWarning { get { return LocalizationManager.GetTranslation ("Notices/equipFromOtherUnitWarning"); } }
				/// <summary>
				/// playerLeveledDesciption and retreateConfirm, below, keep the spelling of their
				/// keys. The name and the literal must be edited together, or callers stop
				/// compiling or the lookup points at a different key.
				/// </summary>
				public static string playerLeveledDesciption { get { return LocalizationManager.GetTranslation ("Notices/playerLeveledDesciption"); } }
				public static string deletedCharacter { get { return LocalizationManager.GetTranslation ("Notices/deletedCharacter"); } }
				public static string playerLeveledSubline { get { return LocalizationManager.GetTranslation ("Notices/playerLeveledSubline"); } }
				public static string playerLeveledTitle { get { return LocalizationManager.GetTranslation ("Notices/playerLeveledTitle"); } }
				public static string registerAccountSuccess { get { return LocalizationManager.GetTranslation ("Notices/registerAccountSuccess"); } }
				public static string registerWarning { get { return LocalizationManager.GetTranslation ("Notices/registerWarning"); } }
				public static string retreateConfirm { get { return LocalizationManager.GetTranslation ("Notices/retreateConfirm"); } }
				public static string salary_locked_successful { get { return LocalizationManager.GetTranslation ("Notices/salary-locked-successful"); } }
				public static string saveConfirm { get { return LocalizationManager.GetTranslation ("Notices/saveConfirm"); } }
				public static string squadSaved { get { return LocalizationManager.GetTranslation ("Notices/squadSaved"); } }
				public static string stripUnitMessage { get { return LocalizationManager.GetTranslation ("Notices/stripUnitMessage"); } }
				public static string stripUnitSubline { get { return LocalizationManager.GetTranslation ("Notices/stripUnitSubline"); } }
				public static string stripUnitTitle { get { return LocalizationManager.GetTranslation ("Notices/stripUnitTitle"); } }
				public static string zendeskCreateSuccess { get { return LocalizationManager.GetTranslation ("Notices/zendeskCreateSuccess"); } }
				/// <summary>
				/// The two outdated-version notices are separate terms, one ending in Android and
				/// one in Ios. This class does not pick between them; whoever reads the property
				/// decides.
				/// </summary>
				public static string outdatedVersionAndroid { get { return LocalizationManager.GetTranslation ("Notices/outdatedVersionAndroid"); } }
				public static string outdatedVersionIos { get { return LocalizationManager.GetTranslation ("Notices/outdatedVersionIos"); } }
				/// <summary>
				/// The three InitialPopup terms, for version, headline and message, are looked up
				/// separately. A popup that shows all three reads each property in turn.
				/// </summary>
				public static string InitialPopupVersion { get { return LocalizationManager.GetTranslation ("Notices/InitialPopupVersion"); } }
				public static string InitialPopupHeadline { get { return LocalizationManager.GetTranslation ("Notices/InitialPopupHeadline"); } }
				public static string InitialPopupMessage { get { return LocalizationManager.GetTranslation ("Notices/InitialPopupMessage"); } }
				public static string MaxRoundDefenderWin { get { return LocalizationManager.GetTranslation ("Notices/MaxRoundDefenderWin"); } }
				/// <summary>
				/// questionTutorialSkip uses the compact brace spacing, but it is still a plain
				/// GetTranslation call on "Notices/questionTutorialSkip".
				/// </summary>
				public static string questionTutorialSkip {get {return LocalizationManager.GetTranslation ("Notices/questionTutorialSkip");}}
			}
			/// <summary>
			/// Groups the terms under "Parameter/". Like all the others, these getters return only
			/// the translated entry for their key. Any inserting of values into that text happens
			/// outside this class.
			/// </summary>
			public static class Parameter
		    {
				/// <summary>
				/// The balance terms are five separate keys: a format, a large format, and short
				/// forms for thousands, millions and billions. Choosing which one applies to a
				/// given amount is done outside this class.
				/// </summary>
				public static string balanceBillionsShort { get { return LocalizationManager.GetTranslation ("Parameter/balanceBillionsShort"); } }
				public static string balanceFormat { get { return LocalizationManager.GetTranslation ("Parameter/balanceFormat"); } }
				public static string balanceLargeFormat { get { return LocalizationManager.GetTranslation ("Parameter/balanceLargeFormat"); } }
				public static string balanceMillionsShort { get { return LocalizationManager.GetTranslation ("Parameter/balanceMillionsShort"); } }
				public static string balanceThousandsShort { get { return LocalizationManager.GetTranslation ("Parameter/balanceThousandsShort"); } }
				public static string combinedTeamPlayerNames { get { return LocalizationManager.GetTranslation ("Parameter/combinedTeamPlayerNames"); } }
				/// <summary>
				/// Empty is a property that reads the key "Parameter/Empty". It is separate from
				/// the empty-string constant and is reached as Parameter.Empty.
				/// </summary>
				public static string Empty { get { return LocalizationManager.GetTranslation ("Parameter/Empty"); } }
				public static string Date { get { return LocalizationManager.GetTranslation ("Parameter/Date"); } }
				public static string PlayerBalancePremium { get { return LocalizationManager.GetTranslation ("Parameter/PlayerBalancePremium"); } }
				public static string PlayerBalanceStandard { get { return LocalizationManager.GetTranslation ("Parameter/PlayerBalanceStandard"); } }
				public static string PlayerEmail { get { return LocalizationManager.GetTranslation ("Parameter/PlayerEmail"); } }
				public static string PlayerInstance { get { return LocalizationManager.GetTranslation ("Parameter/PlayerInstance"); } }
				public static string PlayerLevel { get { return LocalizationManager.GetTranslation ("Parameter/PlayerLevel"); } }
				public static string PlayerName { get { return LocalizationManager.GetTranslation ("Parameter/PlayerName"); } }
				public static string PlayerStarRating { get { return LocalizationManager.GetTranslation ("Parameter/PlayerStarRating"); } }
				public static string PlayerVIP { get { return LocalizationManager.GetTranslation ("Parameter/PlayerVIP"); } }
				public static string SquadName { get { return LocalizationManager.GetTranslation ("Parameter/SquadName"); } }
				/// <summary>
				/// Each weekday has a _Full and a _Short term with its own key, for example
				/// "Parameter/Monday_Full" and "Parameter/Monday_Short". The days are not listed in
				/// calendar order, and that order has no effect on lookup.
				/// </summary>
				public static string Sunday_Full { get { return LocalizationManager.GetTranslation ("Parameter/Sunday_Full"); } }
				public static string Sunday_Short { get { return LocalizationManager.GetTranslation ("Parameter/Sunday_Short"); } }
				public static string Thursday_Full { get { return LocalizationManager.GetTranslation ("Parameter/Thursday_Full"); } }
				public static string Thursday_Short { get { return LocalizationManager.GetTranslation ("Parameter/Thursday_Short"); } }
				public static string Saturday_Short { get { return LocalizationManager.GetTranslation ("Parameter/Saturday_Short"); } }
				public static string Saturday_Full { get { return LocalizationManager.GetTranslation ("Parameter/Saturday_Full"); } }
				public static string Monday_Short { get { return LocalizationManager.GetTranslation ("Parameter/Monday_Short"); } }
				public static string Monday_Full { get { return LocalizationManager.GetTranslation ("Parameter/Monday_Full"); } }
				public static string Friday_Short { get { return LocalizationManager.GetTranslation ("Parameter/Friday_Short"); } }
				public static string Friday_Full { get { return LocalizationManager.GetTranslation ("Parameter/Friday_Full"); } }
				/// <summary>
				/// Fraction is used exactly as the term name stands in its key,
				/// "Parameter/Fraction".
				/// </summary>
				public static string Fraction { get { return LocalizationManager.GetTranslation ("Parameter/Fraction"); } }
				public static string Tuesday_Full { get { return LocalizationManager.GetTranslation ("Parameter/Tuesday_Full"); } }
				public static string Tuesday_Short { get { return LocalizationManager.GetTranslation ("Parameter/Tuesday_Short"); } }
				public static string Wednesday_Short { get { return LocalizationManager.GetTranslation ("Parameter/Wednesday_Short"); } }
				public static string Wednesday_Full { get { return LocalizationManager.GetTranslation ("Parameter/Wednesday_Full"); } }
				/// <summary>
				/// statLargeFormat is the last term in the class and reads
				/// "Parameter/statLargeFormat". It is a separate key from balanceLargeFormat, so
				/// the texts for stat values and balances can differ.
				/// </summary>
				public static string statLargeFormat { get { return LocalizationManager.GetTranslation ("Parameter/statLargeFormat"); } }
			}
		}
}
