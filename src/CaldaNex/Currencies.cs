namespace CaldaNex
{
    /// <summary>
    /// The player's currencies. The server names them in upper case ("CREDITS", "TIMER"), so
    /// they are matched by name, ignoring case.
    /// </summary>
    public enum Currencies
    {
        Credits,
        Sparks,
        Upgradepoints,
        Timer,
        Ticket,
        XP
    }
}
