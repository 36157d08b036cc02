using UnityConstants;

namespace CaldaNex
{
    /// <summary>
    /// Build indices of the scenes loaded by number; the numbers are those of UnityConstants.Scenes.
    /// </summary>
    public enum ScenesGlobals
    {
        Login = Scenes.Login,
        HangarScene = Scenes.HangarScene,
        Hangar = HangarScene
    }
}
