/*
 * Lists tag names as string constants, so tag checks use a named value instead of a typed literal;
 * each string must match its tag name exactly.
 */
namespace UnityConstants
{
    public static class Tags
    {
        /// <summary>
        /// The first seven, Untagged through GameController, are the tags Unity provides by
        /// default; the project's own tags follow them.
        /// </summary>
        public const string Untagged = "Untagged";
        public const string Respawn = "Respawn";
        public const string Finish = "Finish";
        public const string EditorOnly = "EditorOnly";
        public const string MainCamera = "MainCamera";
        public const string Player = "Player";
        public const string GameController = "GameController";
        public const string Slot = "Slot";
        public const string HP = "HP";
        public const string MAINMENU = "MAINMENU";
        public const string SpawnSlot = "SpawnSlot";
        public const string BattleArea = "BattleArea";
        public const string Manager = "Manager";
        public const string CreditsText = "CreditsText";
        public const string SparksText = "SparksText";
        public const string Squad = "Squad";
        public const string Inventory = "Inventory";
        public const string Image = "Image";
        public const string Guard = "Guard";
        public const string Shot = "Shot";
        public const string Debug = "Debug";
        public const string Unit = "Unit";
        public const string Interface = "Interface";
        public const string CameraRails = "CameraRails";
        public const string FormationPlacementReset = "FormationPlacementReset";
        /// <summary>
        /// Guard and Guards are two separate tags; an object tagged with one does not match the
        /// other.
        /// </summary>
        public const string Guards = "Guards";
        public const string Background = "Background";
    }
}
