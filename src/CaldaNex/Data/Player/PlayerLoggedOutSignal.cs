/*
 * Has no members; the type itself is the whole message.
 */
namespace CaldaNex.Data.Player
{
    public class PlayerLoggedOutSignal
    {
    }
}
