/*
 * Lists the two modes of the formation view: overview and placement.
 */
namespace CaldaNex.View.Formation
{
    public enum FormationViewMode
    {
        Overview,
        Placement
    }
}
