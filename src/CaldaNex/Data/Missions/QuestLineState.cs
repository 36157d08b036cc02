/*
 * Quest line lifecycle states with fixed values; Upcoming (0) is the enum default.
 */
namespace CaldaNex.Data.Missions
{
  public enum QuestLineState
  {
    Upcoming = 0,
    Open = 1,
    Active = 2,
    Ended = 3
  }
}
