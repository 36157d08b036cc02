namespace CaldaNex.UI.Popup.AutoPopupController
{
    /// <summary>
    /// The kind of battle being loaded, passed by name to the battle loading view.
    /// </summary>
    public enum BattleType
    {
        BattlePvP,
        BattleReplay
    }
}
