/*
 * Both participants of a battle plus the count of active units.
 */
namespace CaldaNex.Data.Battle
{
    public class SquadDetails
    {
        public Participant attacker { get; set; }
        public Participant defender { get; set; }
        public int activeUnits { get; set; }
    }
}
