/*
 * Reporting contract for store clicks, in-app purchases, button clicks, server errors and request
 * timings, plus pause and disposal hooks.
 */
using CaldaNex.Interfaces;
using CaldaNex.Data.Shop;
using UnityEngine.Purchasing;

namespace CaldaNex.Interfaces {
  public interface IAnalyticsController {
    /// <summary>
    /// Both usings bring in a Product type, so full names pick the shop Product here and Unity
    /// Purchasing's Product below.
    /// </summary>
    void ReportStoreItemClick(Data.Shop.Product product);
    void ReportIAPTransaction(UnityEngine.Purchasing.Product product);
    void ReportButtonClick(string id, States view, string context = null);

    void ReportGSError(string code, string message);
    void ReportGSTiming(string requestName, double durationMilliseconds);
    void Dispose();
    void OnApplicationPause(bool isPaused);
  }
}
