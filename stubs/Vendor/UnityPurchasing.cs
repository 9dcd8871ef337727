// Stands in for Unity IAP (UnityEngine.Purchasing) and the MiniJSON that ships with it. The store is
// local: it sells the products that the game configures, knows no prices (the game shows its own),
// and answers each purchase on the next frame. Every purchase fails as unpaid unless a test has set
// UnityPurchasing.StorePays; a paid one carries a Google Play style receipt that nothing signs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using StubVendor;
using UnityEngine.Purchasing.MiniJSON;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { NoProductsAvailable }

    /// <summary>
    /// Unity IAP declares more failure reasons than this; the stub declares and reports only the
    /// one it gives a declined payment.
    /// </summary>
    public enum PurchaseFailureReason { PaymentDeclined }

    public enum PurchaseProcessingResult { Complete }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored here, whereas Unity IAP's builder takes its store setup
        /// from the modules passed in.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    /// <summary>
    /// Unity IAP fills these from the store's product details; here they are fixed values, and the
    /// currency is always USD.
    /// </summary>
    public class ProductMetadata
    {
        public decimal localizedPrice { get; } = 0;
        public string localizedPriceString { get; } = string.Empty;
        public string isoCurrencyCode { get; } = "USD";
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public string receipt { get; internal set; }
        public bool hasReceipt => receipt != null;
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        // Set only by a test's own call: the store then pays every purchase. Off, it pays none.
        internal static bool StorePays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new LocalStore(listener, new ProductCollection(builder.Products.Select(d => new Product(d)).ToArray()));
            NextFrame.Run(() =>
            {
                if (store.products.all.Length == 0)
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                    listener.OnInitialized(store, store);
            });
        }
    }

    class LocalStore : IStoreController, IExtensionProvider
    {
        readonly IStoreListener _Listener;

        internal LocalStore(IStoreListener listener, ProductCollection products) { _Listener = listener; this.products = products; }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            NextFrame.Run(() =>
            {
                if (product == null)
                {
                    Debug.LogError("[Store] unknown product " + productId);
                    return;
                }
                if (!UnityPurchasing.StorePays)
                {
                    Debug.Log("[Store] " + productId + ": not paid");
                    _Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                Debug.Log("[Store] " + productId + ": paid");
                product.receipt = Receipt(product.definition.id);
                // The result ProcessPurchase returns is not read here, whereas Unity IAP also
                // accepts Pending and then holds the purchase until ConfirmPendingPurchase is
                // called.
                _Listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        static string Receipt(string productId)
        {
            string order = Guid.NewGuid().ToString("N");
            string data = Json.Serialize(new Dictionary<string, object> { { "orderId", order }, { "productId", productId }, { "purchaseState", 0 } });
            string payload = Json.Serialize(new Dictionary<string, object> { { "json", data }, { "signature", string.Empty } });
            return Json.Serialize(new Dictionary<string, object> { { "Store", "GooglePlay" }, { "TransactionID", order }, { "Payload", payload } });
        }
    }
}

namespace UnityEngine.Purchasing.MiniJSON
{
    // JSON to and from Dictionary<string, object>, List<object>, string, long, double, bool and null.
    public static class Json
    {
        // Null when the text is not JSON.
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                    return Read(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var hash = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        hash[property.Name] = Read(property.Value);
                    return hash;
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.TryGetInt64(out long integer) ? (object)integer : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        // Dictionaries become objects, other collections arrays, numbers numbers, and anything else
        // its string form.
        public static string Serialize(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(writer, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null:
                    writer.WriteNullValue();
                    break;
                case bool flag:
                    writer.WriteBooleanValue(flag);
                    break;
                case string text:
                    writer.WriteStringValue(text);
                    break;
                case IDictionary hash:
                    writer.WriteStartObject();
                    foreach (DictionaryEntry entry in hash)
                    {
                        writer.WritePropertyName(entry.Key.ToString());
                        Write(writer, entry.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case IEnumerable list:
                    writer.WriteStartArray();
                    foreach (object item in list)
                        Write(writer, item);
                    writer.WriteEndArray();
                    break;
                case IConvertible number when !(value is Enum) && number.GetTypeCode() >= TypeCode.SByte && number.GetTypeCode() <= TypeCode.Decimal:
                    writer.WriteRawValue(number.ToString(CultureInfo.InvariantCulture));
                    break;
                default:
                    writer.WriteStringValue(value.ToString());
                    break;
            }
        }
    }
}
