/*
 * Mirrors layer indices as int constants and derives a single-bit mask from each, so code can pass
 * either a layer number or a mask without literals.
 */
namespace UnityConstants
{
    public static class Layers
    {
        public const int Default = 0;
        public const int TransparentFX = 1;
        public const int Ignore_Raycast = 2;
        /// <summary>
        /// No constant holds 3, 6 or 7; the numbering skips them.
        /// </summary>
        public const int Water = 4;
        public const int UI = 5;
        public const int Guard = 8;
        public const int Particles = 9;
        public const int Battleground = 10;
        public const int Battleground_Base = 11;
        public const int Background = 12;
        public const int Battleground_ShadowReceiver = 13;
        public const int IgnorePostProcessing = 14;
        public const int HangerGeometry = 15;
        public const int Source = 16;
        public const int SourceCards = 17;
        public const int Card3DPositioningWall = 18;


        /// <summary>
        /// Each mask is 1 shifted left by its layer index: Guard 8 gives 256. Masks combine with |,
        /// so UIMask | GuardMask is 32 + 256 = 288. An index must stay within 0 to 31 for its bit
        /// to fit an int.
        /// </summary>
        public const int DefaultMask = 1 << Default;
        public const int TransparentFXMask = 1 << TransparentFX;
        public const int Ignore_RaycastMask = 1 << Ignore_Raycast;
        public const int WaterMask = 1 << Water;
        public const int UIMask = 1 << UI;
        public const int GuardMask = 1 << Guard;
        public const int ParticlesMask = 1 << Particles;
        public const int BattlegroundMask = 1 << Battleground;
        public const int Battleground_BaseMask = 1 << Battleground_Base;
        public const int BackgroundMask = 1 << Background;
        public const int Battleground_ShadowReceiverMask = 1 << Battleground_ShadowReceiver;
        public const int IgnorePostProcessingMask = 1 << IgnorePostProcessing;
        public const int HangerGeometryMask = 1 << HangerGeometry;
        public const int SourceMask = 1 << Source;
        public const int SourceCardsMask = 1 << SourceCards;
        public const int Card3DPositioningWallMask = 1 << Card3DPositioningWall;
    }
}
