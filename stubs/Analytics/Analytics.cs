// Stand-in for Unity Analytics (UnityEngine.Analytics): records the events it is given to the log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public enum StoreType
    {
        Soft,
        Premium
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            return Record(customEventName, eventData);
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            return Record("transaction", new Dictionary<string, object> { { "productId", productId }, { "amount", amount }, { "currency", currency } });
        }

        /// <summary>
        /// Only writes the event to the log and always returns Ok; Unity Analytics sends the event
        /// to its service and can return other results, such as NotInitialized or TooManyItems.
        /// </summary>
        internal static AnalyticsResult Record(string name, IDictionary<string, object> data)
        {
            string fields = data == null ? "" : string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value));
            Debug.Log($"Analytics: {name} {{{fields}}}");
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult GameStart(IDictionary<string, object> eventData = null)
        {
            return Analytics.Record("game_start", eventData);
        }

        public static AnalyticsResult GameOver(string levelName = null, IDictionary<string, object> eventData = null)
        {
            return Analytics.Record("game_over", With(eventData, "level_name", levelName));
        }

        public static AnalyticsResult LevelUp(int newLevelIndex, IDictionary<string, object> eventData = null)
        {
            return Analytics.Record("level_up", With(eventData, "new_level_index", newLevelIndex));
        }

        public static AnalyticsResult ScreenVisit(string screenName, IDictionary<string, object> eventData = null)
        {
            return Analytics.Record("screen_visit", With(eventData, "screen_name", screenName));
        }

        public static AnalyticsResult StoreOpened(StoreType storeType, IDictionary<string, object> eventData = null)
        {
            return Analytics.Record("store_opened", With(eventData, "type", storeType));
        }

        public static AnalyticsResult StoreItemClick(StoreType storeType, string itemId, string itemName = null, IDictionary<string, object> eventData = null)
        {
            // itemName is ignored in this stub, while Unity's StoreItemClick also records it.
            return Analytics.Record("store_item_click", With(With(eventData, "type", storeType), "item_id", itemId));
        }

        public static AnalyticsResult IAPTransaction(string transactionContext, float price, string itemId, string itemType = null,
            string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
        {
            // itemType, level and transactionId are ignored in this stub, while Unity's
            // IAPTransaction records them when they are given.
            var data = With(With(With(eventData, "transaction_context", transactionContext), "price", price), "item_id", itemId);
            return Analytics.Record("iap_transaction", data);
        }

        private static IDictionary<string, object> With(IDictionary<string, object> data, string key, object value)
        {
            var all = data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data);
            if (value != null) all[key] = value;
            return all;
        }
    }
}
