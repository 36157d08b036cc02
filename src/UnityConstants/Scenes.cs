/*
 * Maps scene names to consecutive integer values from 0 to 32, for code that refers to scenes by
 * number rather than by name.
 */
namespace UnityConstants
{
    public static class Scenes
    {
        /// <summary>
        /// Values run from root at 0 with no gaps or repeats, one per scene name.
        /// </summary>
        public const int root = 0;
        public const int Battle0 = 1;
        public const int Battle1 = 2;
        public const int Battle2 = 3;
        public const int HangarScene = 4;
        public const int Formation3DScene = 5;
        public const int Authentication = 6;
        public const int AccountLoadData = 7;
        public const int Login = 8;
        public const int Lounge = 9;
        public const int UpdateClient = 10;
        public const int Collection = 11;
        public const int Top25 = 12;
        public const int Arena = 13;
        /// <summary>
        /// Battle at 14 is its own entry, apart from Battle0, Battle1 and Battle2 at 1 to 3; the
        /// names share a prefix, but the numbers are unrelated.
        /// </summary>
        public const int Battle = 14;
        public const int BattleLoadingData = 15;
        public const int Dailies = 16;
        public const int Equipment = 17;
        public const int Formation = 18;
        public const int GeneralTasks = 19;
        public const int News = 20;
        public const int Outcome = 21;
        public const int Registration = 22;
        public const int Salary = 23;
        public const int Settings = 24;
        public const int Shop = 25;
        public const int Static = 26;
        public const int Source = 27;
        public const int UpdatePackages = 28;
        public const int Challenges = 29;
        public const int Character = 30;
        public const int BattleLogic = 31;
        public const int QuestLines = 32;
    }
}
