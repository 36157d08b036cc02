/*
 * Opens the link held in ExternalLinks.Discord through Application.OpenURL when the inherited
 * click event calls OpenDiscordExternal.
 */
namespace CaldaNex.UI.Button.Command
{
    using Assets.Scripts.Data;
    using UnityEngine;

    public class OpenDiscordExternalCommand : ButtonCommand
    {
        public void OpenDiscordExternal()
        {
            Application.OpenURL(ExternalLinks.Discord);
        }
    }
}
