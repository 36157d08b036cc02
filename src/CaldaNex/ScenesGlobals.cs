using UnityConstants;

namespace CaldaNex
{
    /// <summary>
    /// Build indices of the scenes loaded by number; the numbers are those of UnityConstants.Scenes.
    /// </summary>
    public enum ScenesGlobals
    {
        // The scene Root loads to start the login: the main scene with the game's container and
        // canvases. The view scenes, the one named Login among them, load into it by name.
        Login = Scenes.Static,
        HangarScene = Scenes.HangarScene,
        Hangar = HangarScene
    }
}
