// Stands in for Unity Analytics (UnityEngine.Analytics): each event is recorded in Analytics.Events
// and written to the log.
using System.Collections.Generic;
using StubVendor;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        internal static readonly List<string> Events = new List<string>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) => Record(customEventName, eventData);

        public static void Transaction(string productId, decimal amount, string currency) => Record("transaction " + productId + " " + amount + " " + currency, null);

        internal static void Record(string name, IDictionary<string, object> eventData) => EventLog.Record(Events, "UnityAnalytics", name, eventData);
    }

    public static class AnalyticsEvent
    {
        public static void Custom(string eventName, IDictionary<string, object> eventData) => Analytics.Record(eventName, eventData);

        public static void GameStart(IDictionary<string, object> eventData) => Analytics.Record("game_start", eventData);

        /// <summary>
        /// The stub drops itemType, level and transactionId, which Unity's
        /// AnalyticsEvent.IAPTransaction sends with the event.
        /// </summary>
        public static void IAPTransaction(string transactionContext, float price, string itemId, string itemType, string level, string transactionId, IDictionary<string, object> eventData)
            => Analytics.Record("iap_transaction " + transactionContext + " " + itemId + " " + price, eventData);
    }
}
