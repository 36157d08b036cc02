/*
 * Collects localization term keys as string constants, so code names a term through an identifier
 * the compiler checks instead of a typed literal. Each nested static class groups the terms under
 * one path prefix: its name is that prefix with slashes turned into underscores, and each constant
 * name is the last path segment with hyphens and spaces turned into underscores. Nothing is
 * computed and no state is held; callers read a constant and pass its string on as a term key.
 * Because these are const fields, C# copies each value into the calling code at compile time, so a
 * changed value reaches another assembly only once that assembly is rebuilt.
 */
using I2.Loc;

namespace I2.Loc
{
    /// <summary>
    /// Static, so it never has instances; members are reached as ScriptTerms.Group.Member, e.g.
    /// ScriptTerms.Errors.invalid_email evaluates to "Errors/invalid-email".
    /// </summary>
    public static class ScriptTerms
    {
        /// <summary>
        /// The eight keys declared directly here carry no slash, so each value is the bare term
        /// name and equals its identifier; they belong to no group class.
        /// </summary>
        public const string timer_day = "timer_day";
        public const string timer_hours = "timer_hours";
        public const string timer_minutes = "timer_minutes";
        public const string timer_week = "timer_week";
        /// <summary>
        /// The time_ago keys come in four units (weeks, minutes, hours and days) beside the four
        /// timer keys above; each unit is its own term, so one unit's text never stands in for
        /// another.
        /// </summary>
        public const string time_ago_weeks = "time_ago_weeks";
        public const string time_ago_minutes = "time_ago_minutes";
        public const string time_ago_hours = "time_ago_hours";
        public const string time_ago_days = "time_ago_days";
        /// <summary>
        /// The class name Assets_Color is the prefix "Assets/Color/" with the slashes turned to
        /// underscores; every key inside is that prefix plus the member name, e.g. Blue4i gives
        /// "Assets/Color/Blue4i".
        /// </summary>
        public static class Assets_Color
        {
            public const string Black = "Assets/Color/Black";
            public const string Blue1 = "Assets/Color/Blue1";
            public const string Blue2 = "Assets/Color/Blue2";
            public const string Blue3 = "Assets/Color/Blue3";
            public const string Blue4 = "Assets/Color/Blue4";
            public const string Blue4i = "Assets/Color/Blue4i";
            public const string Blue5 = "Assets/Color/Blue5";
            public const string Blue6 = "Assets/Color/Blue6";
            public const string Blue7 = "Assets/Color/Blue7";
            public const string Gray1 = "Assets/Color/Gray1";
            public const string Gray2 = "Assets/Color/Gray2";
            public const string Gray3 = "Assets/Color/Gray3";
            public const string Gray4 = "Assets/Color/Gray4";
            public const string Green1 = "Assets/Color/Green1";
            public const string Green2 = "Assets/Color/Green2";
            public const string Green3 = "Assets/Color/Green3";
            public const string Green4 = "Assets/Color/Green4";
            public const string Orange1 = "Assets/Color/Orange1";
            public const string Orange2 = "Assets/Color/Orange2";
            public const string Orange3 = "Assets/Color/Orange3";
            /// <summary>
            /// Declaration order carries no meaning here: Pink4 precedes Pink3, and Pink5 sits
            /// among the Red keys. A const is used only through its value, so reordering these
            /// lines changes no behavior.
            /// </summary>
            public const string Pink1 = "Assets/Color/Pink1";
            public const string Pink2 = "Assets/Color/Pink2";
            public const string Pink4 = "Assets/Color/Pink4";
            public const string Pink3 = "Assets/Color/Pink3";
            public const string Red2 = "Assets/Color/Red2";
            public const string Red1 = "Assets/Color/Red1";
            public const string Pink5 = "Assets/Color/Pink5";
            public const string Red4 = "Assets/Color/Red4";
            public const string Red3 = "Assets/Color/Red3";
            public const string White = "Assets/Color/White";
            public const string Red5 = "Assets/Color/Red5";
            public const string Yellow1 = "Assets/Color/Yellow1";
            public const string Yellow2 = "Assets/Color/Yellow2";
            public const string Yellow3 = "Assets/Color/Yellow3";
            public const string Yellow4 = "Assets/Color/Yellow4";
            /// <summary>
            /// Term names with spaces keep them in the value while the identifier uses underscores,
            /// so Item_1_Basic stands for "Assets/Color/Item 1 Basic"; the six Item keys run 1 to
            /// 6, from Basic to Legendary.
            /// </summary>
            public const string Item_1_Basic = "Assets/Color/Item 1 Basic";
            public const string Item_2_Common = "Assets/Color/Item 2 Common";
            public const string Item_3_Unusual = "Assets/Color/Item 3 Unusual";
            public const string Item_4_Rare = "Assets/Color/Item 4 Rare";
            public const string Item_5_Epic = "Assets/Color/Item 5 Epic";
            public const string Item_6_Legendary = "Assets/Color/Item 6 Legendary";
        }
        /// <summary>
        /// Keys under "Battle/Damage/"; clusterLastHit and clusterFractionHit are separate terms
        /// beside standardHit, miss and dodge, five in all.
        /// </summary>
        public static class Battle_Damage
        {
            public const string standardHit = "Battle/Damage/standardHit";
            public const string miss = "Battle/Damage/miss";
            public const string dodge = "Battle/Damage/dodge";
            public const string clusterLastHit = "Battle/Damage/clusterLastHit";
            public const string clusterFractionHit = "Battle/Damage/clusterFractionHit";
        }
        /// <summary>
        /// Holds only the terms directly under "Common/". Deeper paths such as "Common/Button/" get
        /// sibling classes below rather than nested ones, so Common.Shop and Common_Button.Ok sit
        /// side by side in C# even though one path extends the other.
        /// </summary>
        public static class Common
        {
            /// <summary>
            /// Arena, Collection, Shop and the other single-word terms here need no character
            /// mapping, so identifier and last path segment match exactly.
            /// </summary>
            public const string Arena = "Common/Arena";
            public const string Attacker = "Common/Attacker";
            public const string Battle = "Common/Battle";
            public const string Collection = "Common/Collection";
            public const string Credits = "Common/Credits";
            public const string Dailies = "Common/Dailies";
            public const string Defender = "Common/Defender";
            public const string Email = "Common/Email";
            public const string Equipment = "Common/Equipment";
            public const string Events = "Common/Events";
            public const string Formation = "Common/Formation";
            public const string CaldaNex = "Common/CaldaNex";
            public const string Menu = "Common/Menu";
            public const string News = "Common/News";
            public const string Password = "Common/Password";
            public const string PremiumCurrency = "Common/PremiumCurrency";
            public const string Reward = "Common/Reward";
            public const string Shop = "Common/Shop";
            public const string Source = "Common/Source";
            public const string StandardCurrency = "Common/StandardCurrency";
            public const string UserId = "Common/UserId";
            public const string Workshop = "Common/Workshop";
            /// <summary>
            /// Identifiers here keep the casing of their term names, capitalized for some (Arena,
            /// Shop) and lower camel case for others (decending, sortBy); callers pass on the
            /// value, never the identifier text.
            /// </summary>
            public const string decending = "Common/decending";
            public const string characterNamePlaceholder = "Common/characterNamePlaceholder";
            public const string emailPlaceholder = "Common/emailPlaceholder";
            public const string passwordConfirmPlaceholder = "Common/passwordConfirmPlaceholder";
            public const string passwordPlaceholder = "Common/passwordPlaceholder";
            public const string toggleEnabled = "Common/toggleEnabled";
            public const string toggleDisabled = "Common/toggleDisabled";
            public const string sortBy = "Common/sortBy";
        }
        /// <summary>
        /// Mirrors "Common/Button/"; every value is that prefix plus the member name unchanged,
        /// since none of these term names contains a hyphen or space.
        /// </summary>
        public static class Common_Button
        {
            public const string Accept = "Common/Button/Accept";
            public const string Cancel = "Common/Button/Cancel";
            public const string Close = "Common/Button/Close";
            /// <summary>
            /// Collected and Collect differ by two letters but are distinct terms, so each needs
            /// its own translation.
            /// </summary>
            public const string Collected = "Common/Button/Collected";
            public const string Continue = "Common/Button/Continue";
            public const string Collect = "Common/Button/Collect";
            public const string Done = "Common/Button/Done";
            public const string Enhance = "Common/Button/Enhance";
            public const string Equip = "Common/Button/Equip";
            public const string Info = "Common/Button/Info";
            public const string Login = "Common/Button/Login";
            public const string Logout = "Common/Button/Logout";
            public const string No = "Common/Button/No";
            /// <summary>
            /// Off and On, like No and Yes, are separate keys rather than one term with a state.
            /// </summary>
            public const string Off = "Common/Button/Off";
            public const string Ok = "Common/Button/Ok";
            public const string On = "Common/Button/On";
            public const string Register = "Common/Button/Register";
            public const string Reset = "Common/Button/Reset";
            public const string Save = "Common/Button/Save";
            public const string Skip = "Common/Button/Skip";
            public const string Start = "Common/Button/Start";
            public const string Submit = "Common/Button/Submit";
            public const string TryAgain = "Common/Button/TryAgain";
            public const string Unequip = "Common/Button/Unequip";
            public const string Upgrade = "Common/Button/Upgrade";
            public const string Yes = "Common/Button/Yes";
        }
        /// <summary>
        /// Mirrors "Common/Links/"; each member is one term key, and the last three keys share a
        /// prefix and differ only in their final word (Develop, Showcase, Master).
        /// </summary>
        public static class Common_Links
        {
            public const string Discord = "Common/Links/Discord";
            public const string Facebook = "Common/Links/Facebook";
            public const string Instagram = "Common/Links/Instagram";
            public const string Valriren = "Common/Links/Valriren";
            public const string ToS = "Common/Links/ToS";
            public const string Youtube = "Common/Links/Youtube";
            public const string GooglePlayDevelop = "Common/Links/GooglePlayDevelop";
            public const string GooglePlayShowcase = "Common/Links/GooglePlayShowcase";
            public const string GooglePlayMaster = "Common/Links/GooglePlayMaster";
        }
        /// <summary>
        /// Each of the 17 names here also appears in Common_Stat_Name, and the two keys differ only
        /// in the Desc or Name segment: speed gives "Common/Stat/Desc/speed" here and
        /// "Common/Stat/Name/speed" there. A stat added to one class has no counterpart in the
        /// other until it is added there too.
        /// </summary>
        public static class Common_Stat_Desc
        {
            public const string counterChance = "Common/Stat/Desc/counterChance";
            public const string counterModifier = "Common/Stat/Desc/counterModifier";
            public const string counterShield = "Common/Stat/Desc/counterShield";
            public const string critChance = "Common/Stat/Desc/critChance";
            public const string critModifier = "Common/Stat/Desc/critModifier";
            public const string critShield = "Common/Stat/Desc/critShield";
            public const string defense = "Common/Stat/Desc/defense";
            public const string energy = "Common/Stat/Desc/energy";
            public const string defuserGuardDrain = "Common/Stat/Desc/defuserGuardDrain";
            public const string evadeChance = "Common/Stat/Desc/evadeChance";
            public const string fcharge = "Common/Stat/Desc/fcharge";
            public const string fuserGuardCharge = "Common/Stat/Desc/fuserGuardCharge";
            public const string fusion = "Common/Stat/Desc/fusion";
            public const string health = "Common/Stat/Desc/health";
            public const string hitChance = "Common/Stat/Desc/hitChance";
            public const string kinetic = "Common/Stat/Desc/kinetic";
            public const string speed = "Common/Stat/Desc/speed";
        }
        /// <summary>
        /// Same 17 members as Common_Stat_Desc, declared in a slightly different order
        /// (critModifier before critChance, defuserGuardDrain before energy); order has no effect,
        /// and only the matching member names keep the two classes in step.
        /// </summary>
        public static class Common_Stat_Name
        {
            public const string counterChance = "Common/Stat/Name/counterChance";
            public const string counterModifier = "Common/Stat/Name/counterModifier";
            public const string counterShield = "Common/Stat/Name/counterShield";
            public const string critModifier = "Common/Stat/Name/critModifier";
            public const string critChance = "Common/Stat/Name/critChance";
            public const string critShield = "Common/Stat/Name/critShield";
            public const string defense = "Common/Stat/Name/defense";
            public const string defuserGuardDrain = "Common/Stat/Name/defuserGuardDrain";
            public const string energy = "Common/Stat/Name/energy";
            public const string evadeChance = "Common/Stat/Name/evadeChance";
            public const string fcharge = "Common/Stat/Name/fcharge";
            public const string fuserGuardCharge = "Common/Stat/Name/fuserGuardCharge";
            public const string fusion = "Common/Stat/Name/fusion";
            public const string health = "Common/Stat/Name/health";
            public const string hitChance = "Common/Stat/Name/hitChance";
            public const string kinetic = "Common/Stat/Name/kinetic";
            public const string speed = "Common/Stat/Name/speed";
        }
        /// <summary>
        /// The path "Common/TaskType/0/" has a digit-only segment; a C# identifier can't start with
        /// a digit, so the segment is appended as _0 to the class name. Only type 0 has a key here,
        /// and its one member gives "Common/TaskType/0/Desc".
        /// </summary>
        public static class Common_TaskType_0
        {
            public const string Desc = "Common/TaskType/0/Desc";
        }
        /// <summary>
        /// Most keys here use hyphens in the term, mapped to underscores in the identifier
        /// (account_exists gives "Errors/account-exists"). Some terms already use underscores or
        /// camel case (empty_password, battleJsonDeserialize), and for those the identifier equals
        /// the last segment unchanged.
        /// </summary>
        public static class Errors
        {
            public const string account_exists = "Errors/account-exists";
            public const string battleJsonDeserialize = "Errors/battleJsonDeserialize";
            public const string cannot_claim_reward = "Errors/cannot-claim-reward";
            public const string cannot_complete_task = "Errors/cannot-complete-task";
            public const string cannot_delete_character = "Errors/cannot-delete-character";
            public const string challengeSelf = "Errors/challengeSelf";
            public const string challengeError = "Errors/challengeError";
            public const string clip_segement_error = "Errors/clip-segement-error";
            public const string createCharacter = "Errors/createCharacter";
            public const string createCharacter_noInstance = "Errors/createCharacter-noInstance";
            public const string email_already_registered = "Errors/email-already-registered";
            public const string email_empty = "Errors/email-empty";
            public const string empty_password = "Errors/empty_password";
            public const string error_debiting_player = "Errors/error-debiting-player";
            public const string error_fetching_daily_tasks = "Errors/error-fetching-daily-tasks";
            public const string error_finding_valid_attack_row = "Errors/error-finding-valid-attack-row";
            /// <summary>
            /// error_timeout_desc and error_timeout_title form a pair; both terms already use
            /// underscores, so each identifier equals its last path segment.
            /// </summary>
            public const string error_timeout_desc = "Errors/error_timeout_desc";
            public const string error_timeout_title = "Errors/error_timeout_title";
            public const string formationSaveFailed = "Errors/formationSaveFailed";
            public const string game_item_has_no_special_attacks = "Errors/game-item-has-no-special-attacks";
            public const string instance_Not_Found = "Errors/instance-Not-Found";
            public const string insufficent_player_balance = "Errors/insufficent-player-balance";
            /// <summary>
            /// insufficent_player_balance and insufficient_balance point to two separate terms, so
            /// each resolves on its own, and text stored under one never appears for the other.
            /// </summary>
            public const string insufficient_balance = "Errors/insufficient-balance";
            /// <summary>
            /// invalid_PlayerAccount, invalid_account and invalid_player_account are three distinct
            /// terms, as are invalid_item_id and invalid_itemID below; similar names never share a
            /// translation, because each string is a key of its own.
            /// </summary>
            public const string invalid_PlayerAccount = "Errors/invalid-PlayerAccount";
            public const string invalid_account = "Errors/invalid-account";
            public const string invalid_action = "Errors/invalid-action";
            public const string invalid_attack_sequence = "Errors/invalid-attack-sequence";
            public const string invalid_battle_event = "Errors/invalid-battle-event";
            public const string invalid_battle_state = "Errors/invalid-battle-state";
            public const string invalid_battleEvent_shortCode = "Errors/invalid-battleEvent-shortCode";
            public const string invalid_battleId = "Errors/invalid-battleId";
            public const string invalid_characterName = "Errors/invalid-characterName";
            public const string invalid_currency_type = "Errors/invalid-currency-type";
            public const string invalid_email = "Errors/invalid-email";
            public const string invalid_equipmentID = "Errors/invalid-equipmentID";
            public const string invalid_grid_layout = "Errors/invalid-grid-layout";
            public const string invalid_grid_restriction = "Errors/invalid-grid-restriction";
            public const string invalid_gridID = "Errors/invalid-gridID";
            public const string invalid_guardID = "Errors/invalid-guardID";
            public const string invalid_instance = "Errors/invalid-instance";
            public const string invalid_instanceID = "Errors/invalid-instanceID";
            public const string invalid_item_id = "Errors/invalid-item-id";
            public const string invalid_itemID = "Errors/invalid-itemID";
            public const string invalid_lb_entry = "Errors/invalid-lb-entry";
            public const string invalid_level = "Errors/invalid-level";
            public const string invalid_lb_id = "Errors/invalid-lb-id";
            public const string invalid_password = "Errors/invalid-password";
            public const string invalid_mapID = "Errors/invalid-mapID";
            public const string invalid_null_playerId = "Errors/invalid-null-playerId";
            public const string invalid_pilotID = "Errors/invalid-pilotID";
            public const string invalid_player_account = "Errors/invalid-player-account";
            public const string invalid_playerID = "Errors/invalid-playerID";
            public const string invalid_rank = "Errors/invalid-rank";
            public const string invalid_reservation = "Errors/invalid-reservation";
            public const string invalid_reservationID = "Errors/invalid-reservationID";
            public const string invalid_reward_index = "Errors/invalid-reward-index";
            public const string invalid_source_type = "Errors/invalid-source-type";
            public const string invalid_sourceID = "Errors/invalid-sourceID";
            public const string invalid_special_attack_id = "Errors/invalid-special-attack-id";
            public const string invalid_squad_layout = "Errors/invalid-squad-layout";
            public const string invalid_squad_index = "Errors/invalid-squad-index";
            public const string invalid_squad_setup = "Errors/invalid-squad-setup";
            public const string invalid_squadID = "Errors/invalid-squadID";
            public const string invalid_state_frequency = "Errors/invalid-state-frequency";
            public const string invalid_team_id = "Errors/invalid-team-id";
            public const string invalid_upgrade_level = "Errors/invalid-upgrade-level";
            public const string invalid_userName = "Errors/invalid-userName";
            public const string invalid_value = "Errors/invalid-value";
            /// <summary>
            /// invalidTileForUnit and invalidUnitBattleSquad use camel case in the term itself, so
            /// each identifier matches its last segment letter for letter.
            /// </summary>
            public const string invalidTileForUnit = "Errors/invalidTileForUnit";
            public const string invalidUnitBattleSquad = "Errors/invalidUnitBattleSquad";
            public const string lb_already_frozen = "Errors/lb-already-frozen";
            public const string location_overlap_check = "Errors/location-overlap-check";
            public const string login_locked = "Errors/login-locked";
            public const string login_unrecognized = "Errors/login-unrecognized";
            public const string missing_account_settings = "Errors/missing-account-settings";
            public const string no_active_units = "Errors/no-active-units";
            public const string no_grid_restrictions = "Errors/no-grid-restrictions";
            public const string no_script_data = "Errors/no-script-data";
            public const string password_rules = "Errors/password-rules";
            public const string opponent_squad_not_found = "Errors/opponent-squad-not-found";
            public const string operation_error = "Errors/operation-error";
            public const string passwords_not_matching = "Errors/passwords-not-matching";
            public const string player_already_registered = "Errors/player-already-registered";
            public const string player_squad_not_found = "Errors/player-squad-not-found";
            /// <summary>
            /// The numbered purchase_validation_error keys carry their number in the term itself, 1
            /// to 5, declared as 1, 2, 3, 5, 4 with purchase_validation_failed between them; the
            /// digit is part of the key, so errors 4 and 5 resolve to different terms whatever the
            /// declaration order.
            /// </summary>
            public const string purchase_validation_error_1 = "Errors/purchase-validation-error-1";
            public const string positive_number_required = "Errors/positive-number-required";
            public const string purchase_validation_error_2 = "Errors/purchase-validation-error-2";
            public const string purchase_validation_error_3 = "Errors/purchase-validation-error-3";
            public const string purchase_validation_failed = "Errors/purchase-validation-failed";
            public const string purchase_validation_error_5 = "Errors/purchase-validation-error-5";
            public const string purchase_validation_error_4 = "Errors/purchase-validation-error-4";
            /// <summary>
            /// regex_invalid_email is a separate term from invalid_email above, so the two can
            /// carry different text.
            /// </summary>
            public const string regex_invalid_email = "Errors/regex_invalid_email";
            public const string reward_already_collected = "Errors/reward-already-collected";
            /// <summary>
            /// source_no_use has a plain form plus hours, minutes and seconds forms: four separate
            /// keys, declared out of unit order.
            /// </summary>
            public const string source_no_use_hours = "Errors/source-no-use-hours";
            public const string source_no_use = "Errors/source-no-use";
            public const string source_no_use_minutes = "Errors/source-no-use-minutes";
            public const string source_no_use_seconds = "Errors/source-no-use-seconds";
            public const string squad_details_invalid = "Errors/squad-details-invalid";
            public const string squadSavedWithInvalidUnits = "Errors/squadSavedWithInvalidUnits";
            public const string unitIndex_check = "Errors/unitIndex-check";
            public const string userName_empty = "Errors/userName-empty";
            public const string userName_exists = "Errors/userName-exists";
            public const string userName_long = "Errors/userName-long";
            public const string userName_short = "Errors/userName-short";
            public const string view_missing = "Errors/view-missing";
            /// <summary>
            /// These six keys share one prefix and sit flat under "Errors/" rather than in a
            /// sub-path, so they stay members of this class.
            /// </summary>
            public const string zendeskCreateFailed = "Errors/zendeskCreateFailed";
            public const string zendeskDescriptionEmpty = "Errors/zendeskDescriptionEmpty";
            public const string zendeskEmailEmpty = "Errors/zendeskEmailEmpty";
            public const string zendeskNameEmpty = "Errors/zendeskNameEmpty";
            public const string zendeskSubjectEmpty = "Errors/zendeskSubjectEmpty";
            public const string zendeskSubmitFailed = "Errors/zendeskSubmitFailed";
            /// <summary>
            /// The last five keys follow no alphabetical order and mix camel case terms
            /// (initializeDataRequestCapReached, squadEmpty) with hyphenated ones
            /// (reservation-expired, session-terminated), each mapped as described above.
            /// </summary>
            public const string initializeDataRequestCapReached = "Errors/initializeDataRequestCapReached";
            public const string maintenance = "Errors/maintenance";
            public const string reservation_expired = "Errors/reservation-expired";
            public const string squadEmpty = "Errors/squadEmpty";
            public const string session_terminated = "Errors/session-terminated";
        }
        /// <summary>
        /// The group segment "invalid-Character" holds a hyphen, so the class name turns it into an
        /// underscore and keeps the capital C. Its path is one level deeper than Errors, so it gets
        /// its own class; its only member gives "Errors/invalid-Character/instance", a different
        /// term from Errors.invalid_instance ("Errors/invalid-instance").
        /// </summary>
        public static class Errors_invalid_Character
        {
            public const string instance = "Errors/invalid-Character/instance";
        }
        /// <summary>
        /// Mirrors "Interface/Lounge/", holding the Victory and Defeat keys.
        /// </summary>
        public static class Interface_Lounge
        {
            public const string Victory = "Interface/Lounge/Victory";
            public const string Defeat = "Interface/Lounge/Defeat";
        }
        /// <summary>
        /// Mirrors "Interface/Salary/": three short unit labels for seconds, minutes and hours,
        /// plus clipDuration. The underscore in seconds_short is part of the term, as the value
        /// shows, not a converted hyphen.
        /// </summary>
        public static class Interface_Salary
        {
            public const string seconds_short = "Interface/Salary/seconds_short";
            public const string minutes_short = "Interface/Salary/minutes_short";
            public const string hours_short = "Interface/Salary/hours_short";
            public const string clipDuration = "Interface/Salary/clipDuration";
        }
        /// <summary>
        /// resetData and resetDataPopup are two keys; one name is a prefix of the other, but each
        /// is a separate term.
        /// </summary>
        public static class Interface_Settings
        {
            public const string resetDataPopup = "Interface/Settings/resetDataPopup";
            public const string resetData = "Interface/Settings/resetData";
        }
        /// <summary>
        /// Keys under "Notices/", several in sets that share a stem: DefaultHeadlineText and
        /// DefaultSublineText, the three compensation keys, the three playerLeveled keys, the three
        /// stripUnit keys and the three InitialPopup keys. Members of a set are declared apart in
        /// places, which has no effect.
        /// </summary>
        public static class Notices
        {
            public const string DefaultHeadlineText = "Notices/DefaultHeadlineText";
            public const string DefaultSublineText = "Notices/DefaultSublineText";
            public const string LogoutConfirm = "Notices/LogoutConfirm";
            public const string characterSwapConfirm = "Notices/characterSwapConfirm";
            public const string compensationDescription = "Notices/compensationDescription";
            public const string RegisterHeadlineText = "Notices/RegisterHeadlineText";
            public const string compensationSubline = "Notices/compensationSubline";
            public const string createAccountSuccess = "Notices/createAccountSuccess";
            public const string compensationTitle = "Notices/compensationTitle";
            public const string defensiveSquadSaved = "Notices/defensiveSquadSaved";
            public const string createdCharacter = "Notices/createdCharacter";
            /// <summary>
            /// email_sent and salary_locked_successful are the hyphenated terms here,
            /// "Notices/email-sent" and "Notices/salary-locked-successful", mapped to underscores
            /// in their identifiers.
            /// </summary>
            public const string email_sent = "Notices/email-sent";
            public const string equipFromOtherUnitWarning = "Notices/equipFromOtherUnitWarning";
            public const string playerLeveledDesciption = "Notices/playerLeveledDesciption";
            public const string deletedCharacter = "Notices/deletedCharacter";
            public const string playerLeveledSubline = "Notices/playerLeveledSubline";
            public const string playerLeveledTitle = "Notices/playerLeveledTitle";
            public const string registerAccountSuccess = "Notices/registerAccountSuccess";
            public const string registerWarning = "Notices/registerWarning";
            public const string retreateConfirm = "Notices/retreateConfirm";
            public const string salary_locked_successful = "Notices/salary-locked-successful";
            public const string saveConfirm = "Notices/saveConfirm";
            public const string squadSaved = "Notices/squadSaved";
            public const string stripUnitMessage = "Notices/stripUnitMessage";
            public const string stripUnitSubline = "Notices/stripUnitSubline";
            public const string stripUnitTitle = "Notices/stripUnitTitle";
            public const string zendeskCreateSuccess = "Notices/zendeskCreateSuccess";
            /// <summary>
            /// outdatedVersionAndroid and outdatedVersionIos give one key per platform, so each
            /// platform's text lives in its own term.
            /// </summary>
            public const string outdatedVersionAndroid = "Notices/outdatedVersionAndroid";
            public const string outdatedVersionIos = "Notices/outdatedVersionIos";
            public const string InitialPopupVersion = "Notices/InitialPopupVersion";
            public const string InitialPopupHeadline = "Notices/InitialPopupHeadline";
            public const string InitialPopupMessage = "Notices/InitialPopupMessage";
            public const string MaxRoundDefenderWin = "Notices/MaxRoundDefenderWin";
            public const string questionTutorialSkip = "Notices/questionTutorialSkip";
        }
        /// <summary>
        /// Keys under "Parameter/"; this class mixes balance and stat format keys, player and squad
        /// fields, and weekday names.
        /// </summary>
        public static class Parameter
        {
            /// <summary>
            /// Five balance keys: Format and LargeFormat, plus Short forms for Thousands, Millions
            /// and Billions, each a separate term; statLargeFormat at the end of the class is a
            /// further format key apart from these.
            /// </summary>
            public const string balanceBillionsShort = "Parameter/balanceBillionsShort";
            public const string balanceFormat = "Parameter/balanceFormat";
            public const string balanceLargeFormat = "Parameter/balanceLargeFormat";
            public const string balanceMillionsShort = "Parameter/balanceMillionsShort";
            public const string balanceThousandsShort = "Parameter/balanceThousandsShort";
            public const string combinedTeamPlayerNames = "Parameter/combinedTeamPlayerNames";
            /// <summary>
            /// Empty and Date are plain single-word terms; Empty here is a key whose value is
            /// "Parameter/Empty", not an empty string.
            /// </summary>
            public const string Empty = "Parameter/Empty";
            public const string Date = "Parameter/Date";
            public const string PlayerBalancePremium = "Parameter/PlayerBalancePremium";
            public const string PlayerBalanceStandard = "Parameter/PlayerBalanceStandard";
            public const string PlayerEmail = "Parameter/PlayerEmail";
            public const string PlayerInstance = "Parameter/PlayerInstance";
            public const string PlayerLevel = "Parameter/PlayerLevel";
            public const string PlayerName = "Parameter/PlayerName";
            public const string PlayerStarRating = "Parameter/PlayerStarRating";
            public const string PlayerVIP = "Parameter/PlayerVIP";
            public const string SquadName = "Parameter/SquadName";
            /// <summary>
            /// Each of the seven weekdays has a _Full and a _Short key, fourteen in all. They are
            /// declared neither in week order nor always Full before Short, with Fraction placed
            /// among them; callers pick a day by member name, so the order has no effect.
            /// </summary>
            public const string Sunday_Full = "Parameter/Sunday_Full";
            public const string Sunday_Short = "Parameter/Sunday_Short";
            public const string Thursday_Full = "Parameter/Thursday_Full";
            public const string Thursday_Short = "Parameter/Thursday_Short";
            public const string Saturday_Short = "Parameter/Saturday_Short";
            public const string Saturday_Full = "Parameter/Saturday_Full";
            public const string Monday_Short = "Parameter/Monday_Short";
            public const string Monday_Full = "Parameter/Monday_Full";
            public const string Friday_Short = "Parameter/Friday_Short";
            public const string Friday_Full = "Parameter/Friday_Full";
            public const string Fraction = "Parameter/Fraction";
            public const string Tuesday_Full = "Parameter/Tuesday_Full";
            public const string Tuesday_Short = "Parameter/Tuesday_Short";
            public const string Wednesday_Short = "Parameter/Wednesday_Short";
            public const string Wednesday_Full = "Parameter/Wednesday_Full";
            /// <summary>
            /// statLargeFormat closes the class; it mirrors balanceLargeFormat in name but is a
            /// separate term under the same "Parameter/" prefix.
            /// </summary>
            public const string statLargeFormat = "Parameter/statLargeFormat";
        }
    }
}
