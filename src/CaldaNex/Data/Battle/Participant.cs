/*
 * One battle side, given as its list of unit details.
 */
using System.Collections.Generic;

namespace CaldaNex.Data.Battle
{
    public class Participant
    {
        public List<UnitInfo> unitDetails {get;set;}
    }
}
