 
/*
 * Carries the newly chosen formation view mode as a read-only payload.
 */
namespace CaldaNex.View.Formation
{
    public class FormationViewModeChangedSignal
    {
        public readonly FormationViewMode Mode;
        public FormationViewModeChangedSignal(FormationViewMode mode)
        {
            this.Mode = mode;
        }
    }
}
