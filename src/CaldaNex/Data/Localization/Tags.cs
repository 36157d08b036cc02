/*
 * Holds string keys for localization. Tags lists placeholder names whose values equal the
 * constants' names. Categories lists term paths: some plain, some ending in a slash for appending
 * a key, and some with composite format slots a caller must fill before lookup.
 */
namespace CaldaNex.Data.Localization {
    /// <summary>
    /// Tokens are grouped by subject: user and player fields, balances, currency icons, stats,
    /// rewards, item and attack text, amounts, match outcome, and time and progress values.
    /// </summary>
    public class Tags {
        public const string USER_ID = "USER_ID";
        public const string COUNTRY = "COUNTRY";
        public const string STATE = "STATE";
        public const string PLAYER = "PLAYER";
        public const string PLAYER_NAME = "PLAYER_NAME";
        public const string PLAYER_LEVEL = "PLAYER_LEVEL";
        public const string PLAYER_EMAIL = "PLAYER_EMAIL";
        public const string PLAYER_INSTANCE = "PLAYER_INSTANCE";
        public const string PLAYER_RANK = "PLAYER_RANK";
        public const string PLAYER_RANK_NAME = "PLAYER_RANK_NAME";
        public const string PLAYER_TEAM_NAME = "PLAYER_TEAM_NAME";
        public const string PLAYER_TEAM_NAME_SHORT = "PLAYER_TEAM_NAME_SHORT";
        /// <summary>
        /// Premium and standard form a pair here for balances, again for icons below and for
        /// rewards further down.
        /// </summary>
        public const string PLAYER_BALANCE_PREMIUM = "PLAYER_BALANCE_PREMIUM";
        public const string PLAYER_BALANCE_STANDARD = "PLAYER_BALANCE_STANDARD";
        public const string PLAYER_VIP = "PLAYER_VIP";
        public const string PLAYER_STAR_RATING = "PLAYER_STAR_RATING";
        public const string CURRENCY_PREMIUM_ICON = "CURRENCY_PREMIUM_ICON";
        public const string CURRENCY_STANDARD_ICON = "CURRENCY_STANDARD_ICON";
        public const string CURRENCY_XP_ICON = "CURRENCY_XP_ICON";
        public const string STAT_NAME = "STAT_NAME";
        public const string STAT_DESCRIPTION = "STAT_DESCRIPTION";
        public const string REWARD_XP = "REWARD_XP";
        public const string REWARD_PREMIUM = "REWARD_PREMIUM";
        public const string REWARD_STANDARD = "REWARD_STANDARD";
        public const string ITEM_NAME = "ITEM_NAME";
        public const string ITEM_DESCRIPTION = "ITEM_DESCRIPTION";
        public const string ITEM_CATEGORY = "ITEM_CATEGORY";
        public const string ATTACK_NAME = "ATTACK_NAME";
        public const string ATTACK_DESCRIPTION = "ATTACK_DESCRIPTION";
        public const string AMOUNT = "AMOUNT";
        public const string AMOUNT_NOMINATOR = "AMOUNT_NOMINATOR";
        public const string AMOUNT_DENOMINATOR = "AMOUNT_DENOMINATOR";
        public const string WINNER = "WINNER";
        public const string LOSER = "LOSER";
        public const string SQUAD_NAME = "SQUAD_NAME";
        public const string TIMER = "TIMER";
        public const string DATE_SHORT = "DATE_SHORT";
        public const string TIME_UNIT = "TIME_UNIT";
        public const string DATE_LONG = "DATE_LONG";
        public const string NAME = "NAME";
        public const string STRING = "STRING";
        /// <summary>
        /// EMPTY holds the token name, not an empty string.
        /// </summary>
        public const string EMPTY = "EMPTY";
        public const string SEGMENT = "SEGMENT";
        public const string PROGRESS = "PROGRESS";
        public const string TOTAL = "TOTAL";
    }

    /// <summary>
    /// Values are slash-separated term paths; those without a slot name a whole category.
    /// </summary>
    public class Categories {
        /// <summary>
        /// Tooltips is also the prefix of StatsTooltip below, so Tooltips/Stat sits inside this
        /// category.
        /// </summary>
        public const string Tooltips = "Tooltips";
        public const string ItemName = "Equipment/Name";
        public const string ItemDescription = "Equipment/Desc";
        public const string Interface = "Interface";
        public const string Label = "Interface/Label";
        public const string TooltipsButtons = "Common/Button";
        public const string StatsName = "Common/Stat/Name";
        public const string StatsDescription = "Common/Stat/Desc";
        public const string StatsTooltip = "Tooltips/Stat";
        /// <summary>
        /// Here and below, {0} must be filled before use: string.Format(MissionTitle, 12) gives
        /// Tasks/12/Title, while the raw constant leaves the braces in the key.
        /// </summary>
        public const string MissionTitle = "Tasks/{0}/Title";
        public const string MissionDescription = "Tasks/{0}/Desc";
        public const string MissionDescriptionShort = "Tasks/{0}/Desc_Short";
        public const string MissionTypeName = "Common/TaskType/{0}/Name";
        public const string MissionTypeDesc = "Common/TaskType/{0}/Desc";
        /// <summary>
        /// Challenge paths mirror the mission ones under Challenges, adding stage, requirement and
        /// subline terms for the same {0} id.
        /// </summary>
        public const string ChallengeTitle = "Challenges/{0}/Title";
        public const string ChallengeDescription = "Challenges/{0}/Desc";
        public const string ChallengeDescriptionShort = "Challenges/{0}/Desc_Short";
        public const string ChallengeStageHeadline = "Challenges/{0}/Stage";
        public const string ChallengeStageSubline = "Challenges/{0}/Stage_Subline";
        public const string ChallengeStageReq = "Challenges/{0}/Requirements";
        public const string ChallengeSubline = "Challenges/{0}/Subline";
        /// <summary>
        /// Quest lines and single quests have separate roots, Quests/QuestLine and Quests/Quest,
        /// each keyed by {0}.
        /// </summary>
        public const string QuestLineTitle = "Quests/QuestLine/{0}/Title";
        public const string QuestLineDescription = "Quests/QuestLine/{0}/Description";
        public const string QuestLineImageUrl = "Quests/QuestLine/{0}/ImageUrl";
        public const string QuestImageUrl = "Quests/Quest/{0}/ImageUrl";
        public const string QuestLineTag = "Quests/Tag/{0}";
        public const string QuestDescription = "Quests/Quest/{0}/Description";
        /// <summary>
        /// Needs four arguments joined by #: string.Format(QuestDialogue, 3, 1, 2, 0) gives
        /// Dialogue/QuestLine/3#1#2#0, and fewer than four makes string.Format throw
        /// FormatException.
        /// </summary>
        public const string QuestDialogue = "Dialogue/QuestLine/{0}#{1}#{2}#{3}";
        public const string QuestRestrictionDescription = "Quests/Restriction/{0}/Descr";
        public const string CategoryName = "Common/Category/Name";
        public const string CategoryDescription = "Common/Category/Desc";
        public const string Error = "Errors";
        /// <summary>
        /// The trailing slash lets a key be appended directly, for example HelpMessage + "Shop"
        /// gives Help/Message/Shop.
        /// </summary>
        public const string HelpMessage = "Help/Message/";
        public const string HelpHeadline = "Help/Headline/";
        public const string FTUE = "Help/FTUE/";
        public const string Message = "Notices";
        public const string AttackName = "Battle/Attack/Name";
        public const string AttackDesc = "Battle/Attack/Desc";
        public const string SourceNames = "Packages/SourceEvent/Name";
        public const string SourceDesc = "Packages/SourceEvent/Desc";
        public const string SourceInfo = "Packages/SourceEvent/Info";
        public const string SalaryRank = "Packages/SalaryRank";
        public const string ShopProduct = "Shop/Product";
        public const string Dialogue = "Dialogue";
        public const string News = "News";
        /// <summary>
        /// Holds only the Parameter/ prefix, so a day key has to be appended.
        /// </summary>
        public const string DaysOfWeek = "Parameter/";
    }
}
