/*
 * Signal types for the salary freeze popup: opening carries a Clipsegment, closing carries
 * nothing.
 */
using CaldaNex.Data.Salary;

namespace CaldaNex.View.Salary
{
    public class OpenSalaryFreezePopupSignal
    {
        public Clipsegment Segment { get; }
        
        public OpenSalaryFreezePopupSignal(Clipsegment segment)
        {
            Segment = segment;
        }
    }

    public class CloseSalaryFreezePopupSignal { }
}
