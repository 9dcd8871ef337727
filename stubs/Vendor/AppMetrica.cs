// Stands in for the AppMetrica SDK (AppMetrica, IYandexAppMetrica, YandexAppMetrica*): events,
// revenue and user profile updates are recorded in AppMetrica.Events and written to the log.
using System.Collections.Generic;
using StubVendor;

public interface IYandexAppMetrica
{
    /// <summary>
    /// Only four calls appear here, whereas the SDK's interface has many more, such as activation
    /// and error reporting.
    /// </summary>
    void ReportEvent(string message, IDictionary<string, object> parameters);
    void ReportRevenue(YandexAppMetricaRevenue revenue);
    void ReportUserProfile(YandexAppMetricaUserProfile userProfile);
    void SendEventsBuffer();
}

public sealed class AppMetrica : IYandexAppMetrica
{
    internal static readonly List<string> Events = new List<string>();

    public static IYandexAppMetrica Instance { get; } = new AppMetrica();

    void IYandexAppMetrica.ReportEvent(string message, IDictionary<string, object> parameters) => Record(message, parameters);

    /// <summary>
    /// The receipt is not recorded, whereas the SDK sends it along with the revenue.
    /// </summary>
    void IYandexAppMetrica.ReportRevenue(YandexAppMetricaRevenue revenue)
        => Record("revenue " + revenue.Price + " " + revenue.Currency + " " + revenue.ProductID, null);

    void IYandexAppMetrica.ReportUserProfile(YandexAppMetricaUserProfile userProfile) => Record("user_profile", userProfile.Updates);

    /// <summary>
    /// This only logs a line; no events are sent anywhere.
    /// </summary>
    void IYandexAppMetrica.SendEventsBuffer() => UnityEngine.Debug.Log("[AppMetrica] events sent");

    static void Record(string name, System.Collections.IEnumerable parameters) => EventLog.Record(Events, "AppMetrica", name, parameters);
}

public struct YandexAppMetricaConfig { }

public class YandexAppMetricaReceipt
{
    public string Data { get; set; }
    public string Signature { get; set; }
}

public class YandexAppMetricaRevenue
{
    internal readonly double Price;
    internal readonly string Currency;

    public YandexAppMetricaRevenue(double price, string currency) { Price = price; Currency = currency; }

    public string ProductID { get; set; }
    public YandexAppMetricaReceipt Receipt { get; set; }
}

public class YandexAppMetricaUserProfileUpdate
{
    readonly string _Text;

    internal YandexAppMetricaUserProfileUpdate(string text) { _Text = text; }

    public override string ToString() => _Text;
}

public abstract class YandexAppMetricaAttribute<T>
{
    readonly string _Key;

    protected YandexAppMetricaAttribute(string key) { _Key = key; }

    public YandexAppMetricaUserProfileUpdate WithValue(T value) => new YandexAppMetricaUserProfileUpdate(_Key + " = " + value);
}

public class YandexAppMetricaStringAttribute : YandexAppMetricaAttribute<string>
{
    public YandexAppMetricaStringAttribute(string key) : base(key) { }
}

public class YandexAppMetricaNumberAttribute : YandexAppMetricaAttribute<double>
{
    public YandexAppMetricaNumberAttribute(string key) : base(key) { }
}

public class YandexAppMetricaBooleanAttribute : YandexAppMetricaAttribute<bool>
{
    public YandexAppMetricaBooleanAttribute(string key) : base(key) { }
}

public class YandexAppMetricaUserProfile
{
    internal readonly List<YandexAppMetricaUserProfileUpdate> Updates = new List<YandexAppMetricaUserProfileUpdate>();

    public YandexAppMetricaUserProfile Apply(YandexAppMetricaUserProfileUpdate update)
    {
        Updates.Add(update);
        return this;
    }

    public YandexAppMetricaUserProfile ApplyFromArray(List<YandexAppMetricaUserProfileUpdate> updates)
    {
        Updates.AddRange(updates);
        return this;
    }
}
