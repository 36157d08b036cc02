/*
 * Dialogue layout that shows the speaker's pilot portrait instead of the item icon.
 */
namespace CaldaNex.UI.FTUE
{
	public sealed class FullDialogueComponent : DialogueComponent
	{
		protected override void SetTalkerImage(int speaker)
		{
			_talkerImage.overrideSprite = AssetController.GetPilotPortrait(speaker);
		}
	}
}
