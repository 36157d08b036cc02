/*
 * Debug console toggle plus button-click reporting with the same signature as
 * IAnalyticsController's.
 */
using CaldaNex.Interfaces;

namespace CaldaNex.Interfaces
{
  public interface ILogController
  {
    bool ShowDebugConsole { get; set; }

    void ReportButtonClick(string id, States view, string context = null);
  }
}
